/*
 * Menu item list whose look switches between a big and a small layout through ListType. Each
 * switch sets the item font size and loads panel, template, item template and container style
 * resources by key. After a switch, it waits for the item containers to be generated, marks the
 * container of SelectedItem as selected and refreshes item visuals. Containers are
 * MenuItemListItem instances built with the list's token, navigator manager, list type and
 * bookmark item.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    public class MenuItemList : ItemListBase<MenuItemConfig>
    {
        public MenuItemList()
        {
            DefaultStyleKey = typeof(MenuItemList);
            ShowSelectionOnItem = false;
        }

        #region BookmarkItem
        public BookmarkItemType BookmarkItem { get; set; }
        #endregion

        #region ListType
        /// <summary>
        /// Default is Big, and the callback runs only when the value changes, so an unset or
        /// explicitly Big list never calls EnsureListType from here.
        /// </summary>
        public static readonly DependencyProperty ListTypeProperty = DependencyProperty.Register("ListType", typeof(ListTypeEnum), typeof(MenuItemList), new FrameworkPropertyMetadata(ListTypeEnum.Big, OnListTypeChanged));
        public ListTypeEnum ListType
        {
            get { return (ListTypeEnum)GetValue(ListTypeProperty); }
            set { SetValue(ListTypeProperty, value); }
        }

        private static void OnListTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MenuItemList b = (MenuItemList)d;
            b.EnsureListType();
        }

        private void EnsureListType()
        {
            // Removing before adding keeps a single handler when ListType changes several times
            // before containers are generated.
            this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            this.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            // Small selects the list resources; any other value uses the big ones.
            if (ListType == ListTypeEnum.Small)
            {
                mListFontSize = NavigatorTheme.ThemedResources.ItemFontSizeList;
                // TryFindResource returns null for a missing key, so the affected property is then
                // set to null.
                this.ItemsPanel = (ItemsPanelTemplate)TryFindResource("MenuItemList_ItemsPanelList");
                this.Template = (ControlTemplate)TryFindResource("MenuItemList_TemplateList");
                this.ItemTemplate = (DataTemplate)TryFindResource("MenuItemList_ItemTemplateList");
                this.ItemContainerStyle = (Style)TryFindResource("MenuItemList_ItemStyleList");
            }
            else
            {
                mListFontSize = NavigatorTheme.ThemedResources.ItemFontSizeBig;
                this.ItemsPanel = (ItemsPanelTemplate)TryFindResource("MenuItemList_ItemsPanelBig");
                this.Template = (ControlTemplate)TryFindResource("MenuItemList_TemplateBig");
                this.ItemTemplate = (DataTemplate)TryFindResource("MenuItemList_ItemTemplateBig");
                this.ItemContainerStyle = (Style)TryFindResource("MenuItemList_ItemStyleBig");
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Acts only once generation completes, since containers do not exist before that.
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Unsubscribes so the reselection runs once per ListType change, not on every
                // later regeneration.
                this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                if (SelectedItem != null)
                {
                    // The container may be missing, for example if the item is no longer in the
                    // list, and then no selection is marked.
                    MenuItemListItem container = this.ItemContainerGenerator.ContainerFromItem(SelectedItem) as MenuItemListItem;
                    if (container != null)
                    {
                        container.IsSelected = true;
                    }
                }
                EnsureVisualOnItems();
            }
        }
        #endregion

        protected override DependencyObject GetContainerForItemOverride()
        {
            // These values are copied when each container is created, so containers already
            // generated keep the values they were given.
            return new MenuItemListItem()
            {
                CancellationToken = CancellationToken,
                NavigatorManager = NavigatorManager,
                ListType = ListType,
                BookmarkItem = this.BookmarkItem,
            };
        }
    }
}
