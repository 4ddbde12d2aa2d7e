/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneAnticipay
    {
        Nessuno = 0,

        CreditScore = 1,

        CreditCheck = 2,

        CreditReport = 3,
        AggiornaAnagrafica = 4,
    }
}
