/*
 * Int codes 0 to 6 for an export kind; Xls is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoEstensioneEsportazioneAnalisiDinamiche
    {
        Xls = 0,

        Pdf = 1,

        Xml = 2,
        Report = 3,
        PIVOTGRID = 4,
        Layout = 5,
        Esportazione = 6,
    }
}
