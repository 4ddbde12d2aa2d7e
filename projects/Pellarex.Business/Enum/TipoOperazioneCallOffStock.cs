/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneCallOffStock
    {
        Nessuno = 0,

        TrasferimentoBeni = 1,

        BeniTornati = 2,

        BeniANuovaDestinazione = 3,
        ClienteAClienteCEDIE = 4
    }
}
