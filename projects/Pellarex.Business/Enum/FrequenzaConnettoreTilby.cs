namespace Pellarex.Enum
{
    /// <summary>
    /// How often the Tilby connector runs a synchronisation (GetNextExecution adds the interval).
    /// Nessuno (never run) is 0; the intervals follow in the order of the code's switch.
    /// </summary>
    public enum FrequenzaConnettoreTilby
    {
        Nessuno = 0,

        Minuto1 = 1,

        Minuti2 = 2,

        Minuti3 = 3,

        Minuti4 = 4,

        Minuto5 = 5,

        Minuti10 = 6,

        Minuti15 = 7,

        Minuti20 = 8,

        Minuti30 = 9,

        Minuti45 = 10,

        Minuti60 = 11,

        Minuti90 = 12,

        Ore2 = 13,

        Ore3 = 14,

        Ore4 = 15,

        Ore6 = 16,

        Ore8 = 17,

        Ore12 = 18,

        Giorno = 19,
    }
}
