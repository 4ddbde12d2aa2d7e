/*
 * Int codes 0 to 15 with no gaps. AScorporo is 0, so a field never assigned reads as AScorporo,
 * not as NoCorrispettivo (2).
 */
namespace Pellarex.Enum
{
    public enum TipoCorrispettivo
    {
        AScorporo = 0,

        Ventilato = 1,

        NoCorrispettivo = 2,
        Generale = 3,
        Si = 4,
        Completo = 5,
        Giornaliero = 6,
        Ripartito = 7,
        Esigibilità = 8,
        Vendita = 9,
        Corrispettivi = 10,
        Riepilogativo = 11,
        Ordine = 12,
        Lordo = 13,
        NonVentilato = 14,
        Ventilabile = 15,
    }
}
