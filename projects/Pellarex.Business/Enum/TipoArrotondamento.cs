namespace Pellarex.Enum
{
    /// <summary>
    /// Rounding of a currency: No (0); Round truncates (1, "per difetto" in the price-list import);
    /// AverageCurrency rounds half up (2, "semi"); AverageCurrencyHigher rounds up.
    /// </summary>
    public enum TipoArrotondamento
    {
        No = 0,

        Round = 1,

        AverageCurrency = 2,

        AverageCurrencyHigher = 3,

        Euro = 4,

        Cambio = 5,

        Riga = 6,
    }
}
