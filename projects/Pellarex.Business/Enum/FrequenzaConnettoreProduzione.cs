namespace Pellarex.Enum
{
    /// <summary>
    /// How often the production connector runs a command (GetNextExecution adds the interval).
    /// Undef (no frequency) is 0; the intervals follow in the order of the code's switch.
    /// </summary>
    public enum FrequenzaConnettoreProduzione
    {
        Undef = 0,

        Minuti1 = 1,

        Minuti2 = 2,

        Minuti3 = 3,

        Minuti4 = 4,

        Minuti5 = 5,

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

        Ore24 = 19,
        Continuo = 20,
        ContinuousByFrequency = 21,
        ContinuousByDuration = 22,
        ContinuousByQty = 23,
    }
}
