namespace Pellarex.Acquisti
{
    /// <summary>
    /// Columns of the purchasing document tables (PASDocTeste, PASDocRighe) that the report
    /// entities filter on.
    /// </summary>
    public static class ColumnNames
    {
        public const string DataRegistrazione = "DataRegistrazione";
        public const string IdAnagrafica = "IdAnagrafica";
        public const string CodClasse = "CodClasse";
        public const string StatoOrdine = "StatoOrdine";
        public const string CodCausaleAnalitica = "CodCausaleAnalitica";
        public const string CodCommessa = "CodCommessa";
        public const string CodSottoCommessa = "CodSottoCommessa";
    }
}
