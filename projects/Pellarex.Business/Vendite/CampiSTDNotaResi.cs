namespace Pellarex.Vendite
{
    /// <summary>
    /// Columns of the document properties (ATTProprieta) the sales managers filter on.
    /// </summary>
    public static class CampiSTDNotaResi
    {
        public const string ACCOMPAGNATORIA = "Accompagnatoria";
    }
}
