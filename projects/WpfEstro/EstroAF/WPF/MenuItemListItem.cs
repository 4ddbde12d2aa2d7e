/*
 * A list row for a menu item that wires up a NavigatorContextMenu and fills it on first use. The
 * row's DataContext is a MenuItemConfig, which decides the icon, whether there is a menu at all,
 * and what the menu lists. In bookmark lists the menu hangs on the options button and is filled
 * when that button raises a Checked weak event. In other lists it is the row's own context menu
 * and is filled in OnContextMenuOpening. Either way the entries come from the same builder: the
 * navigator's enabled actions, then a bookmark entry.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public class MenuItemListItem : ItemListItemBase<MenuItemConfig>
    {

        public MenuItemListItem()
        {
            DefaultStyleKey = typeof(MenuItemListItem);
        }

        public ListTypeEnum ListType { get; set; }
        public BookmarkItemType BookmarkItem { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Skipped in the designer, where DataContext is not a real MenuItemConfig.
            if (!WpfUtility.IsDesignMode(this))
            {
                MenuItemConfig item = DataContext as MenuItemConfig;
                if (item != null)
                {
                    // Info items get no menu, so their options button is hidden while still taking
                    // its layout space.
                    if(item.Type == ItemType.Info && mPart_BtnOptions != null)
                    {
                        mPart_BtnOptions.Visibility = System.Windows.Visibility.Hidden;
                    }

                    if(item.Type != ItemType.Info)
                    {
                        NavigatorContextMenu lContextMenu = new NavigatorContextMenu();
                        // The row listens for the menu's ItemClicked through a weak event manager,
                        // so the menu holds no strong reference back to the row.
                        ItemClickedEventManager.AddListener(lContextMenu, this);

                        // Bookmark rows also track the menu opening and closing, and show it from
                        // the options button instead of on right click.
                        if (ListType == ListTypeEnum.Bookmark)
                        {
                            ContextMenuOpenedEventManager.AddListener(lContextMenu, this);
                            ContextMenuClosedEventManager.AddListener(lContextMenu, this);

                            if (mPart_BtnOptions != null)
                            {

                                mPart_BtnOptions.ContextMenu = lContextMenu;
                            }
                        }
                        else
                        {
                            this.ContextMenu = lContextMenu;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Icon shape and colour depend only on the item type; nothing happens until the template
        /// has supplied mIcon.
        /// </summary>
        protected override void EnsureIcon(MenuItemConfig itemConfig)
        {
            if(mIcon != null)
            {
                mIcon.IconBrush = IconHelper.GetMenuItemBrush(itemConfig.Type);
                mIcon.Icon = IconHelper.GetMenuItemIcon(itemConfig.Type);
            }
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);

            // Only non-bookmark rows fill the menu here; bookmark rows fill theirs when the
            // Checked event arrives.
            if(ListType != ListTypeEnum.Bookmark)
            {
                MenuItemConfig item = (MenuItemConfig)this.DataContext;
                if(item.IsFolder)
                {
                    return;
                }
                // An empty item list means the menu has never been filled, so it is built on the
                // first opening and reused after that.
                if (this.ContextMenu != null && this.ContextMenu.Items.Count == 0)
                {
                    this.ContextMenu.ItemsSource = BuildContextMenuSource(item);
                }
            }
        }

        /// <summary>
        /// Builds the menu entries in order: the enabled actions, a separator, then one
        /// BookmarkItem carrying this row's BookmarkItem type.
        /// </summary>
        private List<object> BuildContextMenuSource(MenuItemConfig item)
        {
            if (item.IsFolder)
            {
                return null;
            }
            // If there is no NavigatorManager, the list of actions is empty.
            List<ItemAction> lActions = NavigatorManager?.GetEnabledActions(item) ?? new List<ItemAction>();

            List<object> lSrc = lActions.OfType<object>().ToList();
            // The separator appears only when there are actions before it. Two actions give four
            // entries: action, action, separator, bookmark; no actions give just the bookmark
            // entry.
            if(lActions.Count > 0)
            {
                lSrc.Add(new Separator());
            }

            lSrc.Add(new BookmarkItem() { Type = this.BookmarkItem });

            return lSrc;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Ctrl+Alt+Enter copies the item name to the clipboard and shows the item's
            // configuration in a message box; the key is marked handled.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
                (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt &&
                e.Key == Key.Return)
            {
                e.Handled = true;
                var lConfig = (MenuItemConfig)DataContext;
                Clipboard.SetText(lConfig.Name);
                MessageBox.Show(string.Format("Item: {0}\r\nArea: {1}\r\nParentFolder: {2}\r\nEntity: {3}\r\nEngine: {4}\r\nUI: {5}\r\n\r\nIl nome dell'item è stato copiato nella clipboard", lConfig.Name, lConfig.Area, lConfig.Parent, lConfig.EntityQualifiedName, lConfig.EngineQualifiedName, lConfig.UIQualifiedName), "Proprietà");
            }
            // Insert opens the item as New, but only when the navigator reports New among its
            // enabled actions.
            if (e.Key == Key.Insert && (Keyboard.Modifiers & ModifierKeys.None) == 0)
            {
                List<ItemAction> actions = NavigatorManager?.GetEnabledActions((MenuItemConfig)DataContext) ?? new List<ItemAction>();
                if(actions.Contains(ItemAction.New))
                {
                    NavigatorManager.ShowItem((MenuItemConfig)DataContext, ItemAction.New);
                }
            }
            base.OnPreviewKeyDown(e);
        }

        protected override bool OnReceiveWeakEvent (System.Type managerType, object sender, System.EventArgs e)
        {
            // The options button was checked: fill its menu if it is still empty, then open it,
            // and report the event as handled.
            if(managerType == typeof(CheckedEventManager))
            {
                if (mPart_BtnOptions.ContextMenu.Items.Count == 0)
                {
                    mPart_BtnOptions.ContextMenu.ItemsSource = BuildContextMenuSource((MenuItemConfig)DataContext);
                }
                mPart_BtnOptions.ContextMenu.IsOpen = true;
                return true;
            }
            return base.OnReceiveWeakEvent(managerType, sender, e);
        }

    }
}
