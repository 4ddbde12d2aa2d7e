namespace Pellarex.Enum
{
    /// <summary>
    /// State of a document handled by the document morphing.
    /// </summary>
    public enum StatoDocumenti
    {
        Inserito = 0,
    }
}
