namespace Pellarex.Enum
{
    /// <summary>
    /// Document state filter of the purchase document lists.
    /// </summary>
    public enum StatoDocumentoOperativo
    {
        Confermato = 0,

        Inviato = 1,
    }
}
