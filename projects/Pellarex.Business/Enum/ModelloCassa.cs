namespace Pellarex.Enum
{
    /// <summary>
    /// Model of the cash register driven by the point of sale.
    /// </summary>
    public enum ModelloCassa
    {
        Nessuno = 0,

        Epson_TMU950 = 1,

        Epson_TMU220 = 2,

        Epson_TMT88III_TMT70II = 3,

        Epson_TMT90 = 4,

        Epson_TMT70 = 5,

        Epson_TMU675 = 6,

        Ditron_Punch = 7,

        Epson_FP90 = 8,

        Custom = 9,

        Olivetti = 10,

        Ditron = 11,

        RCH = 12,

        Wincor = 13,

        Micrelec = 14,

        Helmac = 15,

        Epson_TMU230 = 16,
    }
}
