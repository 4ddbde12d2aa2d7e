/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoImportazioneBarCode
    {
        Nessuno = 0,

        BarCode = 1,

        File = 2,
        Automatica = 3,
        Scanner = 4
    }
}
