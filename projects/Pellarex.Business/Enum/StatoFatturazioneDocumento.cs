namespace Pellarex.Enum
{
    /// <summary>
    /// Invoicing state of a document.
    /// </summary>
    public enum StatoFatturazioneDocumento
    {
        NonFatturabile = 0,
    }
}
