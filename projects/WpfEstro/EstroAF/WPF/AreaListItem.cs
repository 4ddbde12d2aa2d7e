/*
 * Container for one area that shows selection, hover and keyboard focus by toggling the visibility
 * of named template shapes, and colours those shapes from the theme. Selection colour comes from
 * SelectedBrush, but a brush set in XAML and captured at initialisation takes precedence. If
 * neither exists, the theme's selected icon colour is written into SelectedBrush.
 * EnsureVisualState repaints every part and is called on template application, selection, hover
 * and each SelectedBrush change, while the individual overrides handle visibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Windows.Media;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public class AreaListItem : ItemListItemBase<AreaInfo>
    {
        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register("SelectedBrush", typeof(Brush), typeof(AreaListItem), new FrameworkPropertyMetadata(default, OnSelectedBrushChanged));

        Shape mPartSelected;
        Shape mPartIsOver;
        Shape mPartIsOverSelected;
        Shape mPartIsFocused;
        /// <summary>
        /// SelectedBrush as it stood after XAML initialisation. When non-null it overrides any
        /// later SelectedBrush, including the one AreaList assigns from the theme.
        /// </summary>
        Brush mXamlSelectedBrush;

        public AreaListItem()
        {
            DefaultStyleKey = typeof(AreaListItem);
        }

        public Brush SelectedBrush
        {
            get => (Brush)GetValue(SelectedBrushProperty);
            set => SetValue(SelectedBrushProperty, value);
        }

        private static void OnSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AreaListItem)d).EnsureVisualState();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            mXamlSelectedBrush = SelectedBrush;

        }
        public override void OnApplyTemplate()
        {
            // PART_Selected and PART_IsOver are cast to Rectangle, so any other shape under those
            // names is ignored; the other two parts accept any Shape.
            mPartSelected = Template.FindName("PART_Selected", this) as Rectangle;
            mPartIsOver = Template.FindName("PART_IsOver", this) as Rectangle;
            mPartIsOverSelected = Template.FindName("PART_IsOverSelected", this) as Shape;
            mPartIsFocused = Template.FindName("PART_IsFocused", this) as Shape;
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                EnsureVisualState();
                // Selection may have been set before the template existed, when OnSelected found
                // no part to show, so visibility is caught up here.
                if(mPartSelected is not null && IsSelected)
                {
                    mPartSelected.Visibility = Visibility.Visible;
                }
            }
           
        }

        protected override void OnSelected()
        {
            base.OnSelected();
            EnsureVisualState();

            if (mPartSelected is not null)
                mPartSelected.Visibility = Visibility.Visible;
        }

        protected override void OnUnselected()
        {
            base.OnUnselected();
            EnsureVisualState();

            if (mPartSelected is not null)
                mPartSelected.Visibility = Visibility.Hidden;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (mPartIsFocused is not null)
            {
                mPartIsFocused.Visibility = Visibility.Visible;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            // Losing focus hides the focus outline and shows the selection part again if the item
            // is still selected.
            if (mPartSelected is not null && IsSelected)
            {
                mPartSelected.Visibility = Visibility.Visible;
            }

            if (mPartIsFocused is not null)
            {
                mPartIsFocused.Visibility = Visibility.Hidden;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // The selected-hover part shows only when the item is already selected at mouse entry;
            // the plain hover part shows in every case.
            if (IsSelected && mPartIsOverSelected is not null)
            {
                mPartIsOverSelected.Visibility = Visibility.Visible;
            }
            
            if (mPartIsOver is not null)
            {
                mPartIsOver.Visibility = Visibility.Visible;
            }
            EnsureVisualState();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if (mPartIsOverSelected is not null)
            {
                mPartIsOverSelected.Visibility = Visibility.Hidden;
            }

            if (mPartIsOver is not null)
            {
                mPartIsOver.Visibility = Visibility.Hidden;
            }
            EnsureVisualState();
        }

        /// <summary>
        /// Repaints parts without touching their visibility. Setting SelectedBrush below fires
        /// OnSelectedBrushChanged, which calls this method once more. That second pass finds
        /// SelectedBrush non-null and does not set it again.
        /// </summary>
        void EnsureVisualState()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                mPartSelected.Fill = Brushes.Orange;
            }
            else
            {
                if (SelectedBrush is null && mXamlSelectedBrush is null)
                {
                    SelectedBrush = NavigatorTheme.ThemedResources.SelectedIconColor;
                }
                if (mPartSelected is not null)
                    mPartSelected.Fill = mXamlSelectedBrush is null ? SelectedBrush : mXamlSelectedBrush;
                if (mPartIsOver is not null)
                {
                    mPartIsOver.Fill = ControlTheme.ThemedResources.IconColorWhite;
                    mPartIsOver.Opacity = NavigatorTheme.ThemedResources.AreaListItemIsOverOpacity;
                }
                if (mPartIsOverSelected is not null)
                    mPartIsOverSelected.Fill = mXamlSelectedBrush is null ? SelectedBrush : mXamlSelectedBrush;
                if (mPartIsFocused is not null)
                    mPartIsFocused.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;

                // Disabled items, such as areas that AreaList marks as hidden or disabled, fade to
                // 40% opacity.
                Opacity = IsEnabled ? 1 : 0.4;
            }
        }
    }
}
