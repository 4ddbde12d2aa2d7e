namespace Pellarex.Acquisti
{
    /// <summary>
    /// Tables of the purchasing documents and of the registries their reports join, and the
    /// columns filtered by name.
    /// </summary>
    public static class DbConstant
    {
        public const string PasDocTeste = "PASDocTeste";
        public const string PasDocRighe = "PASDocRighe";
        public const string PasDocDettaglioEvasione = "PASDocDettaglioEvasione";
        public const string PasProprieta = "PASProprieta";
        public const string StdAnagraficaClienti = "STDAnagraficaClienti";
        public const string StdAnagraficaFornitori = "STDAnagraficaFornitori";

        /// <summary>
        /// Columns of the tables above.
        /// </summary>
        public static class Field
        {
            public const string StatoOrdine = "StatoOrdine";
        }
    }
}
