/*
 * Wraps a ListBox of MenuItem entries and reports a choice through the OnSelected callback. A
 * choice is reported on a left click inside a list item or on Enter. When a new item list is
 * bound, the control selects and focuses the first item that is not read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System.Windows.Media.Effects;

namespace Configurator
{
    /// <summary>
    /// Interaction logic for OptionList.xaml
    /// </summary>
    public partial class OptionList : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(System.Collections.IEnumerable), typeof(OptionList), new PropertyMetadata(null, OnItemsSourceChanged));

        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OptionList ctrl = (OptionList)d;
            var mi = e.NewValue as IEnumerable<MenuItem>;
            int firstSelectableItemIndex = 0;
            if (mi != null)
            {
                // Pairs each item with its index and keeps the first non-read-only one. For items
                // [read-only, read-only, editable] this gives 2. An all-read-only or empty list
                // falls back to 0 through FirstOrDefault.
                firstSelectableItemIndex = mi.Select((m, i) => new { MenuItem = m, Index = i }).Where(x => x.MenuItem.IsReadOnly == false).Select(x => x.Index).FirstOrDefault();
            }
            // Selection and focus are queued at Background priority, so they run after
            // higher-priority dispatcher work such as binding and layout has processed the new
            // items.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                ctrl.mainListBox.SelectedIndex = firstSelectableItemIndex;
                ctrl.mainListBox.Focus();
            }), DispatcherPriority.Background);
        }

        public OptionList()
        {
            InitializeComponent();

           
        }

        /// <summary>
        /// Set by the navigator once startup is done; while it is null, clicks and Enter do
        /// nothing.
        /// </summary>
        public Action<MenuItem> OnSelected { get; set; }

        private void mainListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element, so clicks with no ListBoxItem ancestor, such as
            // on empty space or the scrollbar, fire nothing.
            DependencyObject r = e.OriginalSource as DependencyObject;
            if (r != null)
            {
                ListBoxItem clickedItem = r.GetVisualParent<ListBoxItem>();
                if (clickedItem != null)
                {
                    FireOnSelected();
                }
            }

        }

        private void FireOnSelected()
        {
            if (OnSelected != null)
            {
                // Passes null when nothing is selected, so receivers must accept null.
                OnSelected(mainListBox.SelectedItem as MenuItem);
            }
        }

        private void mainListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This handler runs in the tunnelling phase. A handler on an outer element that marks
            // Enter as handled first keeps it from firing.
            if (e.Key == Key.Enter)
            {
                FireOnSelected();
            }
        }

        /// <summary>
        /// Returns the current selected item
        /// </summary>
        internal MenuItem SelectedItem
        {
            get
            {
                return this.mainListBox.SelectedItem as MenuItem;
            }
            set
            {
                this.mainListBox.SelectedItem = value;
            }
        }
    }
}
