/*
 * Lets the user pick an export format, either "rpt" or "pdf", and passes the save command to the
 * host. Init stores the host's command handlers, binds SavePreviewCommand and fills lstFileTypes
 * with the two formats. OnInitialized sets the list's item command to SavePreviewCommand, aimed at
 * this control, so clicking an item reaches the binding. That binding records the item's
 * ExportFormat in SelectedExportFormat before calling the host. Two toggle buttons switch the list
 * between big and small item views.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for UCRepository.xaml
    /// </summary>
    public partial class UCRepository : UserControl, IDisposable, IUIApplicationMenuContent
    {
        public UCRepository()
        {
            InitializeComponent();
        }

        private ExecutedRoutedEventHandler mParentCommandExecuted;
        private CanExecuteRoutedEventHandler mParentCommandCanExcecute;

        /// <summary>
        /// Reset to null by Init. It is not cleared before each command, so a command source
        /// without a FrameworkElement keeps the previous choice.
        /// </summary>
        public ExportFormat SelectedExportFormat
        {
            get;
            private set;
        }

        public static List<string> GetActions()
        {
            return new List<string>()
            {
                EstroAppCommands.SavePreviewCommand.GetActionFromCommand(),
            };
        }

        public void Init(string subfolder, ExecutedRoutedEventHandler commandExecutedHandler, CanExecuteRoutedEventHandler commandCanExecute)
        {
            mParentCommandExecuted = commandExecutedHandler;
            mParentCommandCanExcecute = commandCanExecute;
            SelectedExportFormat = null;
            // The binding must exist before items are clicked, since lstFileTypes routes its item
            // command to this control.
            this.CommandBindings.Add(new CommandBinding(EstroAppCommands.SavePreviewCommand, UCRepository_CommandExecutedHandler, UICommandCanExecute));
            
            List<ExportFormat> lst = new List<ExportFormat>();
            
            lst.Add(new ExportFormat() { Extension = "rpt", FormatType = ExportFormatType.Rpt, Description = "Report File" });
            lst.Add(new ExportFormat() { Extension = "pdf", FormatType = ExportFormatType.Pdf, Description = "Portable Document Format" });
            lstFileTypes.ItemsSource = lst;
            this.Loaded += UCRepository_Loaded;
        }

        private void UICommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.IsVisible)
            {
                // While hidden, the save command is disabled without asking the host.
                mParentCommandCanExcecute(sender, e);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        void UCRepository_CommandExecutedHandler(object sender, ExecutedRoutedEventArgs e)
        {
            FrameworkElement frw = e.OriginalSource as FrameworkElement;
            if (frw != null)
            {
                SelectedExportFormat = frw.DataContext as ExportFormat;
            }
            mParentCommandExecuted(sender, e);
        }

        void UCRepository_Loaded(object sender, RoutedEventArgs e)
        {
            lstFileTypes.Focus();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitResources();
            // In the designer, the toggles are not synced, no click handlers are attached and no
            // item command is set.
            if (!WpfUtility.IsDesignMode(this))
            {
                // The toggles start in step with the list's current ViewType, and the click
                // handlers then keep them mutually exclusive.
                btnBigItem.IsChecked = lstFileTypes.ViewType == ViewType.BigItems;
                btnSmallItem.IsChecked = lstFileTypes.ViewType == ViewType.SmallItems;
                btnBigItem.Click += BtnBigItem_Click;
                btnSmallItem.Click += BtnSmallItem_Click;
                lstFileTypes.ItemCommand = EstroAppCommands.SavePreviewCommand;
                // Aims the item command at this control, so the executed and can-execute handlers
                // bound in Init handle it.
                lstFileTypes.ItemCommandTarget = this;
            }
        }

        private void BtnSmallItem_Click(object sender, RoutedEventArgs e)
        {
            // Clicking one toggle unchecks the other; the clicked one keeps its own toggled state.
            btnBigItem.IsChecked = false;
            lstFileTypes.ViewType = ViewType.SmallItems;
        }

        private void BtnBigItem_Click(object sender, RoutedEventArgs e)
        {
            btnSmallItem.IsChecked = false;
            lstFileTypes.ViewType = ViewType.BigItems;
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Detaches handlers and bindings, disposes the toggles and the list where they support it,
        /// and drops the host handlers so the control no longer keeps them alive.
        /// </summary>
        public void Dispose()
        {
            this.mParentCommandExecuted = null;
            this.Loaded -= UCRepository_Loaded;
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.CommandBindings.Clear();
            this.lstFileTypes.CommandBindings.Clear();
            btnBigItem.Click -= BtnBigItem_Click;
            btnSmallItem.Click -= BtnSmallItem_Click;
            btnBigItem.DisposeIfPossible();
            btnSmallItem.DisposeIfPossible();
            lstFileTypes.ItemCommand = null;
            lstFileTypes.ItemCommandTarget = null;
            lstFileTypes.DisposeIfPossible();
            mParentCommandExecuted = null;
            mParentCommandCanExcecute = null;
            this.Content = null;
        }

        #region IUIApplicationMenuContent Members

        void IUIApplicationMenuContent.Activate()
        {
            this.Focus();
        }

        #endregion
    }
}
