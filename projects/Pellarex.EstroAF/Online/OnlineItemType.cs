/*
 * Item kinds with explicit, non-contiguous values; None, at 0, is the default of an unset field.
 */
namespace Pellarex.EstroAF.Online
{
    public enum OnlineItemType
    {
        None = 0,
        Area = 1,
        Card = 3,
        ActionView = 4,
        Modal = 5,
        Folder = 6,
        DataQuery = 7,
        CustomDataView = 8,
        PowerBI = 10,
        CustomReport = 11,
        Report = 12
    }
}
