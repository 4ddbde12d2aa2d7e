/*
 * Filter operators numbered 0 to 23, with None at zero as the default. Values 9 to 20 are relative
 * periods in previous, this and next order for day, week, month and year.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    public enum FilterOperator
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        StartWith = 3,
        NotStartWith = 4,
        Contains = 5,
        NotContains = 6,
        GreatEqual = 7,
        LessEqual = 8,
        Yesterday = 9,
        Today = 10,
        Tomorrow = 11,
        PreviousWeek = 12,
        ThisWeek = 13,
        NextWeek = 14,
        PreviousMonth = 15,
        ThisMonth = 16,
        NextMonth = 17,
        PreviousYear = 18,
        ThisYear = 19,
        NextYear = 20,
        Between = 21,
        In = 22,
        Empty = 23
    }
}
