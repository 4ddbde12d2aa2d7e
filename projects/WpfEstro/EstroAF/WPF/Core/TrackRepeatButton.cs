using System;
using System.Windows;
using System.Windows.Data;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The track repeat button.
    /// </summary>
    public class TrackRepeatButton : System.Windows.Controls.Primitives.RepeatButton, IDisposable
    {
        /// <summary>
        /// Initializes static members of the <see cref="TrackRepeatButton"/> class.
        /// </summary>
        static TrackRepeatButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TrackRepeatButton), new FrameworkPropertyMetadata(typeof(TrackRepeatButton)));
        }

        #region OnApplyTemplate

        /// <summary>
        /// The on apply template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.EnsureVisualState();
        }
        #endregion

        #region EnsureVisualState
        /// <summary>
        /// The ensure visual state.
        /// </summary>
        private void EnsureVisualState()
        {
            // Template application can happen before initialization, and in that case no brushes
            // are set yet.
            if (!this.IsInitialized)
            {
                return;
            }

            // Brushes are read from the theme on each template application rather than cached, and
            // they override style values.
            this.Background = ControlTheme.ThemedResources.ApplicationBackground;
            this.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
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
