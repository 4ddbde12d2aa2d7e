/*
 * Menu option kinds numbered from 1; no member has 0, the value of an unset field.
 */
namespace Pellarex.EstroAF
{
    public enum MenuOptionType
    {
        Folder = 1,
        Card = 2,
        ActionView = 3,
        Batch = 4,
        DataView = 5,
        Report = 6,
        DataList = 7,
        CardSingleRow = 8,
        Doc = 9,
    }
}
