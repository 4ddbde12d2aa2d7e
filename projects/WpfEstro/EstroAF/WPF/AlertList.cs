/*
 * Shows notification entities as AlertListItem containers, giving each the list's NavigatorManager
 * and CancellationToken when it is created, and theme brushes and font sizes whenever the base
 * class prepares its visuals.
 */
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Windows.Controls.Primitives;
using System.Threading;

namespace Pellarex.EstroAF.WPF
{
    public class AlertList : ItemListBase<NotificationUserEntity>
    {
        public AlertList()
        {
            DefaultStyleKey = typeof(AlertList);
        }

        protected override void OnEnsureVisualOnListItem(ContentControl uiItem)
        {
            base.OnEnsureVisualOnListItem(uiItem);
            if (uiItem is AlertListItem alrtItem)
            {
                // The category badge uses the context menu colours swapped: the menu border brush
                // fills the badge and the menu background brush colours its text.
                alrtItem.CategoryBackground = NavigatorTheme.ThemedResources.ContextMenuBorder;
                alrtItem.CategoryForeground = NavigatorTheme.ThemedResources.ContextMenuBackground;
                // Both sizes sit two units under the theme size, so a theme FontSize of 14 gives
                // 12 for the category label and for the small text.
                alrtItem.CategoryFontSize = NavigatorTheme.ThemedResources.FontSize -2;
                alrtItem.SmallFontSize = NavigatorTheme.ThemedResources.FontSize - 2;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AlertListItem()
            {
                NavigatorManager = this.NavigatorManager,
                CancellationToken = this.CancellationToken
            };
        }
    }
        
}
