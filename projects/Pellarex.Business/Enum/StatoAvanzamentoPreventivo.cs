namespace Pellarex.Enum
{
    /// <summary>
    /// Progress of a job quote: InStudio (0) while it is worked on, then Definitivo, Confermato (the
    /// job runs), ConfermatoParziale and Chiuso.
    /// </summary>
    public enum StatoAvanzamentoPreventivo
    {
        InStudio = 0,

        Definitivo = 1,

        Confermato = 2,

        ConfermatoParziale = 3,

        Chiuso = 4,
    }
}
