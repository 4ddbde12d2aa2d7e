/*
 * A single-selection list box whose template can supply a scroll viewer, two repeat buttons that
 * page it left and right, and a text block for a description. Parts are found by name when the
 * template is applied, and each is optional. After every scroll, the item under the control's
 * centre is selected, so paging also moves the selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    public class ScrollingListBox : ListBox
    {
        #region Dependency Properties
        /// <summary>
        /// Changes are copied into the description text block. Before the template exists there is
        /// nothing to copy into, so OnApplyTemplate repeats the copy.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof (string), typeof (ScrollingListBox),
                new FrameworkPropertyMetadata(string.Empty, OnDescriptionPropertyChanged));

        #endregion Dependency Properties

        #region Fields

        TextBlock mDescription;
        RepeatButton mLeftRepeaterButton;
        ScrollViewer mScrollViewer;
        RepeatButton mRightRepeaterButton;

        #endregion Fields

        #region Public Interface

        public ScrollingListBox()
        {
            DefaultStyleKey = typeof (ScrollingListBox);
            SelectionMode = SelectionMode.Single;
        }

        public string Description
        {
            get { return (string) GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        static void OnDescriptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ScrollingListBox) d).EnsureDescription();
        }

        #endregion Public Interface

        #region Overridden methods

        public override void OnApplyTemplate()
        {
            mDescription = Template.FindName("tblDescription", this) as TextBlock;
            mLeftRepeaterButton = Template.FindName("leftButton", this) as RepeatButton;
            mScrollViewer = Template.FindName("scrollviewer", this) as ScrollViewer;
            mRightRepeaterButton = Template.FindName("rightButton", this) as RepeatButton;


            base.OnApplyTemplate();

            if(!WpfUtility.IsDesignMode(this))
            {                
                if(mLeftRepeaterButton != null)
                {
                    // The page commands target the scroll viewer, which handles them by paging its
                    // content horizontally.
                    mLeftRepeaterButton.Command = ScrollBar.PageLeftCommand;
                    mLeftRepeaterButton.CommandTarget = mScrollViewer;
                }

                if(mRightRepeaterButton != null)
                {
                    mRightRepeaterButton.Command = ScrollBar.PageRightCommand;
                    mRightRepeaterButton.CommandTarget = mScrollViewer;
                }

                if (mScrollViewer != null)
                    mScrollViewer.ScrollChanged += mScrollViewer_ScrollChanged;

            }
            EnsureVisualState();
            // Picks up a Description set before the template existed.
            EnsureDescription();
        }

        /// <summary>
        /// Hit-tests the control's midpoint and walks up to the enclosing ListBoxItem. Nothing
        /// happens while the control has no size or when no item lies under the centre.
        /// </summary>
        void mScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.ActualWidth > 0 && this.ActualHeight > 0)
            {
                var hitItem = WpfUtility.GetVisualParent<ListBoxItem>(this.InputHitTest(new Point(this.ActualWidth/2, this.ActualHeight/2)) as DependencyObject);
                if (hitItem != null)
                    hitItem.IsSelected = true;
            }
        }

        void EnsureDescription()
        {
            if (mDescription != null)
            {                
                mDescription.Text = Description;
            }
        }

        void EnsureVisualState()
        {
        }

        #endregion Overridden methods
    }
}
