namespace Pellarex.Enum
{
    /// <summary>
    /// Report filter on the closing state of a document; Tutto (0) applies no filter.
    /// </summary>
    public enum StatoChiusuraDocumentoReport
    {
        Tutto = 0,

        Aperta = 1,

        Parziale = 2,

        Chiusa = 3,
    }
}
