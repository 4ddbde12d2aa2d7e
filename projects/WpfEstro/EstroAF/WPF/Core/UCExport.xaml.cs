/*
 * Builds the export page of the reports' application menu. Init stores the window's Execute and
 * CanExecute delegates, fills the format list for the given viewer and binds ExportCommand on this
 * control. OnInitialized makes every list item raise ExportCommand with this control as its
 * target, so a click reaches ExportCommandExecuted. That handler records the clicked item's
 * ExportFormat in LastExportType and then passes the event to the window. CanExecute reaches the
 * window only while the page is visible, and Dispose undoes the handlers, bindings and references
 * that Init and OnInitialized set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Pagina "Esporta" del menu applicazione dei report: elenca i formati di esportazione e
    /// ricorda in LastExportType quello scelto, poi passa il comando Export alla finestra.
    /// </summary>
    public partial class UCExport : UserControl, IDisposable, IUIApplicationMenuContent
    {
        /// <summary>
        /// Init sets both delegates and Dispose sets them back to null. Between those calls they
        /// are this control's only route to the window's own export logic.
        /// </summary>
        private CanExecuteRoutedEventHandler mParentCommandCanExcecute;
        private ExecutedRoutedEventHandler mParentCommandExecuted;

        public UCExport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Formato scelto nell'ultima esportazione; null finché non se ne sceglie uno.
        /// </summary>
        public ExportFormat LastExportType { get; private set; }

        public static List<string> GetActions()
        {
            // Only the Export action is listed, which matches the single command binding that Init
            // adds to this page.
            return new List<string>() { EstroAppCommands.ExportCommand.GetActionFromCommand() };
        }

        /// <summary>
        /// Va chiamato prima che il comando Export possa partire: i gestori del comando usano i
        /// delegati della finestra senza controllarne il null.
        /// </summary>
        public void Init(ExecutedRoutedEventHandler commandExecutedHandler, CanExecuteRoutedEventHandler commandCanExecute, EstroAF.Core.ReportViewerType viewerType)
        {
            mParentCommandExecuted = commandExecutedHandler;
            mParentCommandCanExcecute = commandCanExecute;
            this.lstFileTypes.ItemsSource = GetExportTypes(viewerType);
            // The binding sits on this control, and OnInitialized makes this control the command
            // target of the list items, so an item's command is handled by this binding first.
            this.CommandBindings.Add(new CommandBinding(EstroAppCommands.ExportCommand,
                ExportCommandExecuted,
                UICommandCanExecute));
            // Loaded fires each time the page enters the visual tree. Every time the page is
            // shown, the previous choice is reset and the list takes focus.
            this.Loaded += new RoutedEventHandler(UCExport_Loaded);
        }

        private void ExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The format is cleared first, so a source whose DataContext is not an ExportFormat
            // leaves null rather than the format picked last time.
            LastExportType = null;
            if (e.OriginalSource is FrameworkElement lhSource)
            {
                LastExportType = lhSource.DataContext as ExportFormat;
            }
            // The window's handler runs after LastExportType is set, so it can read the chosen
            // format. For example, it gets the xlsx entry when the Excel item of a DE viewer is
            // clicked.
            mParentCommandExecuted(sender, e);
        }

        private void UICommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A hidden page answers false by itself without asking the window, so the format items
            // cannot start an export while the page is not shown.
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
            this.lstFileTypes.Focus();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            WpfUtility.InitFontProperties(this);
            // At design time none of the click handlers are attached and the list gets no item
            // command.
            if (!WpfUtility.IsDesignMode(this))
            {
                // Each toggle starts checked only when it matches the view type the list already
                // has.
                this.btnBigItem.IsChecked = this.lstFileTypes.ViewType == ViewType.BigItems;
                this.btnSmallItem.IsChecked = this.lstFileTypes.ViewType == ViewType.SmallItems;
                this.btnBigItem.Click += new RoutedEventHandler(BtnBigItem_Click);
                this.btnSmallItem.Click += new RoutedEventHandler(BtnSmallItem_Click);
                this.lstFileTypes.ItemCommand = EstroAppCommands.ExportCommand;
                this.lstFileTypes.ItemCommandTarget = this;
            }
        }

        private void BtnSmallItem_Click(object sender, RoutedEventArgs e)
        {
            // Each click handler unchecks only the other button and changes the view. The clicked
            // button keeps whatever state the click gave it.
            this.btnBigItem.IsChecked = false;
            this.lstFileTypes.ViewType = ViewType.SmallItems;
        }

        private void BtnBigItem_Click(object sender, RoutedEventArgs e)
        {
            this.btnSmallItem.IsChecked = false;
            this.lstFileTypes.ViewType = ViewType.BigItems;
        }

        /// <summary>
        /// PDF sempre; Excel e Word nei formati del visualizzatore (97-2013 per Crystal Reports,
        /// 2007 o superiore per DevExpress).
        /// </summary>
        private IEnumerable GetExportTypes(EstroAF.Core.ReportViewerType viewerType)
        {
            List<ExportFormat> exportList = new List<ExportFormat>
            {
                new ExportFormat()
                    {FormatType = ExportFormatType.Pdf, Description = "Portable Document Format", Extension = "pdf"}
            };

            // A viewer type other than CR or DE leaves the list holding PDF alone.
            switch (viewerType)
            {
                case EstroAF.Core.ReportViewerType.CR:
                    exportList.AddRange(new ExportFormat[]
                    {
                        new ExportFormat()
                            {FormatType = ExportFormatType.Excel, Description = "Microsoft Excel (97 - 2013)", Extension = "xls"},
                        new ExportFormat()
                            {FormatType = ExportFormatType.Word, Description = "Microsoft Word (97 - 2013)", Extension = "doc"}
                    });
                    break;

                case EstroAF.Core.ReportViewerType.DE:
                    exportList.AddRange(new ExportFormat[]
                    {
                        new ExportFormat()
                            {FormatType = ExportFormatType.Excel, Description = "Microsoft Excel (2007 o superiore)", Extension = "xlsx"},
                        new ExportFormat()
                            {FormatType = ExportFormatType.Word, Description = "Microsoft Word (2007 o superiore)", Extension = "docx"}
                    });
                    break;
            }
            return exportList;
        }

        public void Dispose()
        {
            // Tears down what Init and OnInitialized set up. The window delegates are dropped as
            // well, so the handlers can no longer reach the window after this call.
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

        void IUIApplicationMenuContent.Activate()
        {
            this.Focus();
        }
    }
}
