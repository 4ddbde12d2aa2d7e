/*
 * Provides a ribbon tab header that pairs itself with the RibbonTab at the same position in the
 * ribbon's items, shows a close button when that tab has a close command, and draws rectangles for
 * the selected and hover states. RibbonTabHeaderItemsControl creates each header and gives it its
 * owner, which OnApplyTemplate needs to find that position. Changes to IsSelected toggle the
 * selected border. Mouse enter and leave reapply the themed fills and start or stop the hover
 * storyboard. A double click toggles the ribbon's minimized state, and Dispose detaches the close
 * button's command and drops the template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class RibbonTabHeader : System.Windows.Controls.Ribbon.RibbonTabHeader, IDisposable
    {
        /// <summary>
        /// Template parts found in OnApplyTemplate; each can be null if the template lacks that
        /// part, which is why the helpers check them before use.
        /// </summary>
        private SystemButton mPartCloseButton;
        private Rectangle mPartSelectedBorder;
        private Rectangle mPartOverBorder;

        /// <summary>
        /// Set by RibbonTabHeaderItemsControl when it creates the container; OnApplyTemplate uses
        /// it to find this header's index.
        /// </summary>
        internal RibbonTabHeaderItemsControl ItemsControlOwner { get; set; }
        /// <summary>
        /// Set only when the ribbon item at this header's index is a RibbonTab.
        /// </summary>
        internal RibbonTab TabOwner { get; private set; }

        /// <summary>
        /// Animation run on the over border while the pointer is over an unselected tab; leaving it
        /// null turns the hover effect off.
        /// </summary>
        public static readonly DependencyProperty IsOverStoryboardProperty =
            DependencyProperty.Register("IsOverStoryboard", typeof(Storyboard), typeof(RibbonTabHeader), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Shares Selector.IsSelectedProperty with this class as an added owner, default false, so
        /// that every change of value goes through OnIsSelectedChanged.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            System.Windows.Controls.Primitives.Selector.IsSelectedProperty.AddOwner(typeof(RibbonTabHeader), new FrameworkPropertyMetadata(false, OnIsSelectedChanged));

        public Storyboard IsOverStoryboard
        {
            get { return (Storyboard)GetValue(IsOverStoryboardProperty); }
            set { SetValue(IsOverStoryboardProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonTabHeader rtb = (RibbonTabHeader)d;
            rtb.EnsureIsSelected();
        }

        public override void OnApplyTemplate()
        {
            mPartCloseButton = Template.FindName("PART_CloseButton", this) as SystemButton;
            mPartSelectedBorder = Template.FindName("PART_OuterBorder", this) as Rectangle;
            mPartOverBorder = Template.FindName("PART_OverBorder", this) as Rectangle;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                // Headers and tabs are paired by position, so the third header container (index 2)
                // takes Ribbon.Items[2].
                int index = ItemsControlOwner.ItemContainerGenerator.IndexFromContainer(this);
                var rt = Ribbon.Items[index] as RibbonTab;
                if (rt != null)
                {
                    if (rt.CloseCommand != null)
                    {
                        // The close button is made visible and wired only when the tab has a
                        // CloseCommand; otherwise it keeps whatever visibility the template gives
                        // it.
                        mPartCloseButton.Visibility = System.Windows.Visibility.Visible;
                        mPartCloseButton.Command = rt.CloseCommand;
                    }
                    rt.UIHeaderElement = this;
                    TabOwner = rt;
                }

                // Both borders start hidden; the selected one is shown again below if the tab is
                // selected, and the over one only on hover.
                mPartSelectedBorder.Visibility = System.Windows.Visibility.Collapsed;
                mPartOverBorder.Visibility = System.Windows.Visibility.Collapsed;

                // EnsureIsSelected is called directly because setting IsSelected to the value it
                // already holds raises no change callback, so an already-true value would
                // otherwise leave the border collapsed.
                IsSelected = IsRibbonTabSelected;
                EnsureIsSelected();
                EnsureVisual();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // The state is captured now and its inverse is applied in the delegate passed to
            // DispatcherExt.SafeBeginInvoke with this control's Dispatcher.
            var isminimized = Ribbon.IsMinimized;

            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                Ribbon.IsMinimized = !isminimized;
            });
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            EnsureVisual();
            StartIsOverStoryboard();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            EnsureVisual();
            StopIsOverStoryboard();
        }

        /// <summary>
        /// Lets other code in the assembly reapply the themed fills.
        /// </summary>
        internal void ForceEnsureVisual()
        {
            EnsureVisual();
        }

        /// <summary>
        /// Does nothing until the template has supplied the selected border.
        /// </summary>
        private void EnsureIsSelected()
        {
            if (mPartSelectedBorder != null)
            {
                mPartSelectedBorder.Visibility = IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Both rectangles get the same themed brush, read again on each call so that the current
        /// theme value is used.
        /// </summary>
        private void EnsureVisual()
        {
            if (mPartSelectedBorder != null)
            {
                mPartSelectedBorder.Fill = ControlTheme.ThemedResources.RibbonBorderSelected;
            }

            if (mPartOverBorder != null)
            {
                mPartOverBorder.Fill = ControlTheme.ThemedResources.RibbonBorderSelected;
            }
        }

        private void StopIsOverStoryboard()
        {
            if (null != mPartOverBorder && null != IsOverStoryboard)
            {
                mPartOverBorder.Visibility = Visibility.Collapsed;
                IsOverStoryboard.Stop(mPartSelectedBorder);
            }
        }

        /// <summary>
        /// Runs only for a tab that IsRibbonTabSelected reports as unselected, and only when both
        /// the over border and a storyboard exist.
        /// </summary>
        private void StartIsOverStoryboard()
        {
            if (false == IsRibbonTabSelected && null != mPartOverBorder && null != IsOverStoryboard)
            {
                mPartOverBorder.Visibility = Visibility.Visible;
                IsOverStoryboard.Begin(mPartOverBorder);
            }
        }
        /// <summary>
        /// The command is cleared before the button is disposed, and setting Template to null
        /// releases the template's visuals.
        /// </summary>
        public void Dispose()
        {
            if (null != mPartCloseButton)
            {
                mPartCloseButton.Command = null;
                mPartCloseButton.Dispose();
            }
            Template = null;
        }
    }

    public class RibbonTabHeaderItemsControl : System.Windows.Controls.Ribbon.RibbonTabHeaderItemsControl, IDisposable
    {
        /// <summary>
        /// Each container gets this control as ItemsControlOwner, which its OnApplyTemplate relies
        /// on to compute its index.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RibbonTabHeader { ItemsControlOwner = this };
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
        }
        public void Dispose()
        {
            Template = null;
        }
    }
}
