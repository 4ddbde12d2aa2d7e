namespace Pellarex.Enum
{
    /// <summary>
    /// Detail of the VAT settlement: which registrations (before, during, after the period, suspended,
    /// margin register) and, for the check report, what to print. Nessuno (no detail filter) is 0; the
    /// others follow the order first met.
    /// </summary>
    public enum DettaglioLiquidazione
    {
        Nessuno = 0,

        NonStampare = 1,

        Prima = 2,

        Dopo = 3,

        Durante = 4,

        Tutto = 5,

        InSospensione = 6,

        RegistroAlMargine = 7,

        SoloImposteIntestazioniNote = 8,
    }
}
