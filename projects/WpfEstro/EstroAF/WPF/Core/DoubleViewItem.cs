/*
 * A list item control that draws its own frame through a template rectangle. OnApplyTemplate finds
 * the template parts named "icon" and "rect", offers a subclass hook that fills in the icon from
 * the DataContext, and then calls EnsureVisualState. EnsureVisualState is called again whenever
 * selection or keyboard focus changes, and DoubleViewList calls it too. It works out the
 * rectangle's fill and stroke and the item's opacity from the current state each time, so it holds
 * no visual state of its own between calls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class DoubleViewItem : SelectableItemBase
    {
        /// <summary>
        /// Both icon properties share the ImageIconElement identifiers through AddOwner, so a value
        /// set for ImageIconElement.Icon or IconBrush on this element is the same value.
        /// </summary>
        public static readonly DependencyProperty IconBrushProperty = ImageIconElement.IconBrushProperty.AddOwner(typeof(DoubleViewItem));
        public static readonly DependencyProperty IconProperty = ImageIconElement.IconProperty.AddOwner(typeof(DoubleViewItem));
        /// <summary>
        /// These template parts are null until OnApplyTemplate runs, and they stay null if the
        /// template has no element with that name.
        /// </summary>
        protected ImageIcon mIcon;
        protected Rectangle mRect;

        public Brush IconBrush { get => (Brush)GetValue(IconBrushProperty); set => SetValue(IconBrushProperty, value); }

        public ImageIcon Icon
        {
            get { return (ImageIcon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // The parts are looked up before base.OnApplyTemplate, so they are already set if that
            // call leads into EnsureVisualState.
            mIcon = Template.FindName("icon", this) as ImageIcon;
            mRect = Template.FindName("rect", this) as Rectangle;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                var item = DataContext;
                if (item != null && mIcon != null)
                {
                    EnsureIcon(item);
                }
            }

            EnsureVisualState();
        }

        /// <summary>
        /// Subclasses override this to fill mIcon from the bound item. It is only called outside
        /// design mode, when both the DataContext and the icon part are non-null.
        /// </summary>
        protected virtual void EnsureIcon(object item)
        {
        }

        /// <summary>
        /// The stroke is chosen in steps that override each other. The selection border is used
        /// only when ShowSelectionOnItem is true. Keyboard focus then replaces any stroke with the
        /// focused border. Example: a selected, focused item gets ControlBorderFocused. If the
        /// rectangle part is missing, nothing changes, not even the opacity.
        /// </summary>
        internal void EnsureVisualState()
        {
            if (mRect == null)
            {
                return;
            }

            if (WpfUtility.IsDesignMode(this))
            {
                mRect.Fill = Brushes.WhiteSmoke;
            }
            else
            {
                mRect.Fill = ControlTheme.ThemedResources.ItemBackground;
            }

            if (IsSelected && DoubleViewListElement.GetShowSelectionOnItem(this))
            {
                if (WpfUtility.IsDesignMode(this))
                {
                    mRect.Stroke = Brushes.DarkGray;
                }
                else
                {
                    mRect.Stroke = ControlTheme.ThemedResources.ItemBorderSelected;
                }
            }
            else
            {
                if (WpfUtility.IsDesignMode(this))
                {
                    mRect.Stroke = Brushes.DarkGray;
                }
                else
                {
                    mRect.Stroke = ControlTheme.ThemedResources.ItemBorder;
                }
            }

            if (IsKeyboardFocused || IsKeyboardFocusWithin)
            {
                mRect.Stroke = ControlTheme.ThemedResources.ControlBorderFocused;
            }

            // A disabled item is drawn at half opacity. This is why the command subclass calls
            // this method when its enabled state flips.
            Opacity = IsEnabled ? 1 : 0.5;
        }

        /// <summary>
        /// Selection only changes the look when ShowSelectionOnItem is true, so the redraw is
        /// skipped otherwise.
        /// </summary>
        protected override void OnSelected()
        {
            base.OnSelected();
            if (DoubleViewListElement.GetShowSelectionOnItem(this))
            {
                EnsureVisualState();
            }
        }

        protected override void OnUnselected()
        {
            base.OnUnselected();
            if (DoubleViewListElement.GetShowSelectionOnItem(this))
            {
                EnsureVisualState();
            }
        }

        /// <summary>
        /// Both focus handlers redraw the item, because the focused border depends on
        /// IsKeyboardFocused and IsKeyboardFocusWithin.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            EnsureVisualState();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            EnsureVisualState();
        }
    }
}
