/*
 * Extends ListView into a filterable picker: a search box in the template narrows the items, arrow
 * keys move between the box and the list, and Enter or a double-click raises ItemSelected. Any
 * ItemsSource is coerced to its default ICollectionView, and that view's Filter is then pointed at
 * FilterItemCore. Each keystroke in the box calls Refresh, which reruns FilterItem with the
 * current text. Selection changes move keyboard focus to the selected container, waiting on the
 * ItemContainerGenerator when that container does not exist yet. OnApplyTemplate must run before
 * the search box and keys work, and Dispose unhooks what it and the generator handlers attached.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class SearchControl : ListView, IDisposable
    {
        private TextBox mPartSearch;
        private ItemsPresenter mPartItemPresenter;

        private ICollectionView mCollectionView;
        private EventHandler<ItemSelectedArg> mItemSelected;

        public SearchControl()
        {
            // Uses the theme style keyed by this type. SelectionMode.Single keeps SelectedIndex
            // and SelectedItem describing a single row for the arrow-key and Enter handling.
            DefaultStyleKey = typeof(SearchControl);
            SelectionMode = SelectionMode.Single;
        }

        static SearchControl()
        {
            DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(SearchControl), new FrameworkPropertyMetadata(string.Empty));

            // Attaching OnItemsSourceCoerce means anything assigned to ItemsSource is replaced by
            // its default collection view before OnItemsSourceChanged sees it, which is why that
            // method can cast ItemsSource to ICollectionView.
            ItemsSourceProperty.AddOwner(typeof(SearchControl), new FrameworkPropertyMetadata(null, null, OnItemsSourceCoerce));
        }

        public static readonly DependencyProperty DescriptionProperty;

        /// <summary>
        /// Predicate that receives the search box text and one item; returning false hides the
        /// item. When it is null, every item is shown.
        /// </summary>
        public Func<string, object, bool> FilterItem { get; set; }

        public event EventHandler<ItemSelectedArg> ItemSelected
        {
            add
            {
                mItemSelected += value;
            }
            remove
            {
                mItemSelected -= value;
            }
        }

        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        /// <summary>
        /// For a plain list, the default view is shared by every binding to that same list, so the
        /// filter set later applies to all of them.
        /// </summary>
        private static object OnItemsSourceCoerce(DependencyObject d, object value)
        {
            return CollectionViewSource.GetDefaultView(value);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // When markup gives no View, builds one column bound to DisplayMemberPath as it stands
            // at this point, then switches to the SearchControl.NoColumns style resource.
            if(View == null)
            {
                GridView gridView = new GridView();

                gridView.Columns.Add(new GridViewColumn()
                {
                    DisplayMemberBinding = new Binding(DisplayMemberPath)
                });

                View = gridView;

                Style = (Style)TryFindResource("SearchControl.NoColumns");
            }
        }

        public override void OnApplyTemplate()
        {
            // Parts are looked up before base.OnApplyTemplate. The handlers below attach to
            // whatever the template returns under these names.
            mPartSearch = Template.FindName("PART_Search", this) as TextBox;
            mPartItemPresenter = Template.FindName("PART_ItemsPresenter", this) as ItemsPresenter;

            base.OnApplyTemplate();

            mPartSearch.TextChanged += MPartSearch_TextChanged;
            mPartSearch.PreviewKeyDown += MPartSearch_PreviewKeyDown;
            mPartItemPresenter.PreviewKeyDown += MPartItemPresenter_PreviewKeyDown;
        }

        private void MPartSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Down in the search box moves focus to the first visible row, but only when the
            // filtered view has rows. Handled stops the TextBox from acting on the key.
            if(e.Key == Key.Down && mCollectionView != null && mCollectionView.IsEmpty == false)
            {
                e.Handled = true;

                (ItemContainerGenerator.ContainerFromIndex(0) as IInputElement)?.Focus();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Hit-tests the presenter at the mouse position and walks up to the enclosing
            // SearchControlItem, so a double-click on empty space raises nothing. The item's
            // DataContext is reported as the selected item.
            Point point = e.GetPosition(mPartItemPresenter);
            DependencyObject hitItem = mPartItemPresenter.InputHitTest(point) as DependencyObject;
            if(hitItem != null)
            {
                SearchControlItem searchControlItem = WpfUtility.GetVisualParent<SearchControlItem>(hitItem);
                if(searchControlItem != null)
                {
                    OnItemSelected(searchControlItem.DataContext);
                    e.Handled = true;
                }
            }

            base.OnMouseDoubleClick(e);
        }

        private void MPartItemPresenter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Down)
            {
                // Moves the selection down one row, clamped to the last index. With 3 items and
                // SelectedIndex 2, the check 2 < 2 fails and the selection stays put.
                if(SelectedIndex < (Items.Count - 1))
                {
                    SelectedIndex = SelectedIndex + 1;
                }
                e.Handled = true;
            }
            if(e.Key == Key.Up)
            {
                // From the first row, or with nothing selected (index -1), Up hands focus back to
                // the search box.
                if (SelectedIndex > 0)
                {
                    SelectedIndex = SelectedIndex - 1;
                }
                else
                {
                    mPartSearch?.Focus();
                }
                e.Handled = true;
            }
            if(e.Key == Key.Return)
            {
                // Enter reports SelectedItem, which is null if no row is selected.
                OnItemSelected(SelectedItem);
                e.Handled = true;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // Under single selection only the first added item matters. Focusing its container
            // keeps the arrow keys routed to the presenter's handler.
            object item = e.AddedItems.Count > 0 ? e.AddedItems[0] : null;
            if(item != null)
            {
                IInputElement fle = ItemContainerGenerator.ContainerFromItem(item) as IInputElement;
                if(fle != null)
                {
                    fle.Focus();
                }
                else
                {
                    // The container may not exist yet, for example right after filtering. Removing
                    // the handler before adding it keeps at most one subscription.
                    ItemContainerGenerator.StatusChanged -= FocusNextItemWhenAvailable;
                    ItemContainerGenerator.StatusChanged += FocusNextItemWhenAvailable;
                }
            }
        }

        private void FocusNextItemWhenAvailable(object sender, EventArgs e)
        {
            // Waits for a completed generation pass, then detaches itself and focuses the
            // container of the current SelectedItem, which may differ from the item that started
            // the wait.
            if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= FocusNextItemWhenAvailable;
                (ItemContainerGenerator.ContainerFromItem(SelectedItem) as IInputElement)?.Focus();
            }
        }

        private void MPartList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems.Count > 0)
            {
                SetValue(Selector.SelectedItemProperty, e.AddedItems[0]);
            }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Subscribes before the base call so that, once containers for the new source are
            // generated, the container for SelectedItem gets marked selected.
            if (SelectedItem != null)
            {
                ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            }

            base.OnItemsSourceChanged(oldValue, newValue);

            mCollectionView = ItemsSource as ICollectionView;
            if (mCollectionView != null)
            {
                // Setting Filter makes the new view consult FilterItemCore, which reads the search
                // text each time an item is evaluated.
                mCollectionView.Filter = FilterItemCore;
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if(ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                if(ItemContainerGenerator.ContainerFromItem(SelectedItem) is SearchControlItem searchControlItem)
                {
                    searchControlItem.IsSelected = true;
                }
            }
        }

        private void MPartSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            mCollectionView?.Refresh();
        }

        private void OnItemSelected(object item)
        {
            // Raised synchronously with the item wrapped in ItemSelectedArg; nothing happens when
            // there are no subscribers.
            mItemSelected?.Invoke(this, new ItemSelectedArg()
            {
                Item = item
            });
        }

        private bool FilterItemCore(object item)
        {
            // Every item passes when no predicate is set or the template did not supply the search
            // box.
            return FilterItem == null || mPartSearch == null || FilterItem(mPartSearch.Text, item);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Rows are SearchControlItem so that pressing the mouse on a row selects it at once.
            return new SearchControlItem();
        }

        #region dispose


        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls do nothing. Only the disposing path detaches
            // handlers and drops the part and view references.
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                    this.ItemContainerGenerator.StatusChanged -= FocusNextItemWhenAvailable;
                    if (mPartSearch != null)
                    {
                        mPartSearch.TextChanged -= MPartSearch_TextChanged;
                        mPartSearch.PreviewKeyDown -= MPartSearch_PreviewKeyDown;
                    }
                    mPartSearch = null;
                    if(mPartItemPresenter != null)
                    {
                        mPartItemPresenter.PreviewKeyDown -= MPartItemPresenter_PreviewKeyDown;
                    }
                    mPartItemPresenter = null;
                    mCollectionView = null;
                }

                disposedValue = true;
            }
        }

        #region IDisposable Support
        /// <summary>
        /// This is an explicit implementation, so callers reach it only through an IDisposable
        /// reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
        #endregion

        #endregion
    }

}
