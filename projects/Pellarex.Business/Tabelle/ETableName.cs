namespace Pellarex.Tabelle
{
    /// <summary>
    /// Card item names of the lookup tables, as the managers' ViewName and the EDICachable
    /// attribute name them.
    /// </summary>
    public static class ETableName
    {
        public const string CausaliTrasporto = "CausaliTrasporto";
        public const string CentriLavoro = "CentriLavoro";
        public const string LineeCredito = "LineeCredito";
        public const string Lingue = "Lingue";
        public const string Macchinari = "Macchinari";
        public const string MatriceScontiFornitori = "MatriceScontiFornitori";
        public const string CategorieScontiFornitori = "CategorieScontiFornitori";
        public const string MatriceScontiClienti = "MatriceScontiClienti";
        public const string CategorieSconti = "CategorieSconti";
    }
}
