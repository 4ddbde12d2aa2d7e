/*
 * Kinds of data list view: standard, custom, new custom or report list.
 */
namespace Pellarex.EstroAF.Core
{
    public enum DataListViewTypeEnum
    {
        Standard,
        Custom,
        CustomNew,
        ElencoReport
    }
}
