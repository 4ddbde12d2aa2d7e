namespace Pellarex.Vendite
{
    /// <summary>
    /// Registration filter of the sales document lists, held as an int by the report entities:
    /// 0 keeps the documents not registered, 1 the registered ones, 2 adds no filter.
    /// </summary>
    public static class e_DocStatoRegistrazione
    {
        public const int NonRegistrato = 0;
        public const int Registrato = 1;
        public const int Tutti = 2;
    }
}
