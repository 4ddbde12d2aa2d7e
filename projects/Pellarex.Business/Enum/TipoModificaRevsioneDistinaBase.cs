/*
 * Int codes 0 to 5; Nessuna (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoModificaRevsioneDistinaBase
    {
        Nessuna = 0,

        Materiali = 1,

        Fasi = 2,
        Sostituisci = 3,
        Bom = 4,
        codice_figlio = 5
    }
}
