/*
 * Export formats with fixed numbers 0 to 6; keep them when adding members.
 */
namespace Pellarex.EstroAF
{
    public enum ExportFormatType
    {
        Pdf = 0,
        Excel = 1,
        Word = 2,
        Other = 3,
        Rpt = 4,
        RTF = 5,
        Image = 6
    }
}
