/*
 * A themed container for a list row's detail content. It shows a busy indicator while IsLoading is
 * true and sizes itself from the height of the content it is given. Tab navigation stays inside
 * it. Template parts are looked up in OnApplyTemplate, and the busy state and colours are
 * reapplied then and whenever IsLoading changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public class RowItemDetailArea : ContentControl, IDisposable
    {
        #region - Variable -
        private ContentPresenter mPartContentPresenter;
        private Border mPartBorder;
        private BusyIndicator mPartBusyIndicator;
        private bool mIsLoading;
        #endregion

        #region - Constructor -
        public RowItemDetailArea(): base()
        {
            DefaultStyleKey = typeof(RowItemDetailArea);
            Focusable = false;
            // Tab and Ctrl+Tab cycle within the detail area instead of leaving it.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Contained);
            KeyboardNavigation.SetControlTabNavigation(this, KeyboardNavigationMode.Contained);
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// Only a real change triggers a refresh. A value set before the template exists is applied
        /// when OnApplyTemplate calls EnsureBusyIndicatorState.
        /// </summary>
        public bool IsLoading
        {
            get { return mIsLoading; }
            set
            {
                if (mIsLoading != value)
                {
                    mIsLoading = value;
                    EnsureBusyIndicatorState();
                }
            }
        }
        /// <summary>
        /// Tham chiếu tới listitem
        /// </summary>
        public ListItem Owner { get; internal set; }
        #endregion

        #region - Override -
        public override void OnApplyTemplate()
        {
            mPartContentPresenter = Template.FindName("PART_Presenter", this) as ContentPresenter;
            mPartBorder = Template.FindName("PART_Border", this) as Border;
            mPartBusyIndicator = Template.FindName("PART_BusyIndicator", this) as BusyIndicator;
            base.OnApplyTemplate();
            EnsureBusyIndicatorState();
            EnsureVisualState();
        }
        /// <summary>
        /// Height rules: an explicit content Height is raised to at least 100 (60 becomes 100, 250
        /// stays 250). Otherwise a positive MinHeight is used as is (40 gives 40). Otherwise the
        /// height is 100. Content that is not a FrameworkElement leaves Height unchanged.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            //Thiết lập chiều cao hiển thị
            if (newContent is FrameworkElement element)
            {
                if (!double.IsNaN(element.Height))
                {
                    Height = Math.Max(100d, element.Height);
                }
                else if (element.MinHeight > 0d)
                {
                    Height = element.MinHeight;
                }
                else
                {
                    //https://devexpress.com/Support/Center/Question/Details/T546861#updated
                    Height = 100d;
                }
            }
        }
        #endregion

        #region - Private -
        /// <summary>
        /// Without the template's busy indicator, this does nothing.
        /// </summary>
        private void EnsureBusyIndicatorState()
        {
            if (mPartBusyIndicator is not null)
            {
                if (Owner is not null)
                {
                    // The indicator width is recomputed from the owner row's visible width each
                    // time, so it tracks column changes made since the last refresh.
                    mPartBusyIndicator.Width = Owner.GetVisibileWidth();
                }
                mPartBusyIndicator.IsBusy = IsLoading;
            }
        }
        /// <summary>
        /// Sets only border and background brushes, and only if PART_Border exists.
        /// </summary>
        internal void EnsureVisualState()
        {
            if (mPartBorder is not null)
            {
                mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                mPartBorder.Background = ControlTheme.ThemedResources.ApplicationBackground;
            }
        }
        #endregion

        #region - IDispose -
        /// <summary>
        /// Bindings and handlers are cleared, then Content is dropped so the detail content is
        /// released.
        /// </summary>
        public void Dispose()
        {
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            Content = null;
        }
        #endregion
    }
}
