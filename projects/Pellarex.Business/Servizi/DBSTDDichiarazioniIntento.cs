namespace Pellarex.Servizi
{
    /// <summary>
    /// Column names of STDDichiarazioniIntento, the declarations of intent, as the report filters
    /// name them (nameof).
    /// </summary>
    public static class DBSTDDichiarazioniIntento
    {
        public const string IdDichiarazione = "IdDichiarazione";
        public const string Anno = "Anno";
        public const string CodIva = "CodIva";
        public const string TipoAnagrafica = "TipoAnagrafica";
        public const string IdAnagrafica = "IdAnagrafica";
        public const string DataDichiarazione = "DataDichiarazione";
        public const string TipoDichiarazione = "TipoDichiarazione";
    }
}
