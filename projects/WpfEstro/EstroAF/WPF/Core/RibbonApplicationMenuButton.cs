/*
 * Toggle button that shows the application menu entry on the ribbon and restyles itself from theme
 * brushes. It copies Content into its template's content presenter and recomputes its look on
 * template apply, on keyboard focus changes, and on mouse enter or leave when the ribbon's
 * application menu has items. While it has keyboard focus it switches to the panel brushes.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class RibbonApplicationMenuButton : RibbonToggleButton
    {
        private Brush mXamlBackground;
        private Brush mXamlForeground;
         private Border mPartBorder;
        private ContentPresenter mPartContentPresenter;

        public RibbonApplicationMenuButton()
            : base()
        {
            // Clearing both brushes lets OnInitialized capture only values set in XAML; a null
            // capture means theme brushes are used.
            this.DefaultStyleKey = typeof(RibbonApplicationMenuButton);
            Background = null;
            Foreground = null;
        }

        /// <summary>
        /// Assigned by RibbonApplicationMenu.OnApplyTemplate; null when the menu's owner is not
        /// this library's Ribbon.
        /// </summary>
        internal Ribbon Ribbon { get; set; }
        private CancellationToken CancellationToken
        {
            get
            {
                if (Ribbon != null)
                    return Ribbon.CancellationToken;
                else
                    return CancellationToken.None;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            base.OnInitialized(e);
            InitResources();

        }

        private void InitResources()
        {
           
        }

        public override void OnApplyTemplate()
        {
            mPartBorder = this.Template.FindName("PART_Border", this) as Border;
            mPartContentPresenter = this.Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
            base.OnApplyTemplate();
            EnsureContent();
            EnsureVisualState();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            EnsureContent();
        }

        /// <summary>
        /// Pushes Content into the template's presenter; runs after template apply and on every
        /// content change, so the presenter shows the current value.
        /// </summary>
        private void EnsureContent()
        {
            if ( mPartContentPresenter != null)
            {
                mPartContentPresenter.Content = Content;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Hover restyling runs only when the ribbon's ApplicationMenu has at least one item;
            // with zero items, mouse enter and leave change nothing.
            if (Ribbon != null && Ribbon.ApplicationMenu != null && Ribbon.ApplicationMenu.Items.Count > 0)
                EnsureVisualState();
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (Ribbon != null && Ribbon.ApplicationMenu != null && Ribbon.ApplicationMenu.Items.Count > 0)
                EnsureVisualState();
        }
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

        /// <summary>
        /// Text uses the XAML Foreground or RibbonForeground, replaced by PanelForeground while the
        /// button has keyboard focus; the border is PanelBackground when focused and transparent
        /// otherwise. E.g. with no XAML Foreground, unfocused text is RibbonForeground on a
        /// transparent border; after tabbing onto the button, both switch to panel brushes.
        /// </summary>
        private void EnsureVisualState()
        {
            Opacity = IsEnabled ? 1 : 0.5;
            if (mPartContentPresenter != null)
            {
                TextElement.SetForeground(mPartContentPresenter, (mXamlForeground == null ? ThemedResources.RibbonForeground : mXamlForeground));
                if (this.IsKeyboardFocused)
                    TextElement.SetForeground(mPartContentPresenter, ThemedResources.PanelForeground);
            }
            if (mPartBorder != null)
            {                
                mPartBorder.Background = IsKeyboardFocused ? ThemedResources.PanelBackground : Brushes.Transparent;
            }
        }
    }
}
