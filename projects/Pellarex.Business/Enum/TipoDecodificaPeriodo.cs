/*
 * Int codes that name a period. NonValido is 0 and the default, and 1 to 12 are the months.
 */
namespace Pellarex.Enum
{
    public enum TipoDecodificaPeriodo
    {
        NonValido = 0,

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

        /// <summary>
        /// The quarter values are 23, 26, 29 and 32, three apart, and none of them falls in the
        /// month range 1 to 12.
        /// </summary>
        PrimoTrimestre = 23,

        SecondoTrimestre = 26,

        TerzoTrimestre = 29,

        QuartoTrimestre = 32,
    }
}
