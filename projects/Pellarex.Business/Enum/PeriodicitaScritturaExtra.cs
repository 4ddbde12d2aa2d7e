namespace Pellarex.Enum
{
    /// <summary>
    /// Periodicity of the extra-accounting entries. The engine reads the month step from the value:
    /// value - 1 months (Mensile 2 gives 1, Bimestrale 3 gives 2, Trimestrale 4 gives 3,
    /// Quadrimestrale 5 gives 4) and the value itself for Semestrale (6). Vuoto (none) is 0.
    /// </summary>
    public enum PeriodicitaScritturaExtra
    {
        Vuoto = 0,

        Settimanale = 1,

        Mensile = 2,

        Bimestrale = 3,

        Trimestrale = 4,

        QuadriMestrale = 5,

        Semestrale = 6,

        Annuale = 7,

        RicorrenzaSelezionata = 8,
    }
}
