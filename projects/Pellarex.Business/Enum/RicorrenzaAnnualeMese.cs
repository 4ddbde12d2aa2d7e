namespace Pellarex.Enum
{
    /// <summary>
    /// Month of a yearly recurrence, Gennaio = 1; Nessuno (0) is no month.
    /// </summary>
    public enum RicorrenzaAnnualeMese
    {
        Nessuno = 0,

        Gennaio = 1,

        Febbraio = 2,

        Marzo = 3,

        Aprile = 4,

        Maggio = 5,

        Giugno = 6,

        Luglio = 7,

        Agosto = 8,

        Settembre = 9,

        Ottobre = 10,

        Novembre = 11,

        Dicembre = 12,
    }
}
