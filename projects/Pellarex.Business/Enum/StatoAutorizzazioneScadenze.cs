namespace Pellarex.Enum
{
    /// <summary>
    /// Authorisation state of an instalment (StatoAutorizzScad) or of a payment list. The SQL counts
    /// instalments in state 0 or 2 and leaves out state 1: 0 = no authorisation needed (Nessuno),
    /// 1 = waiting for authorisation (DaAutorizzare), 2 = authorised (Autorizzata).
    /// </summary>
    public enum StatoAutorizzazioneScadenze
    {
        Nessuno = 0,

        DaAutorizzare = 1,

        Autorizzata = 2,

        Caricata = 3,

        Tutte = 4,
    }
}
