namespace Pellarex.Enum
{
    /// <summary>
    /// How the VAT settlement closes (parameter of the company). No value is stored or compared as a
    /// number in the code, so the members follow the order first met.
    /// </summary>
    public enum ChiusuraIva
    {
        NoChiusuraDefinitiva = 0,

        Libera = 1,

        Rigida = 2,

        Registrazione = 3,
    }
}
