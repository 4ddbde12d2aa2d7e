/*
 * Int codes 0 to 12 with no gaps; Imponibile is 0, so a value that was never assigned reads as
 * Imponibile.
 */
namespace Pellarex.Enum
{
    public enum TipoIva
    {
        Imponibile = 0,

        NonImponibile = 1,

        Esente = 2,

        Esclusa = 3,
        NonSoggetto = 4,
        FiscalitaAgevolata = 5,
        ProRata = 6,
        Parziale = 7,
        Passante = 8,
        Sospesa = 9,
        EsclusaOEsente = 10,
        IvaAgevolataBlackList = 11,
        Sterilizzazione = 12,
    }
}
