/*
 * Implements a single-line text box that holds a path in DataValue and fills it from a dialog
 * chosen by DialogType. The dialog is a file-open, a save-file or a folder-browser dialog, opened
 * by the template button or by F4. A chosen path is written with SetCurrentValue. The DataValue
 * change callback then sets DataValueHasChanged and rewrites Text as either the full path or only
 * the file name, depending on ShowFullPath. Typing is largely blocked: Delete clears the value,
 * and keys outside the navigation and common-operation sets beep and are swallowed. After a
 * selection, a control hosted in an ESGrid ends cell editing and moves to the next cell; otherwise
 * it takes focus back. Filter, DialogType and ShowFullPath can come from a
 * SelectFileControlDescriptor, both initially and when it changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xaml;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Microsoft.Win32;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Represents a textbox with dialog to open a file.
    /// </summary>
    public class ESSelectFile : TextboxBase
    {
        #region Fields

        #region Protected

        /// <summary>
        /// Set in OnApplyTemplate; null when the template lacks PART_SelectFileButton, leaving F4
        /// as the only way to open a dialog.
        /// </summary>
        protected InnerToggleButton mPartSelectFileButton;

        #endregion Protected

        #region Private

        private Boolean mShowFullPath;

        #region Dependency properties

        /// <summary>
        /// Binds two-way by default, so paths written with SetCurrentValue flow back to the bound
        /// source; the default is null.
        /// </summary>
        public static readonly DependencyProperty DataValueProperty = DependencyProperty.Register(
            "DataValue",
            typeof(String),
            typeof(ESSelectFile),
            new FrameworkPropertyMetadata((String)null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDataValuePropertyChanged));

        #endregion

        #endregion Private

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Fixes the layout to one unwrapped, unmasked line and hands the base class
        /// DataValueProperty through mPropertyName.
        /// </summary>
        public ESSelectFile()
        {
            DefaultStyleKey = typeof(ESSelectFile);

            TextAlignment = TextAlignment.Left;
            TextWrapping = TextWrapping.NoWrap;
            MinLines = 1;
            MaxLines = 1;
            AcceptsReturn = false;
            AcceptsTab = false;
            UseMask = false;
            mPropertyName = DataValueProperty;
            VerticalAlignment = VerticalAlignment.Top;
        }

        #endregion Constructors

        #region Properties

        public String Filter { get; set; }

        /// <summary>
        /// Text is refreshed only when the value really changes, and the refresh goes through the
        /// dispatcher with the control's cancellation token.
        /// </summary>
        public Boolean ShowFullPath
        {
            get { return mShowFullPath; }
            set
            {
                if (mShowFullPath != value)
                {
                    mShowFullPath = value;
                    this.Dispatcher.SafeInvoke(EnsureDataValue, CancellationToken);
                }
            }
        }

        /// <summary>
        /// True only while a dialog is shown modally, reset to false after it closes.
        /// </summary>
        internal Boolean IsOpen { get; set; }

        public DialogType DialogType { get; set; }

        public String DataValue
        {
            get { return (String)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// DataValueHasChanged is only updated once data binding is initialized, so the initial
        /// bound value does not mark the control as changed. Convert.ToString maps null to an empty
        /// string, so a change from null to "" counts as unchanged. Text is refreshed in every
        /// case.
        /// </summary>
        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESSelectFile selectFile = (ESSelectFile)d;
            if (((IControlBinding)selectFile).IsDataBindingInitialized)
            {
                selectFile.DataValueHasChanged = Convert.ToString(e.NewValue) != Convert.ToString(e.OldValue);
            }
            selectFile.EnsureDataValue();
        }

        public override void OnApplyTemplate()
        {
            mPartSelectFileButton = Template.FindName("PART_SelectFileButton", this) as InnerToggleButton;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this) && null != mPartSelectFileButton)
            {
                mPartSelectFileButton.ParentFocusableElement = this;
                mPartSelectFileButton.Click += mPartSelectFileButton_Click;
            }
        }

        /// <summary>
        /// Order matters: Ctrl+Alt+Return passes through before any other check. F4 needs the
        /// control to be enabled and editable, while Delete only needs it to be editable. Any other
        /// key outside both WpfUtility key sets beeps and is marked handled, so typed characters
        /// never reach the text.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
                (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt &&
                e.Key == Key.Return)
            {
                base.OnPreviewKeyDown(e);
                return;
            }
            else if (false == IsReadOnly &&
                IsEnabled &&
                e.Key == Key.F4 &&
                Keyboard.Modifiers == ModifierKeys.None)
            {
                OpenDialog();
                e.Handled = true;
                return;
            }
            else if (false == IsReadOnly &&
                e.Key == Key.Delete &&
                Keyboard.Modifiers == ModifierKeys.None)
            {
                // SetCurrentValue keeps existing bindings while clearing the value, and
                // EnsureDataValue then empties Text.
                SetCurrentValue(DataValueProperty, null);
                e.Handled = true;
                return;
            }
            else if (false == WpfUtility.ItemsNavigationKeys.Contains(e.Key) &&
                false == WpfUtility.CommonOperationKeys.Contains(e.Key))
            {
                ControlHelper.Beep();
                e.Handled = true;
            }

            // Keys already marked handled still reach the base handler.
            base.OnPreviewKeyDown(e);
        }

        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            // When hosted, the button drops its background and takes the alternative font color as
            // its border.
            if (null != mPartSelectFileButton &&
                Hosted)
            {
                mPartSelectFileButton.Background = Brushes.Transparent;
                mPartSelectFileButton.BorderBrush = ControlTheme.ThemedResources.FontColorAlternative;
            }
        }

        protected override void OnIsBrowsingChanged()
        {
            base.OnIsBrowsingChanged();
            EnsureIsEnabledOnSelectFileButton();
        }

        /// <summary>
        /// The button's enabled state follows only IsReadOnly; the click handler checks IsEnabled
        /// separately.
        /// </summary>
        private void EnsureIsEnabledOnSelectFileButton()
        {
            if (null != mPartSelectFileButton)
            {
                mPartSelectFileButton.IsEnabled = (false == IsReadOnly);
            }
        }

        protected override void OnIsReadOnlyChanged()
        {
            base.OnIsReadOnlyChanged();
            EnsureIsEnabledOnSelectFileButton();
        }

        /// <summary>
        /// Example: a DataValue of C:\docs\report.txt shows as report.txt unless ShowFullPath is
        /// set.
        /// </summary>
        private void EnsureDataValue()
        {
            if (ShowFullPath)
            {
                Text = DataValue;
            }
            else
            {
                Text = Path.GetFileName(DataValue);
            }
        }

        private void mPartSelectFileButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsEnabled &&
                false == IsReadOnly)
            {
                OpenDialog();
            }
        }

        /// <summary>
        /// Any other DialogType value falls back to the file-open dialog.
        /// </summary>
        private void OpenDialog()
        {
            switch (DialogType)
            {
                case DialogType.SelectDirectory:
                    SelectDirectoryDialog();
                    break;
                case DialogType.SelectFolder:
                    SelectFolderDialog();
                    break;
                case DialogType.OpenFile:
                default:
                    OpenFileDialog();
                    break;
            }
        }

        /// <summary>
        /// The initial directory is the parent of the current value, and it is used only if that
        /// directory exists; for C:\docs\report.txt it is C:\docs. DataValue is set only when the
        /// dialog returns true, so cancelling leaves it unchanged.
        /// </summary>
        private void OpenWpfDialogCore<T>() where T : FileDialog, new()
        {
            T fd = new T();
            fd.Filter = Filter;

            if (false == String.IsNullOrEmpty(DataValue))
            {
                String initialDirectory = Path.GetDirectoryName(DataValue);
                if (Directory.Exists(initialDirectory))
                {
                    fd.InitialDirectory = initialDirectory;
                }
            }

            IsOpen = true;
            Nullable<Boolean> result = fd.ShowDialog();
            if (result.HasValue &&
                result.Value)
            {
                SetResultOnDataValue(fd.FileName);
            }
            IsOpen = false;

        }

        private void SelectFolderDialog()
        {
            OpenWpfDialogCore<SaveFileDialog>();
        }

        private void OpenFileDialog()
        {
            OpenWpfDialogCore<OpenFileDialog>();
        }

        /// <summary>
        /// The WinForms dialog is disposed by the using block. It preselects the parent of the
        /// current value without checking that it exists, so a stored folder C:\data\logs starts at
        /// C:\data.
        /// </summary>
        private void SelectDirectoryDialog()
        {
            using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.ShowNewFolderButton = true;
                if (false == String.IsNullOrEmpty(DataValue))
                {
                    String initialDirectory = Path.GetDirectoryName(DataValue);
                    fbd.SelectedPath = initialDirectory;
                }

                IsOpen = true;
                if (System.Windows.Forms.DialogResult.OK == fbd.ShowDialog())
                {
                    SetResultOnDataValue(fbd.SelectedPath);
                }
                IsOpen = false;
            }
        }

        /// <summary>
        /// SetCurrentValue updates the value without replacing any binding on DataValue.
        /// </summary>
        private void SetResultOnDataValue(String value)
        {
            SetCurrentValue(DataValueProperty, value);

            if (Hosted)
            {
                ESGrid esGrid = HostParent as ESGrid;
                if (null != esGrid)
                {
                    esGrid.CurrentCell.IsEditing = false;
                    // Editing ends at once, and moving to the next cell is queued at Background
                    // priority, so it runs after work already queued at higher priorities.
                    this.Dispatcher.SafeBeginInvoke(esGrid.GoToNextCell, System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
                }
            }
            else
            {
                Focus();
            }
        }

        protected override void OnEnsureControlDescriptor()
        {
            base.OnEnsureControlDescriptor();

            // Descriptor values are copied only for a SelectFileControlDescriptor; setting
            // ShowFullPath here can refresh the text.
            if (ControlDescriptor is SelectFileControlDescriptor descriptor)
            {
                Filter = descriptor.Filter;
                DialogType = descriptor.DialogType;
                ShowFullPath = descriptor.ShowFullPath;
            }
        }

        /// <summary>
        /// Only Filter, DialogType and ShowFullPath are handled here; any other property, or any
        /// other descriptor type, goes to the base class.
        /// </summary>
        protected override void OnControlDescriptorValueChangedCore(PropertyChangedEventArgs e)
        {
            if (ControlDescriptor is SelectFileControlDescriptor descriptor)
            {
                switch (e.PropertyName)
                {
                    case nameof(SelectFileControlDescriptor.Filter):
                        Filter = descriptor.Filter;
                        break;
                    case nameof(SelectFileControlDescriptor.DialogType):
                        DialogType = descriptor.DialogType;
                        break;
                    case nameof(SelectFileControlDescriptor.ShowFullPath):
                        ShowFullPath = descriptor.ShowFullPath;
                        break;
                    default:
                        base.OnControlDescriptorValueChangedCore(e);
                        break;
                }
            }
            else
            {
                base.OnControlDescriptorValueChangedCore(e);
            }
        }

        protected override void Dispose()
        {
            // The button's click handler is detached before the base class disposes the rest.
            if (null != mPartSelectFileButton)
            {
                mPartSelectFileButton.Click -= mPartSelectFileButton_Click;
            }
            base.Dispose();
        }

        /// <summary>
        /// Extends the base design property list with Filter and DialogType.
        /// </summary>
        protected override List<String> OnGetDesignProperties()
        {
            List<String> designProperties = base.OnGetDesignProperties();
            designProperties.Add(nameof(Filter));
            designProperties.Add(nameof(DialogType));

            return designProperties;
        }
        #endregion Methods
    }
}
