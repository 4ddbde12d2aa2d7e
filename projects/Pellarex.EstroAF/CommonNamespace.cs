namespace Pellarex.EstroAF
{
    /// <summary>
    /// XML namespace of the entities' data contracts, the same the other entities write out.
    /// </summary>
    public static class CommonNamespace
    {
        public const string EntityNS = "http://www.pellarex.it/entity";
    }
}
