namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi delle viste usate dai browser delle videate dei solleciti.
    /// </summary>
    public static class StdViewNames
    {
        public const string AnagraficaClienti = "AnagraficaClienti";

        public const string AnagraficaAgenti = "AnagraficaAgenti";

        public const string SollecitiInviati = "SollecitiInviati";

        public const string CategorieClienti = "CategorieClienti";

        public const string Aree = "Aree";

        public const string TipologieSolleciti = "TipologieSolleciti";

        public const string SysMailTemplateView = "SysMailTemplateView";
    }
}
