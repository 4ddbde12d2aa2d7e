namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the filters that select the criteria leading to an accompanying issued invoice.
    /// </summary>
    public static class BANFatturaEmessa
    {
        public const string CONDITION = "FatturaEmessa";
        public const string CONDITION_ACCOMPAGNATORIA = "Accompagnatoria";
    }
}
