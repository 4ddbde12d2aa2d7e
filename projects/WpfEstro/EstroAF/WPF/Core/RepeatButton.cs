using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The repeat button.
    /// </summary>
    public class RepeatButton : System.Windows.Controls.Primitives.RepeatButton, IDisposable
    {
        /// <summary>
        /// Backing field for showing background in normal mode.
        /// </summary>
        private Brush mBackgroundNormal;

        /// <summary>
        /// Backing field for showing border in normal mode.
        /// </summary>
        private Brush mBorderNormal;

        /// <summary>
        /// Backing field for showing foreground in normal mode.
        /// </summary>
        private Brush mForegroundNormal;

        /// <summary>
        /// backing field for Content presenter.
        /// </summary>
        private ContentPresenter mContentPresenter;

        /// <summary>
        /// Initializes static members of the <see cref="RepeatButton"/> class.
        /// </summary>
        static RepeatButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RepeatButton), new FrameworkPropertyMetadata(typeof(RepeatButton)));
        }

        #region OnInitialized

        /// <summary>
        /// The on initialized.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Brushes are captured once here. Later template applications and press changes reuse
            // these cached values.
            this.InitResources();
        }
        #endregion

        #region OnApplyTemplate

        /// <summary>
        /// The apply template.
        /// </summary>

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.EnsureVisualState();
        }
        #endregion

        #region OnIsPressedChanged
        /// <summary>
        /// The on is pressed changed.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            EnsureVisualState();
        }
        #endregion

        #region InitResources

        /// <summary>
        /// The init resources.
        /// </summary>
        private void InitResources()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                // Fixed colours are used in the designer in place of themed resources.
                mBackgroundNormal = new SolidColorBrush(Color.FromRgb(238, 244, 250));
                mBorderNormal = Brushes.Gray;
                mForegroundNormal = Brushes.Black;
            }
            else
            {
                mBackgroundNormal = ControlTheme.ThemedResources.ApplicationBackground;
                mBorderNormal = ControlTheme.ThemedResources.ControlBorder;
                mForegroundNormal = ControlTheme.ThemedResources.FontColor;
			}
        }
        #endregion

        #region EnsureVisualState
        /// <summary>
        /// The ensure visual state.
        /// </summary>
        private void EnsureVisualState()
        {
            // Template application or press changes can arrive before initialization. At that
            // point the brushes are still null, so nothing is applied.
            if(!this.IsInitialized)
            {
                return;
            }

            this.Background = mBackgroundNormal;
            this.BorderBrush = mBorderNormal;
            this.Foreground = mForegroundNormal;
            if (mContentPresenter != null)
            {
                mContentPresenter.Opacity = 1;
            }

            // Resulting opacity: enabled and pressed gives 1, disabled and pressed gives 0.5, and
            // not pressed gives 0.8 whether or not the button is enabled.
            if (this.IsEnabled)
            {
                this.Opacity = 1;
            }
            else
            {
                this.Opacity = 0.5;
            }

            if (!this.IsPressed)
            {
                this.Opacity = 0.8;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // Bindings and handlers are cleared before the template is dropped.
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
        #endregion
    }
}
