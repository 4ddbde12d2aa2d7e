using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Container of one navigator list entry bound to a T. The template parts "icon" (a FontIcon)
    /// and "PART_BtnOptions" (a toggle button that opens the entry's menu) are optional. Clicks in
    /// the entry's NavigatorContextMenu, which lives outside the visual tree, are raised again from
    /// the entry with the entry's item as Context, so they bubble up to the list's owner.
    /// </summary>
    public abstract class ItemListItemBase<T> : UserSelectableListBoxItem<T>, IWeakEventListener where T : class
    {
        protected FontIcon mIcon;
        protected ToggleButton mPart_BtnOptions;

        public UINavigatorManager NavigatorManager { get; set; }

        public CancellationToken CancellationToken { get; set; }

        public override void OnApplyTemplate()
        {
            mIcon = Template.FindName("icon", this) as FontIcon;
            mPart_BtnOptions = Template.FindName("PART_BtnOptions", this) as ToggleButton;
            base.OnApplyTemplate();

            if (mPart_BtnOptions != null && !WpfUtility.IsDesignMode(this))
            {
                CheckedEventManager.AddListener(mPart_BtnOptions, this);
            }

            if (DataContext is T item)
            {
                EnsureIcon(item);
            }
        }

        /// <summary>
        /// Sets the icon glyph and brush for the bound item; the base does nothing.
        /// </summary>
        protected virtual void EnsureIcon(T item)
        {
        }

        /// <summary>
        /// Handles the menu clicks and the options button's menu closing; subclasses handle the
        /// other events first and pass the rest here.
        /// </summary>
        protected virtual bool OnReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(ItemClickedEventManager))
            {
                if (e is RoutedItemClickedArg args)
                {
                    RaiseEvent(new RoutedItemClickedArg(NavigatorContextMenu.ItemClickedEvent)
                    {
                        Item = args.Item,
                        Context = DataContext,
                        IsItemOption = args.IsItemOption,
                        IsAddBookmark = args.IsAddBookmark,
                        IsRemoveBookmark = args.IsRemoveBookmark
                    });
                }
                return true;
            }

            if (managerType == typeof(ContextMenuClosedEventManager))
            {
                // The options button stays pressed while its menu is open.
                if (mPart_BtnOptions != null)
                {
                    mPart_BtnOptions.IsChecked = false;
                }
                return true;
            }

            return managerType == typeof(ContextMenuOpenedEventManager);
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            return OnReceiveWeakEvent(managerType, sender, e);
        }
    }
}
