/*
 * Int codes 0 to 11 with no gaps; Nessuno (0) is the default value of an unset field.
 */
namespace Pellarex.Enum
{
    public enum TipoPromozione
    {
        Nessuno = 0,

        TrePerDue = 1,

        Prezzo = 2,
        CLASSICA = 3,
        PREZZODEL = 4,
        N_2_x_1 = 5,
        SCONTO_O_VALORE = 6,
        Promozione = 7,
        Omaggio = 8,
        AQuantita = 9,
        Globale = 10,
        Sconto = 11,
    }
}
