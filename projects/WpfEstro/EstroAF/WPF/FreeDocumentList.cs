using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// List of the shared documents and folders, in the big or the small layout like DocumentList;
    /// each entry is a FreeDocumentListItem.
    /// </summary>
    public class FreeDocumentList : ItemListBase<FreeDocumentBaseEntity>
    {
        public static readonly DependencyProperty ListTypeProperty = MenuItemList.ListTypeProperty.AddOwner(typeof(FreeDocumentList), new FrameworkPropertyMetadata(MenuItemList.ListTypeProperty.DefaultMetadata.DefaultValue, OnListTypeChanged));

        public FreeDocumentList()
        {
            DefaultStyleKey = typeof(FreeDocumentList);
            ShowSelectionOnItem = false;
        }

        public ListTypeEnum ListType
        {
            get => (ListTypeEnum)GetValue(ListTypeProperty);
            set => SetValue(ListTypeProperty, value);
        }

        private static void OnListTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FreeDocumentList)d).EnsureListType();
        }

        private void EnsureListType()
        {
            ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            // Any value other than Small uses the large layout; a missing resource clears the
            // property.
            if (ListType == ListTypeEnum.Small)
            {
                mListFontSize = NavigatorTheme.ThemedResources.ItemFontSizeList;
                ItemsPanel = (ItemsPanelTemplate)TryFindResource("FreeDocumentList_ItemsPanelList");
                Template = (ControlTemplate)TryFindResource("FreeDocumentList_TemplateList");
                ItemTemplate = (DataTemplate)TryFindResource("FreeDocumentList_ItemTemplateList");
                ItemContainerStyle = (Style)TryFindResource("FreeDocumentList_ItemStyleList");
            }
            else
            {
                mListFontSize = NavigatorTheme.ThemedResources.ItemFontSizeBig;
                ItemsPanel = (ItemsPanelTemplate)TryFindResource("FreeDocumentList_ItemsPanelBig");
                Template = (ControlTemplate)TryFindResource("FreeDocumentList_TemplateBig");
                ItemTemplate = (DataTemplate)TryFindResource("FreeDocumentList_ItemTemplateBig");
                ItemContainerStyle = (Style)TryFindResource("FreeDocumentList_ItemStyleBig");
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                if (SelectedItem is not null && ItemContainerGenerator.ContainerFromItem(SelectedItem) is FreeDocumentListItem item)
                {
                    item.IsSelected = true;
                }
                EnsureVisualOnItems();
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new FreeDocumentListItem() { CancellationToken = CancellationToken, NavigatorManager = NavigatorManager, ListType = ListType };
        }
    }
}
