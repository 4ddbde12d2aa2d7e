/*
 * Lists six control kinds with explicit values from 0 to 5.
 */
namespace Pellarex.EstroAF.Online
{
    public enum DataViewControlType
    {
        ESText = 0,
        ESInteger = 1,
        ESDecimal = 2,
        ESDate = 3,
        ESCheckbox = 4,
        ESCode = 5
    }
}
