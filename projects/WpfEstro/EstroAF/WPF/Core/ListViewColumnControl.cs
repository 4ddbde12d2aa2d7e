/*
 * Header control for a list view column. It takes its cancellation token from the parent list and
 * sorts that list when clicked, unless the column is a selection column. When the list is sorted
 * by this column and the header is wide enough, it shows the ascending or descending sort glyph.
 * It undoes select-all checkbox changes while the list is read-only or disabled. The Column
 * property casts the base field to ListViewColumn, and most members reach the list through
 * Column.ParentList.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ListViewColumnControl : BaseListColumnControl
    {
        static ListViewColumnControl()
        {
            // Points the default style key at this type, so the theme style defined for it is
            // applied instead of the base control's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ListViewColumnControl), new FrameworkPropertyMetadata(typeof(ListViewColumnControl)));
        }

        public ListViewColumnControl()
            : base()
        {
            this.Focusable = false;
            this.Background = null;
            this.Foreground = null;
        }

        /// <summary>
        /// The get cancellation token.
        /// </summary>
        /// <returns>
        /// The <see cref="CancellationToken"/>.
        /// </returns>
        protected override CancellationToken GetCancellationToken()
        {
            // Falls back to CancellationToken.None when the column is not a ListViewColumn or has
            // no parent list, so callers always receive a usable token.
            if (this.Column != null && this.Column.ParentList != null)
            {
                return this.Column.ParentList.CancellationToken;
            }

            return System.Threading.CancellationToken.None;
        }

        private ListViewColumn Column
        {
            get
            {
                // Null when mColumn is not a ListViewColumn.
                return mColumn as ListViewColumn;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (mColumnHeader != null)
            {
                var columnHeader = mColumnHeader.Column as ListViewColumn;
                if (columnHeader != null)
                {
                    // The arrow cursor is set only when the list reports that it cannot sort.
                    if (columnHeader != null && this.Column != null && this.Column.ParentList != null && !this.Column.ParentList.CanSort)
                    {
                        this.Cursor = Cursors.Arrow;
                    }
                }
            }

            // Outside the designer the minimum height follows the theme's content height; the
            // designer gets a fixed 18.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.MinHeight = ControlTheme.ThemedResources.ContentHeight;
            }
            else
            {
                this.MinHeight = 18;
            }
        }

        protected override void OnClick()
        {
            // Assumes Column, its Definition and ParentList are non-null. GetType is compared
            // exactly, so only a definition of exactly SelectDefinition skips sorting, while
            // subclasses of it still sort.
            if (this.Column.Definition.GetType() != typeof(SelectDefinition))
            {
                this.Column.ParentList.ApplySort(this.Column, this.Column.Definition);
            }

            base.OnClick();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // Runs only after layout has given a width, and only with a column, a parent list and
            // a definition.
            if (this.ActualWidth > 0)
            {
                if (this.Column != null && this.Column.ParentList != null)
                {
                    if (this.Column.Definition != null)
                    {
                        ListViewSortCriteria currentSortCriteria = this.Column.ParentList.GetCurrentSortCriteria();
                        // With no sort property, both glyphs keep their current visibility;
                        // otherwise both start collapsed.
                        if (!string.IsNullOrEmpty(currentSortCriteria.OrderedByProperty))
                        {
                            var buttonSortAscVisiblity = Visibility.Collapsed;
                            var buttonSortDescVisibility = Visibility.Collapsed;
                            // A glyph shows only on the sorted column and only when the header is
                            // at least 50 wide; a 40-wide header for the sorted column, for
                            // example, hides both.
                            if (this.ActualWidth >= 50 && currentSortCriteria.OrderedByProperty == this.Column.Definition.RealBindingName)
                            {
                                buttonSortAscVisiblity = currentSortCriteria.OrderedAscending ? Visibility.Visible : Visibility.Collapsed;
                                buttonSortDescVisibility = currentSortCriteria.OrderedAscending ? Visibility.Collapsed : Visibility.Visible;
                            }

                            this.SetSortingButtonVisibility(buttonSortAscVisiblity, buttonSortDescVisibility);
                        }

                        // The panel must have at least five column definitions. The first and
                        // fifth are pinned to 16.4 and 5 only when their width is already
                        // absolute, so star or auto widths are left alone.
                        var headerItemsPanel = mPartPanel as Grid;
                        if (headerItemsPanel != null)
                        {
                            if (headerItemsPanel.ColumnDefinitions[0].Width.IsAbsolute)
                            {
                                // Compared first so the width is assigned only when it differs,
                                // not on every resize.
                                if (headerItemsPanel.ColumnDefinitions[0].Width.Value != 16.4)
                                {
                                    headerItemsPanel.ColumnDefinitions[0].Width = new GridLength(16.4);
                                }
                            }

                            if (headerItemsPanel.ColumnDefinitions[4].Width.IsAbsolute)
                            {
                                if (headerItemsPanel.ColumnDefinitions[4].Width.Value != 5)
                                {
                                    headerItemsPanel.ColumnDefinitions[4].Width = new GridLength(5);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void OnSelectColumnHeaderChecked()
        {
            base.OnSelectColumnHeaderChecked();

            // On a read-only or disabled list the check is undone, and the Unchecked handler is
            // detached around the reset, so the reset itself raises no selection change.
            if (this.Column.ParentList.IsReadOnly || !this.Column.ParentList.IsEnabled)
            {
                this.mPartSelectColumn.Unchecked -= this.mPartSelectColumn_Unchecked;
                this.mPartSelectColumn.IsChecked = false;
                this.mPartSelectColumn.Unchecked += this.mPartSelectColumn_Unchecked;
            }
            else
            {
                this.Column.OnSelectionStateChanged(true);
            }
        }

        protected override void OnSelectColumnHeaderUnchecked()
        {
            base.OnSelectColumnHeaderUnchecked();

            if (this.Column.ParentList.IsReadOnly || !this.Column.ParentList.IsEnabled)
            {
                // On a read-only or disabled list, IsChecked is set to false with the Checked
                // handler detached, and no selection change is reported.
                this.mPartSelectColumn.Checked -= this.mPartSelectColumn_Checked;
                this.mPartSelectColumn.IsChecked = false;
                this.mPartSelectColumn.Checked += this.mPartSelectColumn_Checked;
            }
            else
            {
                this.Column.OnSelectionStateChanged(false);
            }
        }
    }
}
