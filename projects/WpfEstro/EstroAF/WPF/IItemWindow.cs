/*
 * Contract for a window initialized from a menu item config that exposes an icon.
 */
using System.Windows.Media;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public interface IItemWindow
    {
        void Init(MenuItemConfig menuItemConfig);

        ImageSource Icon { get; set; }
    }
}
