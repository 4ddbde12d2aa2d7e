/*
 * Lets the user search the document archive through a DMSServiceClient and build a separate list
 * of documents to attach. BtnSearch_Click validates the search fields, sends a "Refresh" action
 * asynchronously and binds the returned paged data to LstDocInfo. Rows picked from that list are
 * cloned into mSelectedDmsDocInfo, which LstSelectedDocuments shows. Picks and removals come
 * either from the lists' UserSelect events or from "SelectFile" and "DeselectFile" commands. OK
 * snapshots that list into ResultDocuments. Init must run before a search, and OnApplyTemplate
 * must have found a WindowBase before the cursor and message helpers run, because both read its
 * CancellationToken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.WPF.UserControls
{
    /// <summary>
    /// Interaction logic for EditEMailDialog_ChooseDMSDocumentDialog.xaml
    /// </summary>
    public partial class EditEMailDialog_ChooseDMSDocumentDialog : UserControl, IDialogControl, IDisposable, IUICommandReceiver
    {
        /// <summary>
        /// Holds clones of the chosen entries rather than the search rows, so a new search that
        /// replaces LstDocInfo's source leaves the selection untouched.
        /// </summary>
        private readonly ObservableList<DMSDocInfo> mSelectedDmsDocInfo = new ObservableList<DMSDocInfo>();

        private DMSServiceClient mServiceClient;
        private Action<Exception> mServiceExceptionHandler;
        /// <summary>
        /// Supplies the CancellationToken for dispatcher calls and serves as the fallback receiver
        /// for commands this control does not handle.
        /// </summary>
        private WindowBase mParentWindow;

        public EditEMailDialog_ChooseDMSDocumentDialog()
        {
            InitializeComponent();

            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += Dialog_Loaded;
            }
        }

        public List<DMSDocInfo> ResultDocuments { get; private set; } = new List<DMSDocInfo>();

        public UserMessageResult Result { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                // The window is looked up here rather than in the constructor, because
                // Window.GetWindow can only find it once the control sits in a window's tree.
                mParentWindow = Window.GetWindow(this) as WindowBase;
            }
        }
        #region Metodi
        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= Dialog_Loaded;
            TxtSearch.Focus();
        }

        public void Init(DMSServiceClient serviceClient, Action<Exception> serviceExceptionHandler)
        {
            mServiceClient = serviceClient;
            mServiceExceptionHandler = serviceExceptionHandler;

            LstSelectedDocuments.ItemsSource = mSelectedDmsDocInfo;
            LstSelectedDocuments.IsDataBindingInitialized = true;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // ToList takes a snapshot, so later edits to mSelectedDmsDocInfo do not change
            // ResultDocuments.
            ResultDocuments = mSelectedDmsDocInfo.ToList();
            Result = UserMessageResult.OK;
            ParentContainer.ChildResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = UserMessageResult.Cancel;
            ParentContainer.ChildResult = false;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            string fullTextSearch = TxtSearch.Text;
            // Convert.ToInt32 turns a null value into 0, so an empty class field counts as no
            // class filter.
            int dmsClassSearch = Convert.ToInt32(TxtDmsClass.DataValue);

            MessageList messages = new MessageList();

            // Example: blank text with class 0 yields one message and the search stops; text
            // "invoice" with class 0 sends only the full-text criterion.
            if (string.IsNullOrWhiteSpace(fullTextSearch) && dmsClassSearch == 0)
            {
                messages.Add(new MessageItem("Specificare almeno un campo di ricerca", -1));
            }

            if (messages.Count > 0)
            {
                ShowUserMessage(new TextItem("Campi di ricerca non validi", -1), messages);
                return;
            }

            DMSSearchEntity entity = new DMSSearchEntity();

            if (!string.IsNullOrWhiteSpace(fullTextSearch))
            {
                entity.FullTextRicercaFullText = fullTextSearch;
            }

            if (dmsClassSearch != 0)
            {
                // The class filter is sent as a single checked DMSClass carrying the typed id.
                entity.Classes = new List<DMSClass>()
                {
                    new DMSClass()
                    {
                        IDClass = dmsClassSearch,
                        Checked = true
                    }
                };
            }

            // The wait cursor is set before the call, and both callbacks set it back to Arrow, so
            // it is restored on success and on failure alike.
            SetCursor(Cursors.Wait);
            mServiceClient.ExecuteActionAsync(
                "Refresh", 
                entity, 
                result => 
                {
                    SetCursor(Cursors.Arrow);

                    // Each search replaces the result list's source entirely, but
                    // mSelectedDmsDocInfo is not touched.
                    LstDocInfo.ItemsSource = (AbstractPagedData)result.Data["DocInfoList"];
                    LstDocInfo.IsDataBindingInitialized = true;
                },
                ex => 
                {
                    SetCursor(Cursors.Arrow);
                    mServiceExceptionHandler.Invoke(ex);
                });
        }

        public IResult ParentContainer { get; set; }

        public TextItem Caption => new TextItem("Seleziona i file dal Documentale");

        private void SetCursor(Cursor cursor)
        {
            Dispatcher.SafeInvoke(() =>
            {
                Cursor = cursor;
            }, mParentWindow.CancellationToken);
        }

        private void ShowUserMessage(TextItem textItem, MessageList messages)
        {
            Dispatcher.SafeInvoke(() =>
            {
                var window = this.GetVisualParent<WindowBase>();

                // The message is shown only when a WindowBase ancestor exists at display time and
                // the control is visible.
                if (window != null && IsVisible)
                {
                    window.ShowUserMessage(textItem, messages);
                }
            }, mParentWindow.CancellationToken);
        }

        object IUICommandReceiver.Execute(IUICommand command)
        {
            IUICommandReceiver parentReceiver = mParentWindow;

            switch (command.Key)
            {
                // Every action is reported as executable, whatever its name.
                case "CtrlCanExecuteAction":
                    {
                        command.Processed = true;
                        return true;
                    }
                case "CtrlExecuteAction":
                case "CtrlExecuteActionGrid":
                    {
                        object[] arrPar = (object[])command.Params;
                        string actionName = ((string)arrPar[0]);

                        switch (actionName)
                        {
                            // SelectFile takes the current row of the results list, and
                            // DeselectFile takes the current row of the selected list. A missing
                            // row arrives as null and the core methods ignore it.
                            case "SelectFile":
                                SelectFileCore(LstDocInfo.SelectedItem as DMSDocInfo);
                                break;
                            case "DeselectFile":
                                DeselectFileCore(LstSelectedDocuments.SelectedItem as DMSDocInfo);
                                break;
                            default:
                                // Unknown action names are forwarded to the parent window. Without
                                // a parent window, the command is marked processed and returns
                                // null.
                                if (parentReceiver != null)
                                {
                                    return parentReceiver.Execute(command);
                                }
                                break;
                        }

                        command.Processed = true;
                        return null;
                    }
                default:
                    {
                        if (parentReceiver != null)
                        {
                            return parentReceiver.Execute(command);
                        }

                        command.Processed = true;
                        return null;
                    }
            }
        }

        private void SelectFileCore(DMSDocInfo dmsDocInfo)
        {
            if (dmsDocInfo == null)
            {
                return;
            }

            MessageList messages = new MessageList();

            // The identity check runs first. Only if no IDDoc matches is the attachment file name
            // compared, ignoring case, so names that differ only in letter case, such as
            // "Report.pdf" and "REPORT.PDF", count as duplicates.
            if (mSelectedDmsDocInfo.Any(d => d.IDDoc == dmsDocInfo.IDDoc))
            {
                messages.Add(new MessageItem("Il documento è già stato selezionato", -1));
            }
            else if (mSelectedDmsDocInfo.Any(d => string.Equals(DMSHelper.GetInvioAllegatoFileName(d), DMSHelper.GetInvioAllegatoFileName(dmsDocInfo), StringComparison.OrdinalIgnoreCase)))
            {
                messages.Add(new MessageItem("Un documento con lo stesso nome è già stato selezionato", -1));
            }

            if (messages.Count > 0)
            {
                // Duplicate picks are reported under the same caption that the search validation
                // uses.
                ShowUserMessage(new TextItem("Campi di ricerca non validi", -1), messages);
                return;
            }

            // DeselectFileCore receives a row from LstSelectedDocuments, which is one of these
            // clones, not a search row.
            mSelectedDmsDocInfo.Add((DMSDocInfo)dmsDocInfo.Clone());
        }

        private void DeselectFileCore(DMSDocInfo dmsDocInfo)
        {
            if (dmsDocInfo == null)
            {
                return;
            }

            mSelectedDmsDocInfo.Remove(dmsDocInfo);
        }

        /// <summary>
        /// The user-select events route through the same core methods as the SelectFile and
        /// DeselectFile commands, so the same duplicate checks apply.
        /// </summary>
        private void LstDocInfo_UserSelect(object sender, EventArgs e)
        {
            SelectFileCore(LstDocInfo.SelectedItem as DMSDocInfo);
        }   

        private void LstSelectedDocuments_UserSelect(object sender, EventArgs e)
        {
            DeselectFileCore(LstSelectedDocuments.SelectedItem as DMSDocInfo);
        }
        #endregion

        public void Dispose()
        {
            Loaded -= Dialog_Loaded;

            this.VisualTreeRemoveAllEventHandlers();
            BindingOperations.ClearAllBindings(this);
            CommandBindings.Clear();
        }
    }
}
