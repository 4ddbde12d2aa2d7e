namespace Pellarex.Servizi
{
    /// <summary>
    /// SQL Server type names the substitute storage data layer writes into the SELECT INTO of its
    /// empty result tables.
    /// </summary>
    public static class StaticHelper
    {
        public const string Varchar = "VARCHAR";
        public const string DateTime = "DATETIME";
    }
}
