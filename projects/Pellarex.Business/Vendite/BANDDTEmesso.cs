namespace Pellarex.Vendite
{
    /// <summary>
    /// Name of the filter that selects the criteria leading to an issued DDT.
    /// </summary>
    public static class BANDDTEmesso
    {
        public const string CONDITION = "DDTEmesso";
    }
}
