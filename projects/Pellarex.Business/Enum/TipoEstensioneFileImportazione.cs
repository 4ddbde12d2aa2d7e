/*
 * Int codes -1 to 7. The default 0 is Txt, so Nessuno holds only where -1 is assigned explicitly.
 */
namespace Pellarex.Enum
{
    public enum TipoEstensioneFileImportazione
    {
        Nessuno = -1,

        Txt = 0,

        Xml = 1,

        Xls = 2,

        Tutti = 3,
        ConsegnaB2B_Dalmerex = 4,
        XLSCSV = 5,
        FileCSV = 6,
        XlsCopiaIncolla = 7
    }
}
