namespace Pellarex.Enum
{
    /// <summary>
    /// Consolidation method of a company of the perimeter.
    /// </summary>
    public enum MetodoConsolidamento
    {
        Integrale = 0,
    }
}
