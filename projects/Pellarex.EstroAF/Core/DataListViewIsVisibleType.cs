/*
 * Int-backed visibility flag for a data list view: visible or not.
 */
namespace Pellarex.EstroAF.Core
{
    public enum DataListViewIsVisibleType: int
    {
        Visible,
        NotVisible
    }
}
