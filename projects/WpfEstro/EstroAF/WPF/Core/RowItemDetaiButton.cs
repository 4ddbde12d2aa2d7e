/*
 * A toggle button that shows an open icon or a close icon depending on IsChecked, and takes its
 * border and icon brushes from the theme. Icon state and theme colours are refreshed when the
 * template is applied and again the first time the button becomes visible. Checking and unchecking
 * refresh only the icons. Rendering dims the button to half opacity while it is disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class RowItemDetaiButton : ToggleButton, IDisposable
    {
        #region - Variable -
        private Image mIconOpen;
        private Image mIconClose;
        private Border mPartBorder;
        #endregion

        #region - Construcotr -
        /// <summary>
        /// Khởi tạo
        /// </summary>
        public RowItemDetaiButton()
        {
            DefaultStyleKey = typeof(RowItemDetaiButton);
            // A click toggles the button without taking keyboard focus.
            Focusable = false;
        }
        #endregion

        #region - Override -
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
            {
                // The first-visible refresh is hooked only outside design mode.
                IsVisibleChanged += RowItemDetaiButton_IsVisibleChanged;
            }
        }
        private void RowItemDetaiButton_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                // The handler removes itself, so this refresh runs only on the first time the
                // button is shown.
                IsVisibleChanged -= RowItemDetaiButton_IsVisibleChanged;
                EnsureChechedState();
                EnsureVisualState();
            }
        }
        /// <summary>
        /// Xay ra khi nạp Template
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartBorder = Template.FindName("PART_Border", this) as Border;
            mIconOpen = Template.FindName("PART_IconOpen", this) as Image;
            mIconClose = Template.FindName("PART_IconClose", this) as Image;
            base.OnApplyTemplate();
            EnsureChechedState();
            EnsureVisualState();
        }
        /// <summary>
        /// Xảy ra khi button được check
        /// </summary>
        /// <param name="e"></param>
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            EnsureChechedState();
        }
        /// <summary>
        /// Xảy ra khi button bỏ check
        /// </summary>
        /// <param name="e"></param>
        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            EnsureChechedState();
        }
        #endregion

        #region - Private -
        private void EnsureChechedState()
        {
            // Before the template supplies both icons, this returns without doing anything.
            // OnApplyTemplate calls it again once the icons exist.
            if (mIconOpen is null || mIconClose is null) return;
            // Only true shows the close icon. Both false and null (indeterminate) fall through to
            // the open icon.
            if (IsChecked.HasValue)
            {
                if (IsChecked.Value) //Display Close
                {
                    // Hidden rather than Collapsed keeps each icon's layout space, so swapping
                    // icons does not resize the button.
                    mIconOpen.Visibility = Visibility.Hidden;
                    mIconClose.Visibility = Visibility.Visible;
                    return;
                }
            }
            mIconOpen.Visibility = Visibility.Visible;
            mIconClose.Visibility = Visibility.Hidden;
        }
        internal void EnsureVisualState()
        {
            if (mPartBorder is not null)
            {
                mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
            }
            // Both brushes are attached to the button itself with the same theme icon colour, so
            // checked and unchecked icons share a colour.
            ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColor);
            ImageIconElement.SetIsCheckedIconBrush(this, ControlTheme.ThemedResources.IconColor);
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Opacity is updated only when a render pass happens. It is 1 when enabled and 0.5
            // when disabled.
            Opacity = IsEnabled ? 1d : 0.5;
        }
        #endregion

        #region - IDispose -
        /// <summary>
        /// Has no disposed guard, so each step runs again on a repeated call. The icons are
        /// disposed only where DisposeIfPossible supports them.
        /// </summary>
        public void Dispose()
        {
            IsVisibleChanged -= RowItemDetaiButton_IsVisibleChanged;
            mIconOpen?.DisposeIfPossible();
            mIconClose?.DisposeIfPossible();
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            Content = null;
        }
        #endregion
    }
}
