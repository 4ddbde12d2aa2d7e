namespace Pellarex.Enum
{
    /// <summary>
    /// State of a packing list; the card compares it as a number against Aperto.
    /// </summary>
    public enum StatoPackingList
    {
        Aperto = 0,

        Emessa = 1,

        Chiuso = 2,

        Commerciale = 3,
    }
}
