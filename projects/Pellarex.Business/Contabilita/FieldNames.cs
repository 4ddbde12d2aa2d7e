namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi dei campi usati nei filtri dei browser di contabilità.
    /// </summary>
    public static class FieldNames
    {
        public const string CodNazione = "CodNazione";

        public const string TipoNazione = "TipoNazione";

        public const string CodDivisa = "CodDivisa";

        public const string IdAnagrafica = "IdAnagrafica";
    }
}
