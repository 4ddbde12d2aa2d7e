using System;
using System.Windows;
using System.Windows.Data;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The thumb.
    /// </summary>
    public class Thumb : System.Windows.Controls.Primitives.Thumb, IDisposable
    {
        /// <summary>
        /// Initializes static members of the <see cref="Thumb"/> class.
        /// </summary>
        static Thumb()
        {
            // Picks up this library's default style instead of the base Thumb style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Thumb), new FrameworkPropertyMetadata(typeof(Thumb)));
        }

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

        #region EnsureVisualState
        /// <summary>
        /// The ensure visual state.
        /// </summary>
        private void EnsureVisualState()
        {
            // Themed brushes are set on every template application and override any style or local
            // values.
            this.Background = ControlTheme.ThemedResources.ListItemSelectionInactiveBackground;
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
