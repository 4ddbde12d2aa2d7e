/*
 * A modal picker that shows strings in a search control and returns the chosen one through
 * IUIListSelector.SelectedValue once Open has filled the list and ShowDialog returns. Choosing an
 * item in the search control or pressing OK stores that value and sets DialogResult to true, which
 * closes the dialog. Cancel stores null and sets it to false.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// SelectItemFromList.xaml 的交互逻辑
    /// </summary>
    public partial class SelectItemFromList : SelectionWindowBase, IUIListSelector
    {
        private string mSelectedValue;

        string IUIListSelector.SelectedValue => mSelectedValue;

        public SelectItemFromList()
        {
            InitializeComponent();
            // The filter and the selection handler are attached on Loaded instead of in the
            // constructor, and OnDispose removes the ItemSelected subscription.
            Loaded += SelectItemFromList_Loaded;
        }

        private void SelectItemFromList_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            searchControl.FilterItem = FilterItems;
            searchControl.ItemSelected += SearchControl_ItemSelected;
        }

        private void SearchControl_ItemSelected(object sender, ItemSelectedArg e)
        {
            this.SelectItemAndClose(e.Get<string>());
        }

        /// <summary>
        /// A null or empty search text passes every item, and so does any item that is not a
        /// string. Otherwise both sides are lowercased before the substring test, so "ab" matches
        /// "Cabin".
        /// </summary>
        private bool FilterItems(string searchText, object item)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                if (item is string itemString)
                {
                    return itemString.ToLower().Contains(searchText.ToLower());
                }
            }
            return true;
        }

        private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SelectItemAndClose(this.searchControl.SelectedItem as string);
        }

        private void SelectItemAndClose(string value)
        {
            this.mSelectedValue = value;
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return in Open.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.mSelectedValue = null;
            DialogResult = false;
        }

        void IUIListSelector.Open(System.Collections.Generic.IEnumerable<string> values)
        {
            searchControl.ItemsSource = values;
            ShowDialog();
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            searchControl.ItemSelected -= SearchControl_ItemSelected;
        }
    }
}
