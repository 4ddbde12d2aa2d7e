/*
 * Hosts the editing of one e-mail entity: recipients, subject, body, delay time, attachments, and
 * then send or cancel. Either Init overload ends in SetEntity, directly or after an asynchronous
 * mail-service read. SetEntity makes the entity the DataContext, listens for idTemplate changes to
 * reload it, and rebuilds the attachment list. Attachments live twice, as EMailFileWrapper items
 * in an ObservableCollection behind a filtered view and as the entity's AttachmentFiles, and every
 * add or remove updates both. mParentWindow is assigned only in OnApplyTemplate, outside design
 * mode, and supplies cancellation, messages, child dialogs and busy state. Dispose detaches
 * everything and deletes temporary preview files.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;
using System;
using System.Threading;

namespace Pellarex.EstroAF.WPF.UserControls
{
    #region class EditEMailDialog
    [DesignerVisibility(DesignerVisibility.Never)]
    public partial class EditEMailDialog : UserControl, IDialogControl, IDisposable
    {
        #region Properties

        /// <summary>
        /// Service clients for DMS and mail reads, set by either Init; Dispose clears the mail
        /// client.
        /// </summary>
        private DMSServiceClient mDmsServiceClient;
        private MailServiceClient mMailServiceClient;
        /// <summary>
        /// Set only by the second Init; used when a template change reloads the entity and by the
        /// template browser filter.
        /// </summary>
        private string mItemName;
        private AbstractBindableEntity mSourceEntity;

        /// <summary>
        /// Resolved from the hosting window in OnApplyTemplate and cleared in Dispose; null if the
        /// window is not a WindowBase.
        /// </summary>
        private WindowBase mParentWindow;
        /// <summary>
        /// Set only by the second Init; SetEntity hands it each entity before that entity becomes
        /// the DataContext.
        /// </summary>
        private Action<EMailEntity> mMailCompositionDelegate;
        /// <summary>
        /// Decides whether the card attachment button is shown, and supplies its item name and
        /// PkLink when it is clicked.
        /// </summary>
        private DmsReportAttachment mDmsReportAttachment;
        /// <summary>
        /// Reads the DataContext through the dispatcher, so background callbacks can call it; null
        /// until SetEntity has run.
        /// </summary>
        public EMailEntity RedactedEMail
        {
            get
            {
                return this.Dispatcher.SafeInvoke(() =>
                {
                    return this.DataContext as EMailEntity;
                });
            }
        }

        /// <summary>
        /// Falls back to CancellationToken.None before OnApplyTemplate has found the window and
        /// after Dispose has cleared it.
        /// </summary>
        private CancellationToken CancellationToken
        {
            get
            {
                if (mParentWindow != null)
                {
                    return mParentWindow.CancellationToken;
                }
                return CancellationToken.None;
            }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Result starts as Cancel, so a host that reads it without either button being pressed
        /// gets Cancel.
        /// </summary>
        public EditEMailDialog()
        {
            InitializeComponent();
            Result = UserMessageResult.Cancel;
            ((IControlBinding)Editor).IsDataBindingInitialized = true;
            this.Foreground = ThemedResources.FontColor;
            // Kept for OnApplyTemplate, which puts its text on the preview button.
            mTextItemPreview = new Pellarex.EstroAF.TextItem("Anteprima");
        }

        private readonly TextItem mTextItemPreview;

        #endregion

        #region API

        /// <summary>
        /// Shows an entity the caller already has, with no service read. Read-only mode locks every
        /// field and disables the add and send buttons. The delay time appears only when DelayDate
        /// differs from DBHelper.NullDateValue, as 24-hour "HH:mm", e.g. 14:05. The template
        /// browser is disabled here, and mItemName and mSourceEntity stay unset.
        /// </summary>
        public void Init(AbstractServiceClient serviceClient, EMailEntity emailEntity, bool isReadOnly, DmsReportAttachment dmsReportAttachment, Action<Exception> serviceExceptionHandler)
        {
            this.mDmsServiceClient = serviceClient.DMS;
            this.mMailServiceClient = serviceClient.Mail;
            mServiceExceptionHandler = serviceExceptionHandler;
            templateBrowser.IsEnabled = false;
            BtnSend.Content = new TextItem("Ok").Text;
            if (emailEntity.DelayDate != DBHelper.NullDateValue)
            {
                txtSendTime.DataValue = emailEntity.DelayDate.ToString("HH:mm");
            }
            TxtTo.IsReadOnly = isReadOnly;
            TxtBcc.IsReadOnly = isReadOnly;
            TxtCc.IsReadOnly = isReadOnly;
            TxtSubject.IsReadOnly = isReadOnly;
            txtReplyTo.IsReadOnly = isReadOnly;
            txtSendTime.IsReadOnly = isReadOnly;
            Editor.IsBrowsing = isReadOnly;
            BtnAddFile.IsEnabled = !isReadOnly;
            BtnAddCardAttachment.IsEnabled = !isReadOnly;
            BtnAddDmsDocument.IsEnabled = !isReadOnly;
            BtnSend.IsEnabled = !isReadOnly;
            // The report attachment is stored only when the module is active; otherwise the card
            // button's visibility is left as the XAML sets it.
            if (IsDMSModuleActive())
            {
                this.BtnAddDmsDocument.Visibility = System.Windows.Visibility.Visible;
                mDmsReportAttachment = dmsReportAttachment;
                EnsureBtnAddCardAttachmentVisibility();
            }
            // Runs last, after every control has been configured for the read-only state.
            SetEntity(emailEntity);
        }

        /// <summary>
        /// Loads the entity from the mail service, starting with template id 0. The okCancel flag
        /// only relabels the send button. A report attachment is derived only when the source
        /// entity is an AbstractReportEntity.
        /// </summary>
        public void Init(DMSServiceClient dmsServiceClient, MailServiceClient mailServiceClient, string itemName, AbstractBindableEntity entity, Action<EMailEntity> mailCompositionDelegate, Action<Exception> serviceExceptionHandler, bool okCancel = false)
        {
            this.mDmsServiceClient = dmsServiceClient;
            this.mMailServiceClient = mailServiceClient;
            mItemName = itemName;
            mSourceEntity = entity;
            this.mMailCompositionDelegate = mailCompositionDelegate;
            mServiceExceptionHandler = serviceExceptionHandler;
            if (okCancel)
            {
                BtnSend.Content = "Ok";
            }
            if (IsDMSModuleActive())
            {
                this.BtnAddDmsDocument.Visibility = System.Windows.Visibility.Visible;
                AbstractReportEntity reportEntity = entity as AbstractReportEntity;
                if (reportEntity != null)
                {
                    mDmsReportAttachment = reportEntity.DmsReportAttachment();
                    EnsureBtnAddCardAttachmentVisibility();
                }
            }
            // Asynchronous; the DataContext is set later, in the service callback.
            LoadMailEntity(itemName, entity, 0);
        }

        #region private


        /// <summary>
        /// The button is visible only when there is a report attachment whose PkLink is neither
        /// blank nor "0"; a PkLink of "0" hides it. Hidden keeps its layout space, unlike
        /// Collapsed.
        /// </summary>
        private void EnsureBtnAddCardAttachmentVisibility()
        {
            if (mDmsReportAttachment != null && !String.IsNullOrWhiteSpace(mDmsReportAttachment.PkLink) && mDmsReportAttachment.PkLink != "0")
            {
                this.BtnAddCardAttachment.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.BtnAddCardAttachment.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Both Init overloads use this to decide whether the DMS buttons are offered.
        /// </summary>
        private static bool IsDMSModuleActive()
        {
            return UserContextCore.Current.IsModuleActive(92);
        }


        /// <summary>
        /// Shows the busy indicator, then queues the read on the thread pool under the window's
        /// cancellation token. On success the loaded entity replaces the current one through
        /// SetEntity. On failure the busy state is cleared, the editor's web browser is swapped for
        /// its screenshot on the UI thread, and the exception goes to the caller's handler.
        /// </summary>
        private void LoadMailEntity(string itemName, AbstractBindableEntity entity, int idTemplate)
        {
            SetBusyIndicator();
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                mMailServiceClient.ReadAsync(itemName, entity, idTemplate, (value) =>
                {
                    SetEntity(value);
                    UnsetBusyIndicator();
                }, (ex) =>
                {
                    UnsetBusyIndicator();
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        Editor.SwapWebBrowserToScreenshot();
                    });
                    this.mServiceExceptionHandler(ex);
                });
            }, CancellationToken);
        }

        /// <summary>
        /// Detaches the old entity before the DataContext changes, because RedactedEMail reads the
        /// DataContext; after that a replaced entity no longer triggers reloads. The composition
        /// delegate sees the new entity before it is displayed. The UI-thread block sets the
        /// DataContext, shows the warning label when the entity reports an inactive e-mail service,
        /// and rebuilds attachments. That rebuild must come after the DataContext is set, since it
        /// reads RedactedEMail.
        /// </summary>
        private void SetEntity(EMailEntity mailEntity)
        {
            if (RedactedEMail != null)
            {
                RedactedEMail.PropertyChanged -= MailEntity_PropertyChanged;
            }

            if (this.mMailCompositionDelegate != null)
            {
                this.mMailCompositionDelegate(mailEntity);
            }
            mailEntity.PropertyChanged += MailEntity_PropertyChanged;
            this.Dispatcher.SafeInvoke(() =>
            {
                this.DataContext = mailEntity;
                if (!mailEntity.IsEmailServiceActive)
                {
                    lblAttenzione.Visibility = Visibility.Visible;
                }
                else
                {
                    lblAttenzione.Visibility = Visibility.Collapsed;
                }
                ReadEMailFilesProperty();
            }, CancellationToken);
        }

        /// <summary>
        /// Only idTemplate is handled: picking a template reloads the whole entity from the service
        /// with the same item name and source entity.
        /// </summary>
        void MailEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "idTemplate":
                    LoadMailEntity(mItemName, mSourceEntity, RedactedEMail.idTemplate);
                    break;
            }
        }

        #region Attachments

        /// <summary>
        /// Builds a fresh wrapper collection each time an entity is set. The default view hides
        /// files in the Deleted state. The generator handler is attached before ItemsSource is
        /// assigned, so it sees the containers this assignment generates. The first wrapper is
        /// preselected.
        /// </summary>
        private void ReadEMailFilesProperty()
        {
            if (RedactedEMail != null)
            {
                var model = new ObservableCollection<EMailFileWrapper>(
                RedactedEMail.AttachmentFiles.Select((a) => { return new EMailFileWrapper() { File = a }; }));
                var collectionView = CollectionViewSource.GetDefaultView(model);
                collectionView.Filter = (a) => ((EMailFileWrapper)a).File.State != EntityState.Deleted;
                LbxAttachments.ItemContainerGenerator.StatusChanged += LbxAttachments_ItemContainerGenerator_StatusChanged;
                LbxAttachments.ItemsSource = collectionView;
                if (model.Count > 0)
                {
                    SelectedAttachment = model[0];
                }
            }
        }

        /// <summary>
        /// Picks one file; a cancelled dialog leaves FileName empty and nothing happens. Duplicates
        /// are matched by bare file name with a case-sensitive comparison: with D:\b\Report.pdf
        /// attached, C:\a\Report.pdf is ignored but C:\a\report.pdf is added.
        /// </summary>
        private void BtnAddFile_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.OpenFileDialog() { Multiselect = false };
            dialog.ShowDialog();
            string fileName = dialog.FileName;
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }
            fileName = Path.GetFileName(fileName);
            var file = RedactedEMail.AttachmentFiles.FirstOrDefault(a => a.Name.Equals(fileName));
            if (file != null)
            {
                return;
            }
            // The entity keeps the display name and the full local path.
            var attachment = new EMailFile(Path.GetFileName(dialog.FileName), dialog.FileName);
            RedactedEMail.AddAttachment(attachment);
            AddNewFileWrapper(attachment);
        }

        /// <summary>
        /// The ListBoxItem for the new wrapper exists only after the generator has produced it. A
        /// local handler therefore waits for ContainersGenerated, detaches itself so it runs once,
        /// then binds the remove command to that container. It is attached before Add, so the
        /// status change caused by Add is not missed.
        /// </summary>
        private void AddNewFileWrapper(IEMailFile newFile)
        {
            var newFileWrapper = new EMailFileWrapper() { File = newFile };
            void generatorStatusChanged(object o, EventArgs a)
            {
                if (LbxAttachments.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    LbxAttachments.ItemContainerGenerator.StatusChanged -= generatorStatusChanged;
                    var listBoxItem = LbxAttachments.ItemContainerGenerator.ContainerFromItem(newFileWrapper) as ListBoxItem;
                    BindRemoveCommandToButton(o, listBoxItem);
                }
            }
            LbxAttachments.ItemContainerGenerator.StatusChanged += generatorStatusChanged;
            var collection = GetWrappedFiles();
            collection.Add(newFileWrapper);
        }

        private ObservableCollection<EMailFileWrapper> GetWrappedFiles()
        {
            // Requires ReadEMailFilesProperty to have run, because it unwraps the view built there
            // back to its ObservableCollection.
            return (ObservableCollection<EMailFileWrapper>)((ICollectionView)LbxAttachments.ItemsSource).SourceCollection;
        }

        /// <summary>
        /// Removes without asking, unlike the remove command. The file is marked Deleted and
        /// dropped from both the wrapper list and the entity.
        /// </summary>
        private void BtnRemoveFile_Click(object sender, RoutedEventArgs e)
        {
            var file = LbxAttachments.SelectedItem as EMailFileWrapper;
            if (file == null)
            {
                return;
            }
            file.File.State = EntityState.Deleted;
            var collection = GetWrappedFiles();
            collection.Remove(file);
            RedactedEMail.AttachmentFiles.Remove(file.File);
        }

        /// <summary>
        /// Reads the DMS documents linked to the report's item name and PkLink. The busy indicator
        /// is cleared before the chooser opens, and only an OK result adds the chosen documents.
        /// </summary>
        private void BtnAddCardAttachment_Click(object sender, RoutedEventArgs e)
        {
            this.SetBusyIndicator();
            this.mDmsServiceClient.ReadFromCardAsync(this.mDmsReportAttachment.ItemName, this.mDmsReportAttachment.PkLink, (dmsDocList) =>
            {
                this.UnsetBusyIndicator();
                var dialog = new EditEMailDialog_ChooseCardAttachmentDialog();
                dialog.Init(dmsDocList);
                this.mParentWindow.ShowChildWindowAsync(dialog, dialog.Caption, () =>
                {
                    if (dialog.Result == UserMessageResult.OK)
                    {
                        this.AddDialogResultDocuments(dialog.ResultDocuments);
                    }
                }, this.mServiceExceptionHandler);
            }, (ex) =>
            {
                this.UnsetBusyIndicator();
                this.mServiceExceptionHandler(ex);
            });
        }

        /// <summary>
        /// Opens the DMS browser directly, with no busy indicator; only an OK result adds the
        /// chosen documents.
        /// </summary>
        private void BtnAddDmsDocument_Click(object sender, RoutedEventArgs e)
        {
            EditEMailDialog_ChooseDMSDocumentDialog dialog = new EditEMailDialog_ChooseDMSDocumentDialog();
            dialog.Init(this.mDmsServiceClient, this.mServiceExceptionHandler);
            this.mParentWindow.ShowChildWindowAsync(dialog, dialog.Caption, () =>
            {
                if (dialog.Result == UserMessageResult.OK)
                {
                    this.AddDialogResultDocuments(dialog.ResultDocuments);
                }
            }, this.mServiceExceptionHandler);
        }

        /// <summary>
        /// Skips any document whose name already matches an attachment, ignoring case: with
        /// "offer.pdf" attached, "Offer.PDF" is skipped. Repeats within the same result list are
        /// also skipped, because each added file joins AttachmentFiles before the next check.
        /// </summary>
        private void AddDialogResultDocuments(List<DMSDocInfo> resultDocuments)
        {
            foreach (var document in resultDocuments)
            {
                var attachment = new DMSEMailFile(document);
                if (RedactedEMail.AttachmentFiles.FirstOrDefault(x => String.Equals(x.Name, attachment.Name, StringComparison.OrdinalIgnoreCase)) != null)
                    continue;
                RedactedEMail.AddAttachment(attachment);
                AddNewFileWrapper(attachment);
            }
        }
        /// <summary>
        /// Temporary files written by OpenAttachment; Dispose deletes them.
        /// </summary>
        private readonly List<string> mCreatedFilePreviews = new List<string>();
        #endregion
        #endregion

        #endregion

        #region Handled events

        /// <summary>
        /// The menu entry Names are the keys MailOptionList_SelectionChanged switches on; only the
        /// Text is localized. In design mode only the preview button label is set.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var menu = new List<EditEmailDialogMenuItem>
            {
                new EditEmailDialogMenuItem()
                {
                    Name = "MAIL",
                    Text = new Pellarex.EstroAF.TextItem("Mail").Text
                },
                new EditEmailDialogMenuItem()
                {
                    Name = "ATTACHMENTS",
                    Text = new Pellarex.EstroAF.TextItem("Allegati").Text
                },
                new EditEmailDialogMenuItem()
                {
                    Name = "OPTIONS",
                    Text = new Pellarex.EstroAF.TextItem("Opzioni").Text
                },
            };
            BtnPreview.Content = mTextItemPreview.Text;
            if (!WpfUtility.IsDesignMode(this))
            {
                // Created here, before any item container can bind it.
                RemoveAttachment = new RoutedUICommand("Rimuovi allegato", "RemoveAttachment", typeof(EditEMailDialog));
                LbxAttachments.SelectionChanged += LbxAttachments_SelectionChanged;
                MailOptionList.ItemsSource = menu;
                MailOptionList.SelectionChanged += MailOptionList_SelectionChanged;
                // Set after the handler is attached, so the handler runs and the Mail editor is
                // shown first.
                MailOptionList.SelectedIndex = 0;
                ((IControlBinding)this.templateBrowser).IsDataBindingInitialized = true;
                this.templateBrowser.BrowserFilter += TemplateBrowser_BrowserFilter;
                // The only place mParentWindow is assigned.
                mParentWindow = Window.GetWindow(this) as WindowBase;
            }
        }


        #endregion
        #region Attachments

        /// <summary>
        /// Kept in step with the list selection by LbxAttachments_SelectionChanged; the remove
        /// command acts on it.
        /// </summary>
        public EMailFileWrapper SelectedAttachment { get; set; }
        public RoutedUICommand RemoveAttachment { get; private set; }

        /// <summary>
        /// Lets attachments clicked in the preview dialog open the same way as a double-click does.
        /// </summary>
        private void PreviewControl_AttachmentClicked(object sender, EmailFileArg e)
        {
            OpenAttachment(e.File);
        }

        /// <summary>
        /// With a generic template, only templates whose ItemName starts with "Root" are offered.
        /// Otherwise, when mItemName is "Order", only those starting with "Order" are offered. With
        /// neither, or with no entity, no filter is added.
        /// </summary>
        void TemplateBrowser_BrowserFilter(object sender, BrowserFilterArg e)
        {
            if (this.RedactedEMail != null)
            {
                if (this.RedactedEMail.UseGenericTemplate)
                {
                    e.Filters.Add(new DataParameter("ItemName", "ItemName", null, DataType.String, Operator.StartsWith, "Root"));
                }
                else if (!String.IsNullOrEmpty(mItemName))
                {
                    e.Filters.Add(new DataParameter("ItemName", "ItemName", null, DataType.String, Operator.StartsWith, mItemName));
                }
            }
        }

        private void LbxAttachments_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SelectedAttachment = this.LbxAttachments.SelectedItem as EMailFileWrapper;
        }

        /// <summary>
        /// Runs once per rebuild: it detaches itself once containers exist and selects the first
        /// item. It then queues the rest at Background priority, so it runs after pending layout.
        /// That part scrolls to and focuses the first container and binds the remove command on
        /// every container. An empty list gets focus itself.
        /// </summary>
        void LbxAttachments_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            void action()
            {
                if (LbxAttachments.Items.Count > 0)
                {
                    var listBoxitem = LbxAttachments.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                    LbxAttachments.ScrollIntoView(listBoxitem.DataContext);
                    listBoxitem.Focus();
                    for (var i = 0; i < LbxAttachments.Items.Count; i++)
                    {
                        listBoxitem = LbxAttachments.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                        // BindRemoveCommandToButton ignores null, which ContainerFromIndex returns
                        // for containers not generated.
                        BindRemoveCommandToButton(sender, listBoxitem);
                    }
                }
                else
                {
                    LbxAttachments.Focus();
                }
            }
            if (LbxAttachments.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                LbxAttachments.ItemContainerGenerator.StatusChanged -= LbxAttachments_ItemContainerGenerator_StatusChanged;
                if (LbxAttachments.Items.Count > 0)
                {
                    this.LbxAttachments.SelectedIndex = 0;
                }
                this.Dispatcher.SafeBeginInvoke(action, System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
            }
        }
        #endregion

        #region IControlDialog Interface

        /// <summary>
        /// Cancel by default; set to OK only by a successful send, before ChildResult is raised.
        /// </summary>
        public UserMessageResult Result { get; set; }

        public TextItem SenderTextItem { get; set; } = new TextItem("A");
        public TextItem CCTextItem { get; set; } = new TextItem("Cc");
        public TextItem BCCTextItem { get; set; } = new TextItem("Ccn");
        public TextItem SubjectTextItem { get; set; } = new TextItem("Oggetto");
        /// <summary>
        /// A new TextItem on every read; shown as the title when the host opens this control.
        /// </summary>
        public TextItem Caption
        {
            get
            {
                return new TextItem("Posta elettronica");
            }
        }


        /// <summary>
        /// Supplied by the host; both buttons report through ChildResult, so it must be set before
        /// either is clicked.
        /// </summary>
        public IResult ParentContainer { get; set; }

        /// <summary>
        /// A null or empty subject needs a Yes in the confirmation before sending, and No just
        /// returns. An error from the message box is shown as a message.
        /// </summary>
        private void BtnSend_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(RedactedEMail.Subject))
            {
                mParentWindow.ShowUserMessage(new TextItem("Non è stato definito l'oggetto della mail.\nVuoi procedere con l'invio?"), UserMessageButton.YesNo, (result) =>
                {
                    if (result == UserMessageResult.Yes)
                    {
                        SendMailCore();
                    }
                }, (ex) =>
                {
                    mParentWindow.ShowUserMessage(ex, () => { });
                });
                return;
            }
            SendMailCore();
        }

        /// <summary>
        /// Collects the messages from parsing the send-time text and from the entity's own
        /// validation. Each message is routed to its field, and "Address" marks all three address
        /// boxes. On errors a summary is shown and Result is left unchanged. Otherwise inline
        /// images are embedded in the HTML and the editor is disposed. Result is set to OK before
        /// ChildResult becomes true, so the host already sees OK.
        /// </summary>
        private void SendMailCore()
        {
            var messages = new MessageList();
            messages.AddRange(RedactedEMail.SetDelayTime(txtSendTime.Text));
            RedactedEMail.CheckIsValid(messages);
            if (messages.HasErrors)
            {
                foreach (MessageItem message in messages)
                {
                    switch (message.Property)
                    {
                        case "To":
                            TxtTo.ErrorMessage = message.Text;
                            break;
                        case "Cc":
                            TxtCc.ErrorMessage = message.Text;
                            break;
                        case "Bcc":
                            TxtBcc.ErrorMessage = message.Text;
                            break;
                        case "Subject":
                            TxtSubject.ErrorMessage = message.Text;
                            break;
                        case "Html":
                            Editor.ErrorMessage = message.Text;
                            break;
                        case "Address":
                            TxtTo.ErrorMessage = message.Text;
                            TxtCc.ErrorMessage = message.Text;
                            TxtBcc.ErrorMessage = message.Text;
                            break;
                    }
                }
            }
            if (messages.HasErrors)
            {
                mParentWindow.ShowUserMessage(new TextItem("Operazione annullata"), messages);
                return;
            }
            RedactedEMail.Html = HtmlHelper.EmbedImages(RedactedEMail.Html);
            Result = UserMessageResult.OK;
            if (Editor != null)
            {
                ((IDisposable)Editor).Dispose();
            }
            ParentContainer.ChildResult = true;
        }

        /// <summary>
        /// Mirrors the send path without validation: Result becomes Cancel, the editor is disposed
        /// and ChildResult is set to false.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = UserMessageResult.Cancel;
            if (Editor != null)
            {
                ((IDisposable)Editor).Dispose();
            }
            ParentContainer.ChildResult = false;
        }


        private void LbxAttachments_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var listBox = (ListBox)sender;
            // trova il ListBoxItem che contiene i dati del FileInfo selezionato
            var element = (IInputElement)listBox.InputHitTest(e.GetPosition(listBox));
            // Walks up from the hit element until a ListBoxItem is found; reaching the list box
            // itself ends the walk with nothing opened.
            while (element != listBox)
            {
                var listBoxItem = element as ListBoxItem;
                if (listBoxItem != null)
                {
                    var fileWrapper = (EMailFileWrapper)listBoxItem.Content;
                    // solo se allegato DMS
                    var dmsFile = fileWrapper.File as DMSEMailFile;
                    if (dmsFile != null)
                    {
                        // The extension is stored without its dot, e.g. "report.pdf" gives IDDoc
                        // plus "pdf".
                        var fileAttachment = new DMSDocInfo
                        {
                            IDDoc = dmsFile.IDDoc,
                            Name = Path.GetFileName(dmsFile.Name),
                            FileExtension = Path.GetExtension(dmsFile.Name).TrimStart('.'),
                        };

                        SetBusyIndicator();
                        // Downloads the document to a local path, then opens it as a plain file.
                        DMSHelper.GetFile(this.mDmsServiceClient, fileAttachment, this.mParentWindow.CancellationToken, (filePath) =>
                        {
                            UnsetBusyIndicator();
                            OpenAttachment(new EMailFile(Path.GetFileName(filePath), filePath));
                        }, (ex) =>
                        {
                            UnsetBusyIndicator();
                            this.mServiceExceptionHandler(ex);
                        });
                        return;
                    }
                    var file = fileWrapper.File as TemplateEMailFile;
                    if (file != null)
                    {
                        SetBusyIndicator();
                        // Template attachments come back as content, and are opened from memory
                        // through OpenAttachment.
                        mMailServiceClient.ReadTemplateAttachmentAsync(file, (fileContent) =>
                        {
                            UnsetBusyIndicator();
                            OpenAttachment(new EMailFile(Path.GetFileName(file.Name), fileContent));
                        }, (ex) =>
                        {
                            UnsetBusyIndicator();
                            this.mServiceExceptionHandler(ex);
                        });
                    }
                    else
                    {
                        var mailFile = fileWrapper.File as EMailFile;
                        if (mailFile != null)
                        {
                            OpenAttachment(mailFile);
                        }
                    }
                    break;
                }
                element = (IInputElement)VisualTreeHelper.GetParent((DependencyObject)element);
            }
        }

        /// <summary>
        /// If the content is in memory and the original path is missing or gone, executable names
        /// are refused. The bytes go to a temp file, which is renamed to the attachment's name in
        /// the temp folder, replacing any file already there, and is tracked for deletion. If the
        /// original file exists, it is opened in place unless its extension is executable. With
        /// neither content nor path nothing opens, and Process.Start failures are swallowed.
        /// </summary>
        private void OpenAttachment(EMailFile file)
        {
            string filePath = file.OriginalPath;
            if (file.FileContent != null && (string.IsNullOrEmpty(file.OriginalPath) || !File.Exists(file.OriginalPath)))
            {
                string name = Path.GetFileName(file.Name);
                if (IsExecutableExtension(name))
                {
                    return;
                }
                filePath = Path.GetTempFileName();
                File.WriteAllBytes(filePath, file.FileContent);
                string fileName = Path.Combine(Path.GetDirectoryName(filePath), name);
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                File.Move(filePath, fileName);
                filePath = fileName;
                mCreatedFilePreviews.Add(filePath);
            }
            else if (!string.IsNullOrEmpty(file.OriginalPath))
            {
                if (IsExecutableExtension(file.OriginalPath))
                {
                    return;
                }
            }
            try
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    System.Diagnostics.Process.Start(filePath);
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool IsExecutableExtension(string path)
        {
            // Compares the lowercased extension against a fixed list: "Setup.EXE" gives ".exe" and
            // is blocked, while a name with no extension gives "" and is allowed.
            var extension = (Path.GetExtension(path) ?? string.Empty).ToLower();
            return new[] { ".bat", ".exe", ".cmd", ".com", ".scr", ".pif", ".msi", ".msp", ".ps1", ".vbs", ".vbe", ".js", ".jse", ".wsf", ".wsh", ".hta", ".cpl", ".reg", ".lnk", ".jar" }.Contains(extension);
        }

        /// <summary>
        /// Hides all three panels first, then shows the one named by the selected entry; no
        /// selection leaves all hidden.
        /// </summary>
        private void MailOptionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Editor.Visibility = Visibility.Hidden;
            pnlAttachment.Visibility = Visibility.Hidden;
            pnlLayout.Visibility = Visibility.Hidden;

            var item = MailOptionList.SelectedItem as EditEmailDialogMenuItem;
            if (item is null) return;

            switch (item.Name)
            {
                case "MAIL":
                    {
                        Editor.Visibility = Visibility.Visible;
                        break;
                    }

                case "ATTACHMENTS":
                    {
                        pnlAttachment.Visibility = Visibility.Visible;
                        break;
                    }

                case "OPTIONS":
                    {
                        pnlLayout.Visibility = Visibility.Visible;
                        break;
                    }

                default:
                    break;
            }
        }

        /// <summary>
        /// Both busy helpers marshal to the UI thread, so service callbacks on other threads can
        /// call them.
        /// </summary>
        private void SetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                busyIndicator.IsBusy = true;
            }, CancellationToken);
        }

        private void UnsetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                busyIndicator.IsBusy = false;
            }, CancellationToken);
        }

        /// <summary>
        /// Swaps the editor's web browser for its screenshot while the preview is open. It swaps
        /// back both on close and on error, and the click handler is detached on close.
        /// </summary>
        private void BtnPreview_Click(object sender, RoutedEventArgs e)
        {
            Editor.SwapWebBrowserToScreenshot();
            EmailPreviewDialog dialog = new EmailPreviewDialog();
            dialog.Init(this.RedactedEMail);
            dialog.AttachmentClicked += PreviewControl_AttachmentClicked;

            this.mParentWindow.ShowChildWindowAsync(dialog, dialog.Caption, () =>
            {
                dialog.AttachmentClicked -= PreviewControl_AttachmentClicked;
                Editor.SwapScreenshotToWebBrowser();
            }, (ex) =>
            {
                this.mParentWindow?.ShowUserMessage(ex);
                Editor.SwapScreenshotToWebBrowser();
            });
        }

        #region Commands

        /// <summary>
        /// The command's source element carries the wrapper as DataContext. Selecting it fires
        /// SelectionChanged, which updates SelectedAttachment before ExecuteActionAsync reads it.
        /// The Delete key on the item raises the same command, and availability comes from
        /// CommandCanExecute.
        /// </summary>
        private void BindRemoveCommandToButton(object sender, ListBoxItem item)
        {
            if (item is null) return;

            item.CommandBindings.Add(new CommandBinding(this.RemoveAttachment, (obj, arg) =>
            {
                // busy indicator
                this.SetBusyIndicator();

                // action
                var wrapper = (arg.OriginalSource as FrameworkElement).DataContext as EMailFileWrapper;
                LbxAttachments.SelectedItem = wrapper;

                this.UnsetBusyIndicator();

                CommandExecuted(sender, arg);
            }, CommandCanExecute));

            item.InputBindings.Add(new InputBinding(this.RemoveAttachment, new KeyGesture(Key.Delete)));
        }

        /// <summary>
        /// Maps the command to its action name; the callback does nothing.
        /// </summary>
        private void CommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // action
            string action = RibbonHelper.GetActionFromCommand(e.Command);
            ExecuteActionAsync(action, () => { });
        }

        /// <summary>
        /// Any exception while deciding availability disables the command and is passed to the
        /// handler when one is set.
        /// </summary>
        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                string action = RibbonHelper.GetActionFromCommand(e.Command);
                e.CanExecute = this.AllowAction(action);
            }
            catch (Exception ex)
            {
                foreach (CommandBinding binding in this.CommandBindings)
                {
                    binding.CanExecute -= CommandCanExecute;
                }
                e.CanExecute = false;

                if (this.mServiceExceptionHandler != null)
                {
                    this.mServiceExceptionHandler.Invoke(ex);
                }
            }
        }

        /// <summary>
        /// Checks disposal before anything else, and only then reads mParentWindow, which Dispose
        /// clears. Actions are refused without an entity or while the window's busy indicator runs.
        /// RemoveAttachment follows BtnAddFile.IsEnabled, which the first Init clears in read-only
        /// mode.
        /// </summary>
        private bool AllowAction(string action)
        {
            // GENERIC
            if (mDisposed || this.CancellationToken.IsCancellationRequested)
            {
                return false;
            }
            var busyIndicatorRunning = this.Dispatcher.SafeInvoke(() => this.IsBusyIndicatorRunning(), this.CancellationToken);
            if (this.mParentWindow.CancellationToken.IsCancellationRequested || RedactedEMail == null || busyIndicatorRunning)
            {
                return false;
            }

            switch (action)
            {
                case "RemoveAttachment":
                    return BtnAddFile.IsEnabled;
                default:
                    return false;
            }
        }

        private bool IsBusyIndicatorRunning()
        {
            return this.mParentWindow.IsBusyIndicatorRunning();
        }

        /// <summary>
        /// Removal needs a Yes in the confirmation. The file is marked Deleted and dropped from
        /// both lists, then the old index is reselected, clamped to the last item: removing index 2
        /// of 3 selects min(1, 2) = 1. Removing the only item selects -1, which clears the
        /// selection. The callback runs after either answer.
        /// </summary>
        private void ExecuteActionAsync(string action, Action callback)
        {
            try
            {
                if (this.mParentWindow.CancellationToken.IsCancellationRequested || RedactedEMail == null)
                {
                    return;
                }

                switch (action)
                {
                    case "RemoveAttachment":
                        mParentWindow.ShowUserMessage(new TextItem("Il file '{0}' sarà rimosso dagli allegati. Vuoi procedere?", -1, SelectedAttachment.Name), UserMessageButton.YesNo, (result) =>
                        {
                            if (result == UserMessageResult.Yes)
                            {
                                var collection = GetWrappedFiles();
                                var index = collection.IndexOf(SelectedAttachment);
                                var selectedWrapper = this.SelectedAttachment;
                                selectedWrapper.File.State = EntityState.Deleted;
                                collection.Remove(selectedWrapper);
                                RedactedEMail.AttachmentFiles.Remove(selectedWrapper.File);
                                this.LbxAttachments.SelectedIndex = Math.Min(collection.Count - 1, index);
                            }
                            callback();
                        }, this.mServiceExceptionHandler);
                        break;
                    default:
                        callback();
                        break;
                }
            }
            catch (Exception ex)
            {
                this.mServiceExceptionHandler(ex);
            }
        }
        #endregion

        #endregion
        #region IDisposable

        #region Fields

        /// <summary>
        /// Receives service, dialog and command failures; set by either Init.
        /// </summary>
        private Action<Exception> mServiceExceptionHandler;
        /// <summary>
        /// Set only at the end of Dispose; it makes Dispose run once and AllowAction refuse
        /// everything afterwards.
        /// </summary>
        private bool mDisposed;

        #endregion

        /// <summary>
        /// Runs once. It first clears the per-item command and input bindings, then drops
        /// references and detaches handlers. The entity is detached before the DataContext is
        /// cleared, because RedactedEMail reads the DataContext. Buttons are disposed and the
        /// template is removed. Last, temporary preview files are deleted, ignoring any that cannot
        /// be, e.g. one still open in a viewer.
        /// </summary>
        public void Dispose()
        {
            if (mDisposed)
            {
                return;
            }
            //Visual Tree
            for (int index = 0; index < LbxAttachments.Items.Count; index++)
            {
                ListBoxItem item = LbxAttachments.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                if (item != null)
                {
                    item.CommandBindings.Clear();
                    item.InputBindings.Clear();
                }
            }

            // With mParentWindow cleared, the CancellationToken property returns None from here
            // on.
            mMailServiceClient = null;
            mSourceEntity = null;
            mMailCompositionDelegate = null;
            mParentWindow = null;
            if (this.RedactedEMail != null)
            {
                this.RedactedEMail.PropertyChanged -= MailEntity_PropertyChanged;
            }
            templateBrowser.BrowserFilter -= TemplateBrowser_BrowserFilter;
            this.LbxAttachments.SelectionChanged -= LbxAttachments_SelectionChanged;
            this.VisualTreeRemoveAllEventHandlers();
            BindingOperations.ClearAllBindings(this);
            this.CommandBindings.Clear();
            this.BtnSend.Dispose();
            this.BtnCancel.Dispose();
            this.BtnAddFile.Dispose();
            this.BtnAddCardAttachment.Dispose();
            this.BtnAddDmsDocument.Dispose();
            this.DataContext = null;
            this.Template = null;
            foreach (string item in mCreatedFilePreviews)
            {
                try
                {
                    File.Delete(item);
                }
                catch
                {
                }
            }
            mDisposed = true;
        }
        #endregion
    }
    #endregion
}
