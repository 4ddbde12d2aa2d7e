/*
 * A context-menu entry that draws its own hover highlight and reports clicks to its menu. The
 * hover rectangle is shown on mouse enter and hidden on mouse leave. The text and icon colours are
 * then recomputed from the owning menu's brushes, so on hover they take the menu background colour
 * over the IsOverBackground fill.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF
{
    public class NavigatorContextMenuItem : MenuItem
    {
        /// <summary>
        /// The fill of the hover rectangle; the menu sets it from the theme.
        /// </summary>
        public static readonly DependencyProperty IsOverBackgroundProperty = DependencyProperty.Register(nameof(IsOverBackground), typeof(Brush), typeof(NavigatorContextMenuItem), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty IconBrushProperty = DependencyProperty.Register(nameof(IconBrush), typeof(Brush), typeof(NavigatorContextMenuItem), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// The icon shown by the template's FontIcon. The menu chooses it by entry value, and it
        /// defaults to None.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(IconImages), typeof(NavigatorContextMenuItem), new FrameworkPropertyMetadata(IconImages.None));

        public NavigatorContextMenuItem()
        {
            DefaultStyleKey = typeof(NavigatorContextMenuItem);
        }

        public Brush IsOverBackground
        {
            get => (Brush)GetValue(IsOverBackgroundProperty);
            set => SetValue(IsOverBackgroundProperty, value);
        }

        public Brush IconBrush
        {
            get => (Brush)GetValue(IconBrushProperty);
            set => SetValue(IconBrushProperty, value);
        }

        public IconImages Icon
        {
            get => (IconImages)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Set and cleared by NavigatorContextMenu; null means clicks are not forwarded.
        /// </summary>
        internal Action<object?>? ItemClicked { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            // The DataContext, which is the menu entry, is passed on so the menu can tell actions
            // from bookmarks.
            ItemClicked?.Invoke(DataContext);
        }

        private Rectangle? mRect;
        private FontIcon? mIcon;
        private ContentPresenter? mPartContent;

        /// <summary>
        /// The template parts are looked up first; each of them may be missing, so every use checks
        /// for null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mRect = Template.FindName("rect", this) as Rectangle;
            mIcon = Template.FindName("icon", this) as FontIcon;
            mPartContent = Template.FindName("PART_Content", this) as ContentPresenter;

            base.OnApplyTemplate();
            // At runtime the colours are first applied on mouse enter or leave; only the designer
            // gets them here.
            if(WpfUtility.IsDesignMode(this))
            {
                EnsureVisualState();
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Disabled entries keep their look when the pointer moves over them.
            if(IsEnabled)
            {
                if(mRect != null)
                {
                    mRect.Visibility = Visibility.Visible;
                }
                EnsureVisualState();
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if(IsEnabled)
            {
                if (mRect != null)
                {
                    mRect.Visibility = Visibility.Hidden;
                }
                EnsureVisualState();
            }
        }

        /// <summary>
        /// In the designer the colours are fixed. At runtime they are derived from the menu that
        /// owns this entry.
        /// </summary>
        private void EnsureVisualState()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                if(mRect != null)
                {
                    mRect.Fill = Brushes.Transparent;
                }
                if (mIcon != null)
                {
                    mIcon.IconBrush = Brushes.Black;
                }
            }
            else
            {
                // The owning ItemsControl is found from the panel that is this entry's visual
                // parent, which is the menu.
                ItemsControl? owner = ItemsControl.GetItemsOwner(VisualTreeHelper.GetParent(this));

                if (IsMouseOver && IsEnabled)
                {
                    // On hover the text takes the menu background colour, standing out against the
                    // highlight fill; otherwise it uses the menu foreground.
                    TextElement.SetForeground(mPartContent, owner.Background);
                }
                else
                {
                    TextElement.SetForeground(mPartContent, owner.Foreground);
                }
                if (mRect != null)
                {
                    mRect.Fill = IsOverBackground;
                }
                if (mIcon != null)
                {
                    // The icon is inverted the same way on hover; otherwise it uses IconBrush from
                    // the theme.
                    if (IsMouseOver && IsEnabled)
                    {
                        mIcon.IconBrush = owner.Background;
                    }
                    else
                    {
                        mIcon.IconBrush = IconBrush;
                    }
                }
            }
        }

    }
}
