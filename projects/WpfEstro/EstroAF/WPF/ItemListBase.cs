using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Navigator list of T items. The containers take the theme's font colour and mListFontSize,
    /// which subclasses set for their layout; selected containers get the theme's selection brush
    /// only when ShowSelectionOnItem is true.
    /// </summary>
    public abstract class ItemListBase<T> : UserSelectableListBox<T> where T : class
    {
        protected double mListFontSize;

        protected ItemListBase()
        {
            ShowSelectionOnItem = true;
        }

        public UINavigatorManager NavigatorManager { get; set; }

        public CancellationToken CancellationToken { get; set; }

        public bool ShowSelectionOnItem { get; set; }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            EnsureVisualOnItems();
        }

        /// <summary>
        /// Applies the theme to every generated container; containers not generated yet are themed
        /// once the generator has created them.
        /// </summary>
        protected void EnsureVisualOnItems()
        {
            if (WpfUtility.IsDesignMode(this))
                return;

            foreach (var item in Items)
            {
                if (ItemContainerGenerator.ContainerFromItem(item) is ContentControl uiItem)
                {
                    OnEnsureVisualOnListItem(uiItem);
                }
                else
                {
                    ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                    ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                    break;
                }
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                EnsureVisualOnItems();
            }
        }

        protected virtual void OnEnsureVisualOnListItem(ContentControl uiItem)
        {
            var theme = NavigatorTheme.ThemedResources;
            if (theme == null)
                return;

            uiItem.Foreground = theme.FontColor;
            if (mListFontSize > 0)
            {
                uiItem.FontSize = mListFontSize;
            }

            bool isSelected = uiItem is UserSelectableListBoxItem<T> listItem && listItem.IsSelected;
            uiItem.Background = ShowSelectionOnItem && isSelected ? theme.ItemSelectedBrush : System.Windows.Media.Brushes.Transparent;
        }
    }
}
