namespace Pellarex.Vendite
{
    /// <summary>
    /// Tables the sales managers name when they build lookup filters on the transformation
    /// criteria.
    /// </summary>
    public static class SQLBuilder
    {
        public const string STDCriteriTrasformazioneTeste = "STDCriteriTrasformazioneTeste";
    }
}
