namespace Pellarex.Cespiti
{
    /// <summary>
    /// Nomi di azioni e di proprietà confrontati dai gestori dei cespiti.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Nomi delle azioni delle videate.
        /// </summary>
        public static class Actions
        {
            public const string INSERT = "Insert";

            public const string MODIFY = "Modify";

            public const string SAVE = "Save";
        }

        /// <summary>
        /// Nomi delle proprietà delle entity delle categorie e dell'anagrafica cespiti.
        /// </summary>
        public static class PropertyNames
        {
            public const string CATEGORIA = "Categoria";

            public const string CENTRO_DI_COSTO = "CentroDiCosto";

            public const string CLASSE_CESPITE = "ClasseCespite";

            public const string COMMESSA = "Commessa";

            public const string CONTO_IMMOBILIZZAZIONI = "ContoImmobilizzazioni";

            public const string GESTIONE_VITA_UTILE = "GestioneVitaUtile";

            public const string NON_GENERARE_DATI_INTRASTAT = "NonGenerareDatiIntrastat";

            public const string PERCENTUALE_CIVILISTICA = "PercentualeCivilistica";

            public const string PERCENTUALE_FISCALE = "PercentualeFiscale";

            public const string TIPO_CESPITE = "TipoCespite";
        }
    }
}
