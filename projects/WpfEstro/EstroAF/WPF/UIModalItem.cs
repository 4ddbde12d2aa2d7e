/*
 * Modal item layouts OkClose, Toolbar, ToolbarWithRefresh and Ok, valued 0 through 3.
 */
namespace Pellarex.EstroAF.WPF
{
    public enum UIModalItem
    {
        OkClose,
        Toolbar,
        ToolbarWithRefresh,
        Ok,
    }
}
