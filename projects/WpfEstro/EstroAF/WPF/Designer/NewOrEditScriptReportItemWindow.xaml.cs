/*
 * Creates or edits a script report menu item in a modal window bound directly to the entity. Show
 * prepares the controls and locks name and viewer type for existing items. It also watches the
 * entity, so that choosing a file loads its content and changing the viewer type clears the file.
 * OK validates and reads the file on the UI thread, then saves through the IScriptReportEditor on
 * a worker thread; Result is set only on success. OnClosed cancels mCts, which every dispatcher
 * and worker call uses, then drops references and handlers.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Designer
{
    public partial class NewOrEditScriptReportItemWindow : Window, IUICommandReceiver
    {
        private IScriptReportEditor mDAL;
        private CancellationTokenSource mCts;
        private ScriptReportMenuItemEntity mEntity;
        private IInputValidationService mValidationService;
        private IUICommandReceiver mUICommandReceiver;

        /// <summary>
        /// Holds the saved entity only after a successful save; null after Cancel.
        /// </summary>
        public ScriptReportMenuItemEntity Result
        {
            get;
            private set;
        }

        public NewOrEditScriptReportItemWindow(IInputValidationService validationService, IScriptReportEditor dal, IUICommandReceiver commandReceiver)
        {
            InitializeComponent();
            mCts = new CancellationTokenSource();
            mDAL = dal;
            mValidationService = validationService;
            mUICommandReceiver = commandReceiver;
            // When the resource is missing, TryFindResource returns null and the style is cleared.
            Style = TryFindResource("DesignerWindowStyle") as Style;
            Loaded += NewOrEditScriptReportItemWindow_Loaded;
        }

        public bool? Show(ScriptReportMenuItemEntity entity)
        {
            // A null entity starts a new item in Added state.
            mEntity = entity ?? new ScriptReportMenuItemEntity { State = EntityState.Added };

            EnsureReportFile();
            // Name and viewer type can be changed only for new items.
            tbxItemName.IsReadOnly = mEntity.State != EntityState.Added;
            mdlParent.BeforeOpen += mdlParent_BeforeOpen;
            cbxViewerType.ControlDescriptor = Builder.BuilderUtil.ControlDescriptorFactory(typeof(ComboControlDescriptor));
            cbxViewerType.ControlDescriptor.IsReadOnly = mEntity.State != EntityState.Added;
            cbxViewerType.HiddenValues.Add("0");
            DataContext = mEntity;
            // Binding on the parent selector and file picker is enabled only after DataContext is
            // set.
            SetIsDataBindingInitilized(mdlParent, true);
            SetIsDataBindingInitilized(rptFile, true);

            ((System.ComponentModel.INotifyPropertyChanged)mEntity).PropertyChanged += NewOrEditScriptReportItemWindow_PropertyChanged;

            return ShowDialog();
        }

        /// <summary>
        /// Setting ReportFile loads its bytes, or clears the content when it is emptied. Changing
        /// ViewerType clears ReportFile, which also clears the content if the entity raises that
        /// change, and refreshes the file filter.
        /// </summary>
        private void NewOrEditScriptReportItemWindow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ScriptReportMenuItemEntity.ReportFile):
                    if (string.IsNullOrEmpty(mEntity.ReportFile))
                    {
                        mEntity.ReportFileContent = null;
                    }
                    else
                    {
                        ReadReportFileContent(mEntity);
                    }
                    break;
                case nameof(ScriptReportMenuItemEntity.ViewerType):
                    mEntity.ReportFile = null;
                    EnsureReportFile();
                    break;
            }
        }

        private void EnsureReportFile()
        {
            rptFile.Description = "File di stampa (.rpt)";
            // Only CR and DE set a filter; any other viewer type keeps the filter already on
            // rptFile.
            switch (mEntity.ViewerType)
            {
                case ReportViewerType.CR:
                    rptFile.Filter = "Crystal Report File (*.rpt)|*.rpt";
                    break;
                case ReportViewerType.DE:
                    rptFile.Filter = "DevExpress Report File (*.rpt)|*.rpt";
                    break;
            }
        }

        /// <summary>
        /// Loads the file into a BinaryResultEntity and marks an existing item Modified, while
        /// Added items stay Added. Failures are not rethrown: each is shown in a message box and,
        /// when messages is given, added to it so the caller's HasErrors check stops the save.
        /// </summary>
        private void ReadReportFileContent(ScriptReportMenuItemEntity entity, MessageList messages = null)
        {
            try
            {
                entity.ReportFileContent = new BinaryResultEntity(mEntity.ReportFile);
                if (entity.State != EntityState.Added)
                {
                    entity.State = EntityState.Modified;
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                var error = new MessageItem("Non è stato possibile accedere al file {0}", -1, MessageType.Error, mEntity.ReportFile);
                messages?.Add(error);
                MessageBox.Show(this, error.Text, "Accesso negato", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.IO.IOException)
            {
                var error = new MessageItem("Non è stato possibile leggere il file {0}", -1, MessageType.Error, mEntity.ReportFile);
                messages?.Add(error);
                MessageBox.Show(this, error.Text, "Errore di I/O", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception ex)
            {
                var error = new MessageItem("Si è verificato un errore imprevisto utilizzando il file {0}: {1}", -1, MessageType.Error, mEntity.ReportFile, ex.Message);
                messages?.Add(error);
                MessageBox.Show(this, error.Text, "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Supplies the entity's current Parent to the selector before it opens.
        /// </summary>
        private void mdlParent_BeforeOpen(object sender, BeforeOpenArg arg)
        {
            arg.ClientParam = mEntity.Parent;
        }

        private void SetIsDataBindingInitilized(Control estroControl, bool bindingInitialized)
        {
            if (estroControl is IControlBinding icb)
                icb.IsDataBindingInitialized = bindingInitialized;
        }

        /// <summary>
        /// Unsubscribes itself and focuses the name box once, after the window has loaded.
        /// </summary>
        private void NewOrEditScriptReportItemWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= NewOrEditScriptReportItemWindow_Loaded;
            tbxItemName.Focus();
        }

        #region IUICommandReceiver

        /// <summary>
        /// Returns null when no receiver was given at construction.
        /// </summary>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            return mUICommandReceiver?.Execute(command);
        }

        #endregion
        private void SetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = true, mCts.Token);
        }

        private void UnsetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = false, mCts.Token);
        }
        /// <summary>
        /// Validation and file reading run on the UI thread, with the busy indicator set first.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var entity = (ScriptReportMenuItemEntity)DataContext;
            SetBusyIndicator();
            var vr = mValidationService.Validate(entity);
            if (File.Exists(entity.ReportFile))
            {
                ReadReportFileContent(entity, vr);
            }

            if (!vr.HasErrors)
            {
                if (File.Exists(entity.ReportFile))
                {
                    ReadReportFileContent(entity, vr);
                }

                if (!vr.HasErrors)
                {
                    // The finally clears the busy indicator whether the update succeeds, fails or
                    // throws.
                    ThreadPoolHelper.QueueUserWorkItem(() =>
                    {
                        try
                        {
                            var result = mDAL.Update(entity);
                            if (!result.MessageList.HasErrors)
                            {
                                // A HasError key in the result data counts as failure even when
                                // the message list has no errors; the window stays open.
                                if (result.Data.Contains("HasError"))
                                {
                                    this.Dispatcher.SafeInvoke(() =>
                                    {
                                        MessageBox.Show(this, "Operazione fallita", "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }, mCts.Token);
                                }
                                else
                                {
                                    // The entity is marked Unchanged and exposed through Result
                                    // before the dialog closes on the UI thread.
                                    entity.State = EntityState.Unchanged;
                                    this.Result = entity;

                                    this.Dispatcher.SafeInvoke(() =>
                                    {
                                        DataContext = null;
                                        DialogResult = true;
                                    }, mCts.Token
                                    );
                                }
                            }
                            else
                            {
                                // Update messages are shown on the UI thread, and the window stays
                                // open for correction.
                                this.Dispatcher.SafeInvoke(() =>
                                {
                                    ShowErrors(result.MessageList);
                                }, mCts.Token);
                            }
                        }
                        finally
                        {
                            UnsetBusyIndicator();
                        }
                    }, mCts.Token);
                }
            }
            else
            {
                UnsetBusyIndicator();
                ShowErrors(vr);
            }
        }

        /// <summary>
        /// Lists every message, not only errors, one per line under a heading; a null text gives an
        /// empty line.
        /// </summary>
        private static void ShowErrors(MessageList errors)
        {
            var s = new StringBuilder();
            s.AppendLine("Correggere i seguenti errori:");
            foreach (var error in errors)
            {
                s.AppendLine(error.Text ?? "");
            }
            MessageBox.Show(s.ToString(), "Validazione");
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = null;
            DataContext = null;
            DialogResult = false;
        }

        /// <summary>
        /// Cancels pending work, then unhooks from the entity and mdlParent so they no longer
        /// reference this window.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            mCts.Cancel();
            mUICommandReceiver = null;
            mValidationService = null;
            mDAL = null;
            if (mEntity != null)
            {
                ((System.ComponentModel.INotifyPropertyChanged)mEntity).PropertyChanged -= NewOrEditScriptReportItemWindow_PropertyChanged;
            }
            mdlParent.BeforeOpen -= mdlParent_BeforeOpen;
            mEntity = null;
            base.OnClosed(e);
        }
    }
}
