/*
 * A search box for the navigator header that colours itself from NavigatorTheme and recolours
 * whenever the theme changes. OnEnsureForeground sets the text, watermark, search icon and tip
 * colours. OnEnsureVisualState sets the border, the font size and the tip popup. At runtime both
 * take their colours from the themed resources; in the designer they fall back to fixed brushes. A
 * theme change calls both again on the control's Dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    public class NavigatorAutoComplete : ESAutoComplete, IWeakEventListener
    {

        public NavigatorAutoComplete() : base()
        {
            this.DefaultStyleKey = typeof(NavigatorAutoComplete);
            this.Background = Brushes.Transparent;
        }

        /// <summary>
        /// The control subscribes to theme changes once, when it is initialized, and not in the
        /// designer.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if(!WpfUtility.IsDesignMode(this))
            {
                ThemeChangedEventManager.AddListener(NavigatorTheme.Instance, this);
            }
        }

        /// <summary>
        /// The search icon from the template; it stays null until OnApplyTemplate runs, so every
        /// use of it checks for null first.
        /// </summary>
        private FontIcon mPartSearch;
        public override void OnApplyTemplate()
        {
            mPartSearch = Template.FindName("PART_Search", this) as FontIcon;


            base.OnApplyTemplate();
        }

        protected override void OnEnsureForeground()
        {
            base.OnEnsureForeground();

            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartContentHost != null)
                {
                    // A non-null mXamlForeground (a foreground set in XAML) takes precedence over
                    // the theme's header font colour.
                    Foreground = mXamlForeground ?? NavigatorTheme.ThemedResources.HeaderFontColor;
                }

                if (mWatermarkTextElement != null)
                {
                    mWatermarkTextElement.Foreground = NavigatorTheme.ThemedResources.HeaderFontColor;
                }

                if (mPartSearch != null)
                {
                    mPartSearch.IconBrush = NavigatorTheme.ThemedResources.HeaderIconColor;
                }

                if (mPartAutoCompleteTips != null)
                {
                    mPartAutoCompleteTips.Foreground = NavigatorTheme.ThemedResources.HeaderFontColor;
                }

                // Selected text uses the same colour as a selected context-menu entry.
                SelectionBrush = NavigatorTheme.ThemedResources.ContextMenuBackgroundSelected;
            }
            else
            {
                // Designer fallbacks: black text, light-gray watermark, navy icon and a dark-gray
                // border.
                if (mPartContentHost != null)
                {
                    Foreground = mXamlForeground ?? Brushes.Black;
                }

                if (mWatermarkTextElement != null)
                {
                    mWatermarkTextElement.Foreground = Brushes.LightGray;
                }

                if (mPartSearch != null)
                {
                    mPartSearch.IconBrush = Brushes.Navy;
                }

                if (mPartBorder != null)
                {
                    mPartBorder.Background = Brushes.Transparent;
                    mPartBorder.BorderBrush = Brushes.DarkGray;
                }
            }
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // A theme change applies the navigator colours again.
            if (managerType == typeof(ThemeChangedEventManager))
            {
                // Both refreshes set brushes on UI elements, so they run through the control's
                // Dispatcher, passing CancellationToken.
                this.Dispatcher.SafeInvoke(() =>
                {
                    OnEnsureForeground();
                    OnEnsureVisualState();
                }, CancellationToken);
            }
            // The method returns true for every manager type, so every weak event it receives
            // counts as handled.
            return true;
        }

        /// <summary>
        /// Runs the base logic first, then lays the theme colours over what the base has set.
        /// </summary>
        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartBorder != null)
                {
                    mPartBorder.Background = Brushes.Transparent;
                    // While the box or anything inside it has focus, the border takes the
                    // highlight colour; otherwise it takes the icon colour.
                    if (IsFocused || IsKeyboardFocused || IsKeyboardFocusWithin)
                    {
                        mPartBorder.BorderBrush = NavigatorTheme.ThemedResources.HeaderMenuItemOverBackground;
                    }
                    else
                    {
                        mPartBorder.BorderBrush = NavigatorTheme.ThemedResources.HeaderIconColor;
                    }
                }

                if (mPartContentHost != null)
                {
                    // Passes the control's FontSize down to the text host as an inherited text
                    // property.
                    TextElement.SetFontSize(mPartContentHost, FontSize);
                }

                if (mPartAutoCompleteTips != null)
                {
                    mPartAutoCompleteTips.Background = NavigatorTheme.ThemedResources.ContextMenuBackground;
                    mPartAutoCompleteTips.BorderBrush = NavigatorTheme.ThemedResources.ContextMenuBorder;
                    // The tip popup uses the context-menu background and border, with the general
                    // font colour for its text.
                    TextElement.SetForeground(mPartAutoCompleteTips, NavigatorTheme.ThemedResources.FontColor);
                }
            }
            else
            {
                if (mPartBorder != null)
                {
                    mPartBorder.Background = Brushes.Transparent;
                    mPartBorder.BorderBrush = Brushes.DarkGray;
                }
            }
        }

    }
}
