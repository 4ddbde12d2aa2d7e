using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The scroll viewer.
    /// </summary>
    public class ScrollViewer : System.Windows.Controls.ScrollViewer, IDisposable
    {
        /// <summary>
        /// Backing field for holding vertical scroll bar.
        /// </summary>
        private ScrollBar mVerticalScrollBar;

        /// <summary>
        /// Backing field for holding horizontal scroll bar.
        /// </summary>
        private ScrollBar mHorizontalScrollBar;

        static ScrollViewer()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollViewer), new FrameworkPropertyMetadata(typeof(ScrollViewer)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollViewer"/> class.
        /// </summary>
        public ScrollViewer()
            : base()
        {
            // The viewer itself does not take keyboard focus.
            this.Focusable = false;
        }

        /// <summary>
        /// Gets HorizonalScrollbar.
        /// </summary>
        internal ScrollBar HorizonalScrollbar
        {
            get
            {
                return mHorizontalScrollBar;
            }
        }

        /// <summary>
        /// Gets VerticalScrollbar.
        /// </summary>
        internal ScrollBar VerticalScrollbar
        {
            get
            {
                return mVerticalScrollBar;
            }
        }

        #region OnApplyTemplate
        /// <summary>
        /// The on apply template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // An "as" cast leaves these null if the template's scroll bars are not this library's
            // ScrollBar type.
            mVerticalScrollBar = this.Template.FindName("PART_VerticalScrollBar", this) as ScrollBar;
            mHorizontalScrollBar = this.Template.FindName("PART_HorizontalScrollBar", this) as ScrollBar;

            // Themed foreground at run time, and black in the designer.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.Foreground = ControlTheme.ThemedResources.FontColor;
            }
            else
            {
                this.Foreground = Brushes.Black;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // The child scroll bars are disposed before this viewer's own bindings, handlers and
            // template are cleared.
            if (mVerticalScrollBar != null)
            {
                mVerticalScrollBar.Dispose();
            }

            mVerticalScrollBar = null;

            if (mHorizontalScrollBar != null)
            {
                mHorizontalScrollBar.Dispose();
            }

            mHorizontalScrollBar = null;

            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
        #endregion
    }
}
