/*
 * Shows a link whose text comes from Description and runs a named action when clicked. When the
 * template is applied outside design mode, the Action string is registered with an
 * ActionBehaviour. The command it returns drives IsEnabled through CanExecuteChanged, and the
 * template hyperlink's Click executes it. Loaded and Unloaded attach and detach the
 * CanExecuteChanged handler, so a reloaded control resubscribes and refreshes its enabled state.
 * Dispose removes the handlers and clears bindings, and the class also lists its editable
 * properties for a designer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xaml;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Core.Designer;
using ControlTheme = Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Represents a hyperlink that executes an action.
    /// </summary>
    public class ESHyperlink : Control, IDisposable, IControlDesign
    {
        #region Fields

        #region Dependency properties

        /// <summary>
        /// Defaults to an empty string; each change rebuilds the link text, which does nothing
        /// until the template part has been found.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
            "Description",
            typeof(String),
            typeof(ESHyperlink),
            new FrameworkPropertyMetadata(String.Empty, OnDescriptionPropertyChanged));

        #endregion

        /// <summary>
        /// Set in OnApplyTemplate; null when the template has no Hyperlink named PART_Hyperlink,
        /// and then link text, click and foreground updates are skipped.
        /// </summary>
        private Hyperlink mPartHyperlink;
        /// <summary>
        /// Foreground captured during initialization and used as the unfocused link color; when
        /// null the themed font color is used instead.
        /// </summary>
        protected System.Windows.Media.Brush mXamlForeground;
        private ActionBehaviour mBehaviour = new ActionBehaviour();
        private Cursor mDefaultCursor;
        /// <summary>
        /// Command returned by RegisterAction for Action; null means clicks do nothing and the
        /// enabled state is never tracked.
        /// </summary>
        private ICommand mCommand;
        /// <summary>
        /// Obtained from the behaviour after InitCommandReceiver; its token stops CanExecute
        /// re-evaluation once cancelled.
        /// </summary>
        private ContainerSettings mContainerSettings;

        #endregion Fields

        #region Constructors

        public ESHyperlink()
        {
            DefaultStyleKey = typeof(ESHyperlink);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Falls back to CancellationToken.None while no container settings exist, as in design
        /// mode or before the template is applied.
        /// </summary>
        private CancellationToken CancellationToken
        {
            get { return (null == mContainerSettings ? CancellationToken.None : mContainerSettings.CancellationToken); }
        }

        /// <summary>
        /// Plain CLR property read at template application, so it must be set before
        /// OnApplyTemplate runs for the action to be registered.
        /// </summary>
        public String Action { get; set; }

        public String Description
        {
            get { return (String)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        #endregion Properties

        #region Methods

        private static void OnDescriptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESHyperlink thisControl = (ESHyperlink)d;
            thisControl.EnsureLinkText();
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Read before base.OnInitialized and InitFontProperties run, so the value captured is
            // the one set before initialization.
            mXamlForeground = Foreground;
            base.OnInitialized(e);
            WpfUtility.InitFontProperties(this);
        }

        public override void OnApplyTemplate()
        {
            mPartHyperlink = Template.FindName("PART_Hyperlink", this) as Hyperlink;
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                mContainerSettings = mBehaviour.GetContainerSettings();

                // Registration and handler wiring are skipped in design mode, where the link only
                // displays its text.
                mCommand = mBehaviour.RegisterAction(Action);
                if (null != mCommand)
                {
                    mCommand.CanExecuteChanged += command_CanExecuteChanged;
                    Unloaded += ESHyperlink_Unloaded;
                    // Loading again reattaches both handlers.
                    Loaded -= ESHyperlink_Loaded;
                    Loaded += ESHyperlink_Loaded;
                }

                if (null != mPartHyperlink)
                {
                    mPartHyperlink.Click += PartHyperlink_Click;
                }
            }

            // Runs in design mode too, so the designer still shows Description.
            EnsureLinkText();
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription, whether or not Unloaded already
        /// removed it; the direct call then refreshes IsEnabled, which may have changed while the
        /// control was unloaded.
        /// </summary>
        private void ESHyperlink_Loaded(object sender, RoutedEventArgs e)
        {
            if (null != mCommand)
            {
                mCommand.CanExecuteChanged -= command_CanExecuteChanged;
                mCommand.CanExecuteChanged += command_CanExecuteChanged;
                Unloaded -= ESHyperlink_Unloaded;
                Unloaded += ESHyperlink_Unloaded;
                command_CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Removes itself so that the next Loaded can add it back once; the Loaded handler stays
        /// attached so reloading works.
        /// </summary>
        private void ESHyperlink_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= ESHyperlink_Unloaded;
            if (null != mCommand)
            {
                mCommand.CanExecuteChanged -= command_CanExecuteChanged;
            }
        }

        /// <summary>
        /// Skipped once the container's token is cancelled or Action is empty; otherwise IsEnabled
        /// mirrors CanExecuteAction for the action name.
        /// </summary>
        private void command_CanExecuteChanged(object sender, EventArgs e)
        {
            if (false == CancellationToken.IsCancellationRequested &&
                false == String.IsNullOrEmpty(Action))
            {
                IsEnabled = mBehaviour.CanExecuteAction(Action);
            }
        }

        private void EnsureVisualState()
        {
            // Nothing is applied before initialization; a disabled link is drawn at half opacity.
            if (false == IsInitialized)
            {
                return;
            }

            // cursor
            Cursor = mDefaultCursor;

            // opacity
            Opacity = (IsEnabled ? 1d : 0.5d);

            // foreground
            EnsureForeground();
        }

        private void EnsureForeground()
        {
            if (null != mPartHyperlink)
            {
                // Focus on the control itself or on any keyboard-focused descendant selects the
                // focused theme color.
                if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                {
                    mPartHyperlink.Foreground = ControlTheme.ThemedResources.FontColorFocused;
                }
                else
                {
                    mPartHyperlink.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                }
            }
        }

        private void PartHyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (null != mCommand)
            {
                // Executed with a null parameter.
                mCommand.Execute(null);
            }
        }

        private void EnsureLinkText()
        {
            if (null != mPartHyperlink)
            {
                // Clearing first makes each Description change replace the text instead of
                // appending to it.
                mPartHyperlink.Inlines.Clear();
                mPartHyperlink.Inlines.Add(Description);
            }
        }

        #region IDisposable

        #region Fields

        private Boolean disposedValue;

        #endregion Fields

        #region Methods

        /// <summary>
        /// disposedValue makes repeated calls no-ops; with disposing false only the flag is set.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (false == disposedValue)
            {
                if (disposing)
                {
                    if (null != mCommand)
                    {
                        mCommand.CanExecuteChanged -= command_CanExecuteChanged;
                    }
                    Loaded -= ESHyperlink_Loaded;
                    if (null != mPartHyperlink)
                    {
                        mPartHyperlink.Click -= PartHyperlink_Click;
                    }
                    BindingOperations.ClearAllBindings(this);
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                }
                disposedValue = true;
            }
        }

        #endregion Methods

        /// <summary>
        /// Explicit implementation, so callers must cast to IDisposable to dispose the control.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion

        #region IControlDesign

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IsExtensionDesignEnum IsExtension { get; set; }

        List<String> IControlDesign.GetDesignProperties()
        {
            return new List<String>(new String[] { nameof(Action), nameof(Height), nameof(Width), nameof(Description), nameof(IsExtension), nameof(Margin), nameof(HorizontalAlignment), nameof(VerticalAlignment) });
        }

        #endregion

        #endregion Methods
    }
}
