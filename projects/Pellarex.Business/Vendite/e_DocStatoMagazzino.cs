namespace Pellarex.Vendite
{
    /// <summary>
    /// Warehouse filter of the sales document lists, held as an int by the report entities:
    /// 0 keeps the documents not moved in the warehouse, 1 the moved ones, 2 adds no filter.
    /// </summary>
    public static class e_DocStatoMagazzino
    {
        public const int NonRegistrato = 0;
        public const int Registrato = 1;
        public const int Tutti = 2;
    }
}
