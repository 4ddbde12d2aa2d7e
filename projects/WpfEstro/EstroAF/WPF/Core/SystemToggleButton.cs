/*
 * Adds a checked state to SystemButton. Each click flips IsChecked after the base click work, and
 * every change raises IsCheckedChanged and then repaints. The checked background overrides the
 * border background chosen by the base painting.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
namespace Pellarex.EstroAF.WPF.Core
{
    public class SystemToggleButton : SystemButton
    {
        /// <summary>
        /// Shares ToggleButton's IsChecked property, read here as a bool that defaults to true, so
        /// a new button starts checked.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = ToggleButton.IsCheckedProperty.AddOwner(typeof(SystemToggleButton), new FrameworkPropertyMetadata(true, OnIsCheckedChanged));
        private Brush mCheckedBackground;
        private RoutedEventHandler mIsCheckedChanged;
        public SystemToggleButton()
        {
            DefaultStyleKey = typeof(SystemToggleButton);
        }
        /// <summary>
        /// A plain delegate event, raised directly rather than routed through the element tree.
        /// </summary>
        public event RoutedEventHandler IsCheckedChanged
        {
            add
            {
                mIsCheckedChanged += value;
            }
            remove
            {
                mIsCheckedChanged -= value;
            }
        }
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var o = (SystemToggleButton)d;
            o.OnIsCheckedChanged();
            o.EnsureVisualState();
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            mCheckedBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused", true);
            mCheckedBackground.Opacity = 0.4;
        }
        protected override void OnClick()
        {
            base.OnClick();
            // Flipped after base.OnClick, so Click handlers and the command still see the previous
            // state.
            IsChecked = !IsChecked;
        }
        private void OnIsCheckedChanged()
        {
            mIsCheckedChanged?.Invoke(this, new RoutedEventArgs());
        }
        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();
            if (mPartBorder is not null)
            {
                // Replaces any hover or XAML background from the base painting. Checked shows the
                // themed brush at 40% opacity, and unchecked is transparent.
                mPartBorder.Background = IsChecked ? mCheckedBackground : Brushes.Transparent;
            }
        }
    }
}
