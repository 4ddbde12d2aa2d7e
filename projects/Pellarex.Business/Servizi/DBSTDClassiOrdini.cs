namespace Pellarex.Servizi
{
    /// <summary>
    /// Column names of STDClassiOrdini, the order classes, as the report filters name them
    /// (nameof).
    /// </summary>
    public static class DBSTDClassiOrdini
    {
        public const string TipoOrdine = "TipoOrdine";
    }
}
