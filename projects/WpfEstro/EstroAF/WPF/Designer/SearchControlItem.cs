/*
 * Row container for SearchControl that uses the SearchControlItem theme style and selects itself
 * as soon as a mouse button goes down on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class SearchControlItem : ListViewItem
    {
        public SearchControlItem()
        {
            DefaultStyleKey = typeof(SearchControlItem);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            if(IsSelected == false)
            {
                IsSelected = true;
            }
        }
    }
}
