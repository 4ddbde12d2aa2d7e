/*
 * Repeats DataViewControlType's six names and values as a distinct type.
 */
namespace Pellarex.EstroAF.Online
{
    public enum ReportControlType
    {
        ESText = 0,
        ESInteger = 1,
        ESDecimal = 2,
        ESDate = 3,
        ESCheckbox = 4,
        ESCode = 5
    }
}
