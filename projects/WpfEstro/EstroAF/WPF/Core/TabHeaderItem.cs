/*
 * Header container for the TabHeaders list that shows selection, hover and keyboard focus by
 * toggling the visibility of four optional template shapes. Selection, mouse and focus overrides
 * switch the shapes on or off, and most of these paths also call EnsureVisualState to repaint them
 * with theme colors. A SelectedBrush given in markup is captured at initialization and takes
 * precedence over any later value. When neither a markup value nor a current value exists, the
 * theme's selected icon color is written into SelectedBrush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class TabHeaderItem : SelectableItemBase
    {
        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register("SelectedBrush", typeof(Brush), typeof(TabHeaderItem),
        new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSelectedBrushChanged)));

        private Shape mPartSelected = null;
        private Shape mPartIsOver = null;
        private Shape mPartIsOverSelected = null;
        private Shape mPartIsFocused = null;
        /// <summary>
        /// Markup value of SelectedBrush captured in OnInitialized. When it is non-null, it is used
        /// for the selected fills even if SelectedBrush changes later: if markup sets red and code
        /// later sets blue, the fills stay red.
        /// </summary>
        private Brush mXamlSelectedBrush = null;

        public TabHeaderItem()
        {
            this.DefaultStyleKey = typeof(TabHeaderItem);
        }

        public Brush SelectedBrush
        {
            get
            {
                return (Brush)GetValue(SelectedBrushProperty);
            }
            set
            {
                SetValue(SelectedBrushProperty, value);
            }
        }

        private static void OnSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TabHeaderItem uiThis = (TabHeaderItem)d;

            uiThis.EnsureVisualState();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            mXamlSelectedBrush = this.SelectedBrush;
        }

        public override void OnApplyTemplate()
        {
            // FindName returns null for absent parts and every use below checks for null, so a
            // template may omit any of the four shapes.
            mPartSelected = this.Template.FindName("PART_Selected", this) as Shape;
            mPartIsOver = this.Template.FindName("PART_IsOver", this) as Shape;
            mPartIsOverSelected = this.Template.FindName("PART_IsOverSelected", this) as Shape;
            mPartIsFocused = this.Template.FindName("PART_IsFocused", this) as Shape;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                this.EnsureVisualState();

                // Shows the selected shape for a header that is already selected when its template
                // is applied; only Visible is set here, never Collapsed.
                if(mPartSelected != null)
                {
                    if(this.IsSelected == true)
                    {
                        mPartSelected.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        protected override void OnSelected()
        {
            base.OnSelected();

            this.EnsureVisualState();
            if(mPartSelected != null)
            {
                mPartSelected.Visibility = Visibility.Visible;
            }

            // When the focus move succeeds, OnGotKeyboardFocus then shows the focus shape.
            this.Focus();
        }

        protected override void OnUnselected()
        {
            base.OnUnselected();

            this.EnsureVisualState();
            if(mPartSelected != null)
            {
                mPartSelected.Visibility = Visibility.Collapsed;
            }
            // The hover-selected shape is hidden too, so a header unselected while under the mouse
            // keeps only the plain hover shape.
            if(mPartIsOverSelected != null)
            {
                mPartIsOverSelected.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            if(mPartIsFocused != null)
            {
                mPartIsFocused.Visibility = Visibility.Visible;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            if(mPartIsFocused != null)
            {
                mPartIsFocused.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // The hover-selected shape appears only over a selected header, while the plain hover
            // shape appears on any header.
            if(this.IsSelected == true)
            {
                if(mPartIsOverSelected != null)
                {
                    mPartIsOverSelected.Visibility = Visibility.Visible;
                }
            }
            if(mPartIsOver != null)
            {
                mPartIsOver.Visibility = Visibility.Visible;
            }

            EnsureVisualState();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if(mPartIsOverSelected != null)
            {
                mPartIsOverSelected.Visibility = Visibility.Collapsed;
            }
            if(mPartIsOver != null)
            {
                mPartIsOver.Visibility = Visibility.Collapsed;
            }

            this.EnsureVisualState();
        }

        private void EnsureVisualState()
        {
            if(WpfUtility.IsDesignMode(this))
            {
                if (mPartSelected != null)
                {
                    mPartSelected.Fill = Brushes.Orange;
                }
            }
            else
            {
                // Writing SelectedBrush here raises OnSelectedBrushChanged, which calls this
                // method again. On that pass SelectedBrush is non-null, so the recursion stops
                // after one level.
                if (this.SelectedBrush == null && mXamlSelectedBrush == null)
                {
                    this.SelectedBrush = ControlTheme.ThemedResources.SelectedIconColor;
                }

                if (mPartSelected != null)
                {
                    mPartSelected.Fill = mXamlSelectedBrush == null ? SelectedBrush : mXamlSelectedBrush;
                }

                if (mPartIsOver != null)
                {
                    mPartIsOver.Fill = ControlTheme.ThemedResources.IconColorWhite;
                }

                if (mPartIsOverSelected != null)
                {
                    mPartIsOverSelected.Fill = mXamlSelectedBrush == null ? SelectedBrush : mXamlSelectedBrush;
                }

                if (mPartIsFocused != null)
                {
                    mPartIsFocused.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
                }

                // Disabled headers are dimmed to 0.4, a little more than the tab control's 0.5.
                this.Opacity = this.IsEnabled ? 1 : 0.4d;
                TextElement.SetForeground(this, ControlTheme.ThemedResources.FontColor);
            }
        }
    }
}
