namespace Pellarex.Enum
{
    /// <summary>
    /// Row state filter of the supplier-order delivery analysis.
    /// </summary>
    public enum StatoRiga
    {
        Confermata = 0,
    }
}
