/*
 * Menu item extension modes, from None through the extended variants to datalist-only or
 * dataquery-only.
 */
namespace Pellarex.EstroAF
{
    public enum MenuItemExtType
    {
       None = 0,
       Extended = 1,
       ExtendedWithList = 2,
       AutoExtended = 3,
       AutoExtendedWithList = 4,
       OnlyDatalist = 5,
       OnlyDataquery = 6,
    }
}
