/*
 * Three int codes; LavorazioneInterna is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoLavorazionePreventivo
    {
        LavorazioneInterna = 0,

        LavorazioneEsterna = 1,

        Manodopera = 2
    }
}
