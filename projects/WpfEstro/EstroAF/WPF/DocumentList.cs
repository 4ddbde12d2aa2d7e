/*
 * List of folder elements that switches between a small and a big layout. It swaps its panel,
 * template, item template and container style for resources whose keys end in List or Big.
 * ListType shares its property identity and default with MenuItemList, and each change reruns the
 * layout switch. Containers are DocumentListItem instances that copy the list's CancellationToken,
 * NavigatorManager and current ListType when they are created.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    public class DocumentList : ItemListBase<FolderElement>
    {
        /// <summary>
        /// AddOwner reuses MenuItemList.ListTypeProperty with the same default, adding a change
        /// callback specific to this class.
        /// </summary>
        public static readonly DependencyProperty ListTypeProperty = MenuItemList.ListTypeProperty.AddOwner(typeof(DocumentList), new FrameworkPropertyMetadata(MenuItemList.ListTypeProperty.DefaultMetadata.DefaultValue, OnListTypeChanged));

        public DocumentList()
        { 
            DefaultStyleKey = typeof(DocumentList);
            ShowSelectionOnItem = false;

        }

        public ListTypeEnum ListType
        {
            get => (ListTypeEnum)GetValue(ListTypeProperty);
            set => SetValue(ListTypeProperty, value);
        }

        private static void OnListTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DocumentList)d).EnsureListType();
        }

    
        private void EnsureListType()
        {

            // The generator handler is attached so that selection and item visuals are restored
            // the next time containers finish generating; removing it first prevents a duplicate
            // subscription.
            ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            // Only Small selects the List resources; every other value falls to the Big set.
            // TryFindResource yields null for a missing key, which then clears that property.
            if (ListType == ListTypeEnum.Small)
            {
                mListFontSize = NavigatorTheme.ThemedResources.ItemFontSizeList;
                ItemsPanel = (ItemsPanelTemplate)TryFindResource("DocumentList_ItemsPanelList");
                Template = (ControlTemplate)TryFindResource("DocumentList_TemplateList");
                ItemTemplate = (DataTemplate)TryFindResource("DocumentList_ItemTemplateList");
                ItemContainerStyle = (Style)TryFindResource("DocumentList_ItemStyleList");
                
            }
            else
            {
                mListFontSize = NavigatorTheme.ThemedResources.ItemFontSizeBig;
                ItemsPanel = (ItemsPanelTemplate)TryFindResource("DocumentList_ItemsPanelBig");
                Template = (ControlTemplate)TryFindResource("DocumentList_TemplateBig");
                ItemTemplate = (DataTemplate)TryFindResource("DocumentList_ItemTemplateBig");
                ItemContainerStyle = (Style)TryFindResource("DocumentList_ItemStyleBig");

                
            }
        }

        

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                // The handler detaches on the first ContainersGenerated status, so each layout
                // switch gets one restore pass.
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                if (SelectedItem is not null)
                {
                    MenuItemListItem item = ItemContainerGenerator.ContainerFromItem(SelectedItem) as MenuItemListItem;
                    if (item is not null)
                    {
                        item.IsSelected = true;
                    }
                }
                EnsureVisualOnItems();
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DocumentListItem() { CancellationToken = CancellationToken, NavigatorManager = NavigatorManager, ListType = ListType };
        }
    }

    
}
