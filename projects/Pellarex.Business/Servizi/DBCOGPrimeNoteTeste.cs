namespace Pellarex.Servizi
{
    /// <summary>
    /// Column names of COGPrimeNoteTeste, the journal entry headers, as the report filters name
    /// them (nameof).
    /// </summary>
    public static class DBCOGPrimeNoteTeste
    {
        public const string DataDocumento = "DataDocumento";
    }
}
