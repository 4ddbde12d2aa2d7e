namespace Pellarex.Enum
{
    /// <summary>
    /// Month of the VAT register check, Gennaio = 1 as the engine reads it for the first and last day
    /// of the month; AnnoSolare is never offered.
    /// </summary>
    public enum MeseRegistriIvaEnum
    {
        AnnoSolare = 0,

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
