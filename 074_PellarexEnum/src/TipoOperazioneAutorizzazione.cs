namespace Pellarex.Enum
{
    /// <summary>
    /// Autorizzazione is 0, so default is Autorizzazione; Deautorizzazione is 2.
    /// </summary>
    public enum TipoOperazioneAutorizzazione
    {
        Autorizzazione = 0,
        Autorizzapercontodi = 1,
        Deautorizzazione = 2,
    }
}
