/*
 * A user control that lists export formats for the e-mail attachment action. Choosing an item
 * raises the e-mail attach command, records the chosen format and passes execution to the handler
 * supplied by the parent. Init must be called before use: it stores the parent's execute and
 * can-execute handlers, fills the list for the report viewer type and adds the command binding.
 * OnInitialized wires the big and small view toggle buttons and makes the list raise the command
 * with this control as its target. Dispose undoes this wiring so the control drops its references
 * to the parent handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public partial class UCShare : UserControl, IDisposable, IUIApplicationMenuContent
    {
        /// <summary>
        /// Parent's can-execute handler; it is consulted only while the control is visible.
        /// </summary>
        private CanExecuteRoutedEventHandler mParentCommandCanExcecute;
        /// <summary>
        /// Parent's execute handler; it runs after LastExportType has been set.
        /// </summary>
        private ExecutedRoutedEventHandler mParentCommandExecuted;
        public UCShare()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Format of the last chosen item. Null after loading, or when the command source had no
        /// ExportFormat data context.
        /// </summary>
        public ExportFormat LastExportType { get; private set; }
        /// <summary>
        /// A single action, taken from the e-mail attach command.
        /// </summary>
        public static List<string> GetActions()
        {
            return new List<string>() { EstroAppCommands.EmailAttachCommand.GetActionFromCommand() };
        }
        /// <summary>
        /// Each call adds another command binding and another Loaded handler, so it is meant to run
        /// once per control.
        /// </summary>
        public void Init(ExecutedRoutedEventHandler commandExecutedHandler, CanExecuteRoutedEventHandler commandCanExecute, EstroAF.Core.ReportViewerType viewerType)
        {
            mParentCommandExecuted = commandExecutedHandler;
            mParentCommandCanExcecute = commandCanExecute;
            this.lstFileTypes.ItemsSource = GetExportTypes(viewerType);
            this.CommandBindings.Add(new CommandBinding(EstroAppCommands.EmailAttachCommand,
                ExportCommandExecuted,
                UICommandCanExecute));
            this.Loaded += new RoutedEventHandler(UCExport_Loaded);
        }
        private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Cleared first so that an earlier choice is not reported when the source carries no
            // ExportFormat.
            LastExportType = null;
            if (e.OriginalSource is FrameworkElement lhSource)
            {
                LastExportType = lhSource.DataContext as ExportFormat;
            }
            // The parent handler runs after the format is recorded, so it can read LastExportType
            // from this control.
            mParentCommandExecuted(sender, e);
        }
        private void UICommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // While hidden the command is disabled without asking the parent.
            if (this.IsVisible)
            {
                mParentCommandCanExcecute(sender, e);
            }
            else
            {
                e.CanExecute = false;
            }
        }
        private void UCExport_Loaded(object sender, RoutedEventArgs e)
        {
            LastExportType = null;
            // Focus goes to the list so it can be used from the keyboard at once.
            this.lstFileTypes.Focus();
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitResources();
            // In the designer the buttons and list command are not wired.
            if (!WpfUtility.IsDesignMode(this))
            {
                // The toggle buttons start out matching the list's current view type.
                this.btnBigItem.IsChecked = this.lstFileTypes.ViewType == ViewType.BigItems;
                this.btnSmallItem.IsChecked = this.lstFileTypes.ViewType == ViewType.SmallItems;
                this.btnBigItem.Click += new RoutedEventHandler(BtnBigItem_Click);
                this.btnSmallItem.Click += new RoutedEventHandler(BtnSmallItem_Click);
                // List items raise the e-mail attach command at this control, which reaches the
                // binding added in Init.
                this.lstFileTypes.ItemCommand = EstroAppCommands.EmailAttachCommand;
                this.lstFileTypes.ItemCommandTarget = this;
            }
        }
        private void BtnSmallItem_Click(object sender, RoutedEventArgs e)
        {
            // Clicking one toggle unchecks the other; the clicked button keeps whatever checked
            // state its own toggle gives it.
            this.btnBigItem.IsChecked = false;
            this.lstFileTypes.ViewType = ViewType.SmallItems;
        }

        private void BtnBigItem_Click(object sender, RoutedEventArgs e)
        {
            this.btnSmallItem.IsChecked = false;
            this.lstFileTypes.ViewType = ViewType.BigItems;
        }
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }
        private IEnumerable GetExportTypes(EstroAF.Core.ReportViewerType viewerType)
        {
            // PDF comes first in every case. CR adds xls and doc, DE adds xlsx and docx, and any
            // other viewer type gets only PDF.
            List<ExportFormat> loExportList = new List<ExportFormat>
            {
                new ExportFormat()
                    {FormatType = ExportFormatType.Pdf, Description = "Portable Document Format", Extension = "pdf"}
            };
            
            switch (viewerType)
            {
                case EstroAF.Core.ReportViewerType.CR:
                    loExportList.AddRange(new ExportFormat[]
                    {
                        new ExportFormat()
                            {FormatType = ExportFormatType.Excel, Description = "Microsoft Excel (97 - 2013)", Extension = "xls"},
                        new ExportFormat()
                            {FormatType = ExportFormatType.Word, Description = "Microsoft Word (97 - 2013)", Extension = "doc"}
                    });
                    break;

                case EstroAF.Core.ReportViewerType.DE:
                    loExportList.AddRange(new ExportFormat[]
                    {
                        new ExportFormat()
                            {FormatType = ExportFormatType.Excel, Description = "Microsoft Excel (2007 o superiore)", Extension = "xlsx"},
                        new ExportFormat()
                            {FormatType = ExportFormatType.Word, Description = "Microsoft Word (2007 o superiore)", Extension = "docx"}
                    });
                    break;
            }
            return loExportList;
        }
        /// <summary>
        /// Undoes the wiring from Init and OnInitialized, then clears Content, so the control is
        /// not usable afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Loaded -= new RoutedEventHandler(UCExport_Loaded);
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.CommandBindings.Clear();
            this.btnBigItem.Click -= new RoutedEventHandler(BtnBigItem_Click);
            this.btnSmallItem.Click -= new RoutedEventHandler(BtnSmallItem_Click);
            this.btnBigItem.DisposeIfPossible();
            this.btnSmallItem.DisposeIfPossible();
            this.lstFileTypes.ItemCommand = null;
            this.lstFileTypes.ItemCommandTarget = null;
            this.lstFileTypes.DisposeIfPossible();
            mParentCommandExecuted = null;
            mParentCommandCanExcecute = null;
            this.Content = null;
        }

        /// <summary>
        /// Activation from the application menu moves keyboard focus to this control.
        /// </summary>
        void IUIApplicationMenuContent.Activate()
        {
            this.Focus();
        }
    }
}
