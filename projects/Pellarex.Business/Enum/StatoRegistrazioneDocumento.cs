namespace Pellarex.Enum
{
    /// <summary>
    /// Registration state filter of the document lists.
    /// </summary>
    public enum StatoRegistrazioneDocumento
    {
        NonRegistrato = 0,

        Manuale = 1,
    }
}
