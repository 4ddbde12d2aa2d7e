namespace Pellarex.Enum
{
    /// <summary>
    /// State of a production-order phase: NonIniziata (0) until some quantity is worked, Avviata while
    /// in progress, Chiusa when done.
    /// </summary>
    public enum StatoFaseProduzione
    {
        NonIniziata = 0,

        Pianificata = 1,

        Avviata = 2,

        Chiusa = 3,
    }
}
