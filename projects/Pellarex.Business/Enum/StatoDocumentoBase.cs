namespace Pellarex.Enum
{
    /// <summary>
    /// Document state filter of the customer orders in the needs analysis; Tutti (0) applies none.
    /// </summary>
    public enum StatoDocumentoBase
    {
        Tutti = 0,
    }
}
