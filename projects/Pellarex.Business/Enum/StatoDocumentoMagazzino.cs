namespace Pellarex.Enum
{
    /// <summary>
    /// Stock state filter of the received-document lists.
    /// </summary>
    public enum StatoDocumentoMagazzino
    {
        Confermato = 0,
    }
}
