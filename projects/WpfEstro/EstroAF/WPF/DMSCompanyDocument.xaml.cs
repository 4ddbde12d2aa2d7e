/*
 * Drives a WPF window that reads, edits, uploads, saves, deletes, prints, shows and sends to a
 * sign book a single company document entity through DMS service calls. Actions come in through
 * AllowAction, which enables each action name based on entity permissions, file presence and two
 * dirty flags, and through ExecuteActionOnManagerAsync, which sends them to the matching private
 * routine. ReadEntityAsync is the central refresh path: it unhooks change listeners, reads either
 * by mCurrentIdDoc or a new document, rebinds, refills the class and metadata lists, updates the
 * viewer, read-only state and drop target, clears the dirty flags and rehooks listeners. A file
 * picked in a dialog or dropped on the document panel goes through NewCompanyDocumentCore into an
 * Added entity before any save. The save and sign-book paths both check required fields in the
 * static controls and in the dynamically generated metadata editors before calling the service.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for DMSCompanyDocument.xaml
    /// </summary>
    public partial class DMSCompanyDocument : ItemWindowBase
    {
        /// <summary>
        /// Set when a metadata item raises a DataValue change, or when a class change reloads the
        /// metadata; together with mEntityValueChanged it marks unsaved edits, and both are cleared
        /// on each read.
        /// </summary>
        private bool mMetadataValueChanged = false;
        /// <summary>
        /// Set by any PropertyChanged raised by the entity itself, whatever the property name.
        /// </summary>
        private bool mEntityValueChanged = false;
        /// <summary>
        /// Id of the document to read; 0 makes ReadEntityAsync ask the service for a new document
        /// instead. Save, the sign-book return, delete and PrepareNewEntity reset it to 0, and
        /// NewAttachment is allowed only while it is 0.
        /// </summary>
        private int mCurrentIdDoc = 0;
        /// <summary>
        /// Guards Dispose so that unhooking the handlers and disposing the service client happen
        /// only once.
        /// </summary>
        private bool mDisposed = false;
        /// <summary>
        /// Bytes per KB: Size is kept in KB, and MaxFileSize (MB) times this gives KB.
        /// </summary>
        private const int sSizeDivider = 1024;

        /// <summary>
        /// Typed view of ajf used for the document read calls; the explicit cast throws
        /// InvalidCastException if ajf holds another type, and yields null once Dispose has cleared
        /// ajf.
        /// </summary>
        private DMSCompanyDocumentServiceClient ServiceClient => (DMSCompanyDocumentServiceClient)ajf;

        public DMSCompanyDocument()
        {
            this.InitializeComponent();

            // Stores BindingActionRoutine in the inherited delegate field; the routine marks any
            // bindable control it is given as binding-initialized.
            mBindingActionDelegate = BindingActionRoutine;
        }

        /// <summary>
        /// Sets which document the next read loads (0 for a new one) and brings the window up on
        /// the UI thread: a minimized window is restored and activated, otherwise it is shown. The
        /// id is stored before the dispatch, and this method does not start a read itself.
        /// </summary>
        public void ShowItem(int idDoc = 0)
        {
            this.mCurrentIdDoc = idDoc;

            Dispatcher.SafeInvoke(() =>
            {
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                    this.Activate();
                }
                else
                {
                    this.Show();
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Flags an element as having its data binding initialized when it implements
        /// IControlBinding or IListBinding; an element implementing both is flagged through both
        /// interfaces, and other elements are left alone.
        /// </summary>
        private void BindingActionRoutine(FrameworkElement parent, FrameworkElement element, object param)
        {
            var binding = element as IControlBinding;
            if (binding != null)
            {
                binding.IsDataBindingInitialized = true;
            }

            var listBinding = element as IListBinding;
            if (listBinding != null)
            {
                listBinding.IsDataBindingInitialized = true;
            }
        }

        /// <summary>
        /// Creates the document service client with the window's cancellation token and exception
        /// handler. Outside the designer, it then applies the DMS list styles to the metadata list
        /// and locks the two status combos read-only.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            SetServiceManager(new DMSCompanyDocumentServiceClient(CancellationToken, ServiceExceptionHandler));

            if (!WpfUtility.IsDesignMode(this))
            {
                lstMetadata.Style = this.SafeFindResource<Style>("DMSWindowListStyle", false);
                lstMetadata.ItemContainerStyle = this.SafeFindResource<Style>("DMSClassTagItemStyle", false);
                cbxStatoConservazioneType.IsReadOnly = true;
                cbxStatoPraticaSignBookType.IsReadOnly = true;
            }
        }

        /// <summary>
        /// After the template is applied, file drop is set up only outside the designer, while
        /// themed colours are applied in every case.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                EnsureAllowDropOnDocumentPanel();
            }
            EnsureVisualState(); //Must be executed after EnsureAllowDropOnDocumentPanel
        }

        /// <summary>
        /// Indica sul panel di visualizzazione del documento se è possibile eseguire il drop (ctrl di upload) del documento
        /// </summary>
        private void EnsureAllowDropOnDocumentPanel()
        {
            // Starts from a disabled, unhooked state on each call, so repeated calls leave at most
            // one Drop subscription from this method.
            documentVisualPanel.AllowDrop = false;
            documentVisualPanel.Drop -= DocumentVisualPanel_Drop;

            DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();
            // Drop is enabled only for a new (Added) entity that has no client file yet; a null or
            // stored entity leaves the panel disabled.
            if (entity != null && entity.State == EntityState.Added)
            {
                if (string.IsNullOrEmpty(entity.ClientFilePath))
                {
                    documentVisualPanel.AllowDrop = true;
                    documentVisualPanel.Drop += DocumentVisualPanel_Drop;
                }
            }
        }

        /// <summary>
        /// Takes the first path from a Windows file drop. A folder is refused with a message, while
        /// a file goes through the same NewCompanyDocumentCore path as the open-file dialog.
        /// Command states are re-queried afterwards so the toolbar reflects the new entity.
        /// </summary>
        private void DocumentVisualPanel_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("FileDrop"))
            {
                //Nel caso di multiselect prendo il primo, ma tanto multiselect è sempre false.
                string fileName = (e.Data.GetData("FileDrop") as string[]).FirstOrDefault();
                // An empty drop list gives null from FirstOrDefault, which skips straight to the
                // command re-query.
                if (fileName != null)
                {
                    if ((File.GetAttributes(fileName) & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        ShowUserMessage(new MessageItem("Selezionare un file.", -1));
                        return;
                    }
                    else
                    {
                        NewCompanyDocumentCore(fileName);
                    }
                }

                // Reached for files and empty drops; the folder case returns before this point.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Decides whether each named action is enabled. With no entity loaded, every action is
        /// denied, including those the base class would handle.
        /// </summary>
        protected override bool AllowAction(string action)
        {
            DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();
            if (entity == null)
            {
                return false;
            }

            switch (action)
            {
                // Save needs insert or modify rights, an unsaved change and a file either on the
                // server (FileLink) or on the client (ClientFilePath). For example, a stored
                // document with CanModify true, FileLink set and only a metadata value edited can
                // be saved.
                case "SaveAttachment":
                    if (entity.CanInsert || entity.CanModify)
                    {
                        if (mMetadataValueChanged || mEntityValueChanged)
                        {
                            return entity.FileLink != null || !string.IsNullOrEmpty(entity.ClientFilePath);
                        }
                    }
                    return false;


                // Cancel only rereads the entity, so it is offered only when there is something to
                // discard and the user may modify.
                case "CancelAttachment":
                    return entity.CanModify && (mMetadataValueChanged || mEntityValueChanged);

                // New is allowed only on the new-document path (mCurrentIdDoc 0) with insert
                // rights, and then either when nothing is dirty or when the entity has no file in
                // either place. For example, with dirty flags set but no FileLink and no
                // ClientFilePath, picking a file is still allowed.
                case "NewAttachment":
                    return mCurrentIdDoc == 0 && entity.CanInsert && (!mMetadataValueChanged && !mEntityValueChanged || (entity.FileLink == null && string.IsNullOrEmpty(entity.ClientFilePath)));

                // Show and print both need open rights and a file in either location.
                case "ShowAttachment":
                case "PrintAttachment":
                    return entity.CanOpen && (!string.IsNullOrEmpty(entity.ClientFilePath) || entity.FileLink != null);

                // Same rule as show, plus a licence check through LicenseHelper.
                case "SignBookAttachment":
                    return LicenseHelper.IsEnabled(91) && entity.CanOpen && (!string.IsNullOrEmpty(entity.ClientFilePath) || entity.FileLink != null);

                // Delete needs a server-side FileLink, so a new document that has not been saved
                // cannot be deleted.
                case "Delete":
                    return entity.CanDelete && entity.FileLink != null;

                default:
                    return base.AllowAction(action);
            }
        }

        /// <summary>
        /// Routes enabled actions to their routines. Nothing runs, and callback is not invoked,
        /// once cancellation is requested or when there is no UI manager or entity. Unrecognised
        /// actions go to the base class.
        /// </summary>
        protected override void ExecuteActionOnManagerAsync(string action, System.Action callback)
        {
            if (CancellationToken.IsCancellationRequested || mUIManager == null || mUIManager.Entity == null)
            {
                return;
            }

            switch (action)
            {
                case "SaveAttachment":
                    SaveCompanyDocument(callback);
                    break;

                case "CancelAttachment":
                    CancelCompanyDocument(callback);
                    break;

                case "NewAttachment":
                    NewCompanyDocument(callback);
                    break;

                case "PrintAttachment":
                    PrintCompanyDocument(callback);
                    break;

                case "ShowAttachment":
                    ShowCompanyDocument(callback);
                    break;

                case "Delete":
                    DeleteCompanyDocument(callback);
                    break;

                case "SignBookAttachment":
                    SignBookShowModal(callback);
                    break;

                default:
                    base.ExecuteActionOnManagerAsync(action, callback);
                    break;
            }

        }

        /// <summary>
        /// Checks required fields the same way SaveCompanyDocument does, saves the entity, then
        /// opens the CreazionePraticaSignBook modal with the document and class ids, and finally
        /// rereads. Validation failures and service error results invoke callback, while thrown
        /// exceptions go to ServiceExceptionHandler without invoking it.
        /// </summary>
        private void SignBookShowModal(System.Action callback)
        {
            SetBusyIndicator(-1);
            DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();

            //Ricontrollo tutti i campi richiesti altrimenti evidenzio i controlli di nuova aggiunta
            MessageList requiredMsgList = new MessageList();
            // Class 0 is the "Nessuna" entry added by FillClassesAndMetadata, so it counts as no
            // class chosen.
            if (Convert.ToInt32(cbxClass.DataValue) == 0)
            {
                //Inserisco un controllo fittizio per evidenziare la combo se vuota
                requiredMsgList.Add(new MessageItem("Indicare una classe di appartenenza", -1, MessageType.Error));
            }
            // Walks every child of the main container and adds an error for each required bindable
            // control left empty.
            WindowUtility.RecursiveActionOnChildren(mMainContainer, CompanyDocumentRequiredField, requiredMsgList);

            //Eseguo lo stesso controllo anche nei metadati visto che la top list opera generando i controlli dinamicamente
            for (int i = 0; i < lstMetadata.Items.Count; i++)
            {
                // ContainerFromIndex returns null for rows with no generated container, so those
                // rows are not checked.
                var listItem = lstMetadata.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (listItem != null)
                {
                    var item = listItem.FindVisualChild<FrameworkElement>(a => a is IControlBinding);
                    CompanyDocumentRequiredField(lstMetadata, item, requiredMsgList);
                }
            }

            if (requiredMsgList.HasErrors)
            {
                UnsetBusyIndicator();
                ShowResultErrors(new ResultEntity(requiredMsgList));
                callback.Invoke();
                return;
            }

            // The modal opens only after a save that returns no errors; an error result shows the
            // service messages and stops here.
            ajf.DMS.SaveCompanyDocumentAsync(entity, (r) =>
            {
                UnsetBusyIndicator();
                if (r.MessageList.HasErrors)
                {
                    ShowUserMessage(new TextItem("Non è possibile salvare il documento aziendale", -1), r.MessageList);
                    callback.Invoke();
                    return;
                }
                GenericParamEntity genericParam = new GenericParamEntity();
                genericParam.Parameters.Add(new DataParameter("IDDoc", DataType.Int, entity.IDDoc));
                genericParam.Parameters.Add(new DataParameter("IDClass", DataType.Int, entity.IDClass));
                ShowModalAsync("CreazionePraticaSignBook", null, null, genericParam, null, false, (modalResult) =>
                {
                    // Resetting the id before the reread means the window then loads a new
                    // document rather than the one just saved.
                    this.mCurrentIdDoc = 0;
                    ReadEntityAsync((ent) =>
                    {
                        callback.Invoke();
                    });
                }, (ex) => ServiceExceptionHandler(ex));
            }, ex => { UnsetBusyIndicator(); ServiceExceptionHandler(ex); });
        }

        /// <summary>
        /// Reloads the window's entity. Listeners on the current entity are removed first so the
        /// old object stops setting dirty flags. When mCurrentIdDoc is above 0 that document is
        /// read; otherwise the parameterless overload is used.
        /// </summary>
        protected override void ReadEntityAsync(System.Action<AbstractBindableEntity> callback)
        {
            UnsetValuePropertyChanged();

            // Completion handler shared by both read overloads. The UI work is dispatched, while
            // the state fix-up, flag reset and callback run on whatever thread delivers the
            // result.
            Action<DMSCompanyDocumentEntity> onRead = (ent) =>
            {
                Dispatcher.SafeInvoke(() =>
                    {
                        // ReBind runs before the other steps, several of which read the window's
                        // entity through GetEntity rather than ent.
                        ReBind(ent);
                        FillClassesAndMetadata(ent);
                        EnsureDocumentContent(ent);
                        EnsureReadOnly(ent);
                        EnsureAllowDropOnDocumentPanel();
                    }, CancellationToken);

                // Stored entities are marked Unchanged after reading; an Added entity keeps its
                // state so the drop target and class combo stay in insert mode.
                if (ent.State != EntityState.Added)
                {
                    ent.State = EntityState.Unchanged;
                }
                // The flags are cleared before the listeners are rehooked, so the rebinding itself
                // does not count as a user edit.
                mMetadataValueChanged = false;
                mEntityValueChanged = false;

                callback.Invoke(ent);

                // Listeners are attached again only after callback, on the UI thread.
                Dispatcher.SafeInvoke(() =>
                     {
                         SetValuePropertyChanged(ent);
                     }, CancellationToken);
            };

            if (mCurrentIdDoc > 0)
            {
                ServiceClient.DMS.ReadCompanyDocumentAsync(mCurrentIdDoc, onRead);
            }
            else
            {
                ServiceClient.DMS.ReadCompanyDocumentAsync(onRead);
            }
        }

        /// <summary>
        /// Visualizza il documento nel panel solo se è presente un file sul server o sul client
        /// </summary>
        /// <param name="ent"></param>
        private void EnsureDocumentContent(DMSCompanyDocumentEntity ent)
        {
            if (ent.FileLink == null && string.IsNullOrEmpty(ent.ClientFilePath))
            {
                documentVisual.Content = null;
            }
            else
            {
                documentVisual.Content = ent;
            }
        }

        /// <summary>
        /// I controlli di Input sono readonly finché il documento non ha un file, né sul server né sul client
        /// </summary>
        /// <param name="ent"></param>
        private void EnsureReadOnly(DMSCompanyDocumentEntity ent = null)
        {
            // Falls back to the window's entity when none is passed; with no entity at all,
            // isReadOnly stays true.
            var entity = ent != null ? ent : GetEntity<DMSCompanyDocumentEntity>();
            bool isReadOnly = true;
            if (entity != null)
            {
                isReadOnly = entity.FileLink == null && string.IsNullOrEmpty(entity.ClientFilePath);
            }

            Dispatcher.SafeInvoke(() =>
            {
                txtName.IsReadOnly = isReadOnly;
                txtDescription.IsReadOnly = isReadOnly;
                txtFreeTags.IsReadOnly = isReadOnly;
                // The class combo follows a different rule: it is editable only while the entity
                // is new, so a stored document's class cannot be changed here.
                cbxClass.IsReadOnly = entity.State != EntityState.Added;
            }, CancellationToken);
        }

        /// <summary>
        /// Imposta pe rla prima voglta tutte le liste di classes e metadata utilizzando le collection della entity inizializzata in precedenza
        /// </summary>
        /// <param name="entity"></param>
        private void FillClassesAndMetadata(DMSCompanyDocumentEntity entity)
        {
            Dispatcher.SafeInvoke(() =>
            {
                // SelectionChanged is detached while the source and the selected value are set, so
                // filling the combo does not trigger a metadata reload; it is attached again at
                // the end.
                cbxClass.SelectionChanged -= CbxClass_SelectionChanged;
                EnumCollection<ComboItem> classesList = new EnumCollection<ComboItem>();
                // The value 0 "Nessuna" entry is always first, so the combo is enabled only when
                // at least one real class follows it.
                classesList.Add(new ComboItem { Value = 0, Text = "Nessuna" });
                foreach (var item in entity.ClassList)
                {
                    classesList.Add(new ComboItem { Value = item.IDClass, Text = item.Description });
                }
                cbxClass.IsEnabled = classesList.Count > 1;
                cbxClass.ItemsSource = classesList;
                cbxClass.DataValue = entity.IDClass;
                SetMetadataList(entity.MetadataList);
                cbxClass.SelectionChanged += CbxClass_SelectionChanged;
            }, CancellationToken);
        }

        /// <summary>
        /// Points the window's entity at the given metadata list, skipping the assignment when it
        /// is already the same instance, and shows the list in the list box. StatusChanged is
        /// removed and then added again, so only one subscription waits for the containers of this
        /// source.
        /// </summary>
        private void SetMetadataList(List<DMSCompanyDocumentMetadata> values)
        {
            var baseEntity = GetEntity<DMSCompanyDocumentEntity>();
            if (baseEntity != null && baseEntity.MetadataList != values)
            {
                baseEntity.MetadataList = values;
            }

            lstMetadata.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            lstMetadata.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            lstMetadata.ItemsSource = values;
        }

        /// <summary>
        /// Once the containers exist, each row's first IControlBinding control is marked
        /// binding-initialized. An ESCode editor also gets its ViewName from the row's metadata
        /// ControlSource. Rows still without a container are skipped.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (lstMetadata.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Unsubscribing here means later status changes are ignored until SetMetadataList
                // hooks the handler again.
                lstMetadata.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                //Forzo i binding in quanto il mini loop che instatia i controlli secondo i metadati è scritto male in quanto
                //nel Costructor=>ESList non si ha ancora la binding inizializzata ma si costrino
                for (int i = 0; i < lstMetadata.Items.Count; i++)
                {
                    var listItem = lstMetadata.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                    if (listItem != null)
                    {
                        var editor = listItem.FindVisualChild<Control>(c => c is IControlBinding) as IControlBinding;
                        if (editor != null)
                        {
                            editor.IsDataBindingInitialized = true;
                            ESCode esCode = editor as ESCode;
                            if (esCode != null)
                            {
                                // Each container's DataContext is the DMSCompanyDocumentMetadata
                                // item it displays.
                                esCode.ViewName = (listItem.DataContext as DMSCompanyDocumentMetadata).ControlSource;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changing the class drops the listeners, then either clears the metadata list (class 0)
        /// or fetches the metadata for the new class and document. When the result arrives, the
        /// list is replaced, the metadata flag is set so Save can be enabled, and the listeners are
        /// rehooked. With class 0, the listeners stay off until the next read.
        /// </summary>
        private void CbxClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();
            UnsetValuePropertyChanged();
            if (entity.IDClass == 0)
            {
                lstMetadata.ItemsSource = null;
                return;
            }
            ajf.DMS.GetCompanyDocumentMetadataAsync(entity.IDClass, entity.IDDoc, (values) =>
            {
                Dispatcher.SafeInvoke(() =>
                {
                    SetMetadataList(values);
                    mMetadataValueChanged = true;
                    SetValuePropertyChanged(GetEntity<DMSCompanyDocumentEntity>());
                }, CancellationToken);
            });
        }

        /// <summary>
        /// Hooks Value_PropertyChanged on the entity and on each of its metadata items; a null
        /// entity or an empty list is skipped. Callers unhook first with UnsetValuePropertyChanged
        /// so the handler is not attached twice.
        /// </summary>
        private void SetValuePropertyChanged(DMSCompanyDocumentEntity entity)
        {
            if (entity == null)
                return;

            entity.PropertyChanged += Value_PropertyChanged;
            if (entity.MetadataList != null && entity.MetadataList.Count > 0)
            {
                foreach (DMSCompanyDocumentMetadata item in entity.MetadataList)
                {
                    item.PropertyChanged += Value_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Removes the handler from the window's current entity and from each item in its current
        /// MetadataList; with no entity it does nothing.
        /// </summary>
        private void UnsetValuePropertyChanged()
        {
            DMSCompanyDocumentEntity baseEntity = GetEntity<DMSCompanyDocumentEntity>();
            if (baseEntity == null)
                return;

            baseEntity.PropertyChanged -= Value_PropertyChanged;
            if (baseEntity.MetadataList != null && baseEntity.MetadataList.Count > 0)
            {
                foreach (DMSCompanyDocumentMetadata item in baseEntity.MetadataList)
                {
                    item.PropertyChanged -= Value_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Metadata items count only when DataValue changes, while any property change on the
        /// entity, whatever its name, sets the entity flag.
        /// </summary>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is DMSCompanyDocumentMetadata)
            {
                if (e.PropertyName == "DataValue")
                {
                    mMetadataValueChanged = true;
                }
            }
            if (sender is DMSCompanyDocumentEntity)
            {
                mEntityValueChanged = true;
            }
        }

        /// <summary>
        /// Per-element check used by both the recursive walk and the metadata loops. A required
        /// bindable control whose bound value is null, or equal to the default DBHelper gives for
        /// the value's runtime type, adds an error naming the control's Description. A null
        /// element, as when a metadata row has no bindable child, is ignored.
        /// </summary>
        private void CompanyDocumentRequiredField(FrameworkElement parent, FrameworkElement element, object param)
        {
            var binding = element as IControlBinding;
            MessageList requiredMsgList = param as MessageList;

            if (binding != null && binding.IsRequired)
            {
                // GetValue reads the control's own property named by DataPropertyName, not a field
                // of the entity.
                var value = element.GetValue(binding.DataPropertyName);
                if (value == null || value.Equals(DBHelper.GetDefaultValue(value.GetType())))
                {
                    requiredMsgList.Add(new MessageItem("{0} è un valore richiesto", -1, binding.Description, MessageType.Error, binding.Description));
                }
            }
        }

        /// <summary>
        /// Checks the class and required fields, then saves through the DMS service. When the save
        /// returns no errors, it rereads with mCurrentIdDoc reset to 0, so the window moves on to a
        /// new document and callback fires after that read. Validation errors and service error
        /// results clear the busy indicator and invoke callback without rereading.
        /// </summary>
        private void SaveCompanyDocument(System.Action callback)
        {
            SetBusyIndicator(-1);
            DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();

            //Ricontrollo tutti i campi richiesti altrimenti evidenzio i controlli di nuova aggiunta
            MessageList requiredMsgList = new MessageList();
            if (Convert.ToInt32(cbxClass.DataValue) == 0)
            {
                //Inserisco un controllo fittizio per evidenziare la combo se vuota
                requiredMsgList.Add(new MessageItem("Indicare una classe di appartenenza", -1, MessageType.Error));
            }
            WindowUtility.RecursiveActionOnChildren(mMainContainer, CompanyDocumentRequiredField, requiredMsgList);

            //Eseguo lo stesso controllo anche nei metadati visto che la top list opera generando i controlli dinamicamente
            for (int i = 0; i < lstMetadata.Items.Count; i++)
            {
                var listItem = lstMetadata.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (listItem != null)
                {
                    var item = listItem.FindVisualChild<FrameworkElement>(a => a is IControlBinding);
                    CompanyDocumentRequiredField(lstMetadata, item, requiredMsgList);
                }
            }

            if (requiredMsgList.HasErrors)
            {
                UnsetBusyIndicator();
                ShowResultErrors(new ResultEntity(requiredMsgList));
                callback.Invoke();
                return;
            }

            ajf.DMS.SaveCompanyDocumentAsync(entity, (r) =>
            {
                UnsetBusyIndicator();
                if (r.MessageList.HasErrors)
                {
                    ShowUserMessage(new TextItem("Non è possibile salvare il documento aziendale", -1), r.MessageList);
                    callback.Invoke();
                    return;
                }
                this.mCurrentIdDoc = 0;
                ReadEntityAsync((ent) =>
                {
                    callback.Invoke();
                });
            }, ex => { UnsetBusyIndicator(); ServiceExceptionHandler(ex); });
        }

        /// <summary>
        /// Asks for confirmation, then sets the entity state to Deleted and submits it through the
        /// same save call. On success the window closes on the UI thread without invoking callback;
        /// an error result shows the messages and invokes callback. Answering No does nothing
        /// further.
        /// </summary>
        private void DeleteCompanyDocument(System.Action callback)
        {
            ShowUserMessage(new TextItem("Sei sicuro di cancellare?", -1), UserMessageButton.YesNo, (response) =>
            {
                if (response == UserMessageResult.Yes)
                {
                    DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();
                    entity.State = EntityState.Deleted;
                    ajf.DMS.SaveCompanyDocumentAsync(entity, (r) =>
                    {
                        UnsetBusyIndicator();
                        if (r.MessageList.HasErrors)
                        {
                            ShowUserMessage(new TextItem("Non è possibile cancellare il documento aziendale", -1), r.MessageList);
                            callback.Invoke();
                            return;
                        }
                        this.mCurrentIdDoc = 0;

                        Dispatcher.SafeInvoke(() =>
                        {
                            Close();
                        }, CancellationToken);
                    }, ex => { UnsetBusyIndicator(); ServiceExceptionHandler(ex); });
                }
            }, ServiceExceptionHandler, DialogWindowMode.OnlyExternal);
        }

        /// <summary>
        /// Discards edits by rereading with the current mCurrentIdDoc, then recomputes the drop
        /// target again before invoking callback.
        /// </summary>
        private void CancelCompanyDocument(System.Action callback)
        {
            ReadEntityAsync(ent =>
            {
                EnsureAllowDropOnDocumentPanel();
                callback.Invoke();
            });
        }

        /// <summary>
        /// Opens a single-file picker; cancelling leaves the entity untouched and does not invoke
        /// callback.
        /// </summary>
        private void NewCompanyDocument(System.Action callback)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false; //A true va cambiato DocumentVisualPanel_Drop
            if ((bool)dialog.ShowDialog())
            {
                NewCompanyDocumentCore(dialog.FileName);
            }
        }

        /// <summary>
        /// Turns a local file into a pending new document. Empty files are refused before anything
        /// changes. PrepareNewEntity then supplies an Added entity whose fields are filled from the
        /// file and the current user, with ClientFilePath set and FileLink cleared. Name is the
        /// file name without its extension, cut to txtName.MaxLength with a warning when it is
        /// longer.
        /// </summary>
        private void NewCompanyDocumentCore(string fileName)
        {
            FileInfo fi = new FileInfo(fileName);
            //Se è stato fornito un percorso esterno devo leggere il contenuto e mappare il tipo di contenuto nelle proprietà dell'entity
            if (fi.Length == 0)
            {
                MessageList msg = new MessageList();
                msg.Add(new MessageItem("'{0}' è un file vuoto", -1, MessageType.Error, fileName));
                ShowUserMessage(new TextItem("File rifiutati", -1), msg);
                return;
            }

            PrepareNewEntity((newEnt) =>
            {
                DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();

                entity.ItemName = "DMSCompanyDocument";
                //Udo il miei valori temporanei
                entity.IDLink = null;
                entity.Name = Path.GetFileNameWithoutExtension(fileName);
                if (txtName.MaxLength > 0)
                {
                    if (entity.Name.Length > txtName.MaxLength)
                    {
                        entity.Name = entity.Name.Substring(0, txtName.MaxLength);
                        ShowUserMessage(new TextItem("Modifica effettuata", -1), new MessageList(new[] { new MessageItem("Il campo 'Nome' è stato troncato alla lunghezza massima consentita ({0} caratteri)", -1, MessageType.Warning, txtName.MaxLength.ToString()) }));
                    }
                }
                // For example, "report.final.pdf" gives Extension ".pdf" and so FileExtension
                // "PDF", while Name becomes "report.final".
                entity.FileExtension = fi.Extension.Replace(".", "").ToUpper();
                entity.Description = null;
                // Size is in KB with decimals; for example, 1,536 bytes gives 1.5.
                entity.Size = Convert.ToDecimal(fi.Length) / sSizeDivider;
                entity.CreationTime = DateTime.Now;
                entity.CreatedBy = UserContext.Current.User;
                entity.ClientFilePath = fileName;
                entity.FileLink = null;

                //Controllo della dimensione massima del file
                if (entity.MaxFileSize > 0)
                {
                    // MaxFileSize is in MB and is scaled to KB before the comparison. For example,
                    // MaxFileSize 2 gives a 2048 KB limit, so a 3,145,728-byte file (3072 KB) is
                    // refused with an error message.
                    if (entity.Size > (entity.MaxFileSize * sSizeDivider))
                    {
                        MessageList msg = new MessageList();
                        msg.Add(new MessageItem("Il file '{0}' eccede la dimensione massima consentita ({1}MB). ", -1, MessageType.Error, entity.Name, entity.MaxFileSize.ToString()));
                        ShowUserMessage(new TextItem("File rifiutati", -1), msg);
                        return;
                    }
                }
                // Only after the size check passes does the viewer show the entity and do the
                // inputs become editable.
                EnsureDocumentContent(entity);
                EnsureReadOnly(entity);
            });
        }


        /// <summary>
        /// Imposta la window per la creazione di un nuovo oggetto prima di caricare un file. Se la entity corrente è già in inserimento viene riutilizzata,
        /// altrimenti viene letta una nuova entity.
        /// </summary>
        /// <param name="callback"></param>
        private void PrepareNewEntity(System.Action<AbstractBindableEntity> callback)
        {
            // Resetting the id first makes any read here a new-document read.
            this.mCurrentIdDoc = 0;
            DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();
            // An entity already in insert mode is reused, so picking another file overwrites the
            // pending file's fields rather than reading a fresh entity.
            if (entity.State == EntityState.Added)
            {
                callback.Invoke(entity);
            }
            else
            {
                ReadEntityAsync(callback);
            }
        }

        /// <summary>
        /// Asks for confirmation naming the attachment, then prints through DMSHelper with a busy
        /// indicator that is cleared on completion or error. This routine does not invoke callback.
        /// </summary>
        private void PrintCompanyDocument(System.Action callback)
        {
            DMSCompanyDocumentEntity entity = GetEntity<DMSCompanyDocumentEntity>();
            ShowUserMessage(new TextItem("L'allegato '{0}' sarà stampato sulla stampante predefinita.\nSi vuole procedere?", -1, entity.Name), UserMessageButton.YesNo, (r) =>
            {
                if (r == UserMessageResult.Yes)
                {
                    SetBusyIndicator(-1);

                    DMSHelper.Print(ajf, entity, CancellationToken, () =>
                    {
                        UnsetBusyIndicator();
                    }, ex => { UnsetBusyIndicator(); ServiceExceptionHandler(ex); });
                }
            }, ServiceExceptionHandler, DialogWindowMode.OnlyExternal);
        }

        /// <summary>
        /// Opens the document through DMSHelper. On both success and error, clearing the busy
        /// indicator is queued with SafeBeginInvoke rather than awaited; on error, the exception is
        /// then passed to ServiceExceptionHandler. callback is not invoked.
        /// </summary>
        private void ShowCompanyDocument(System.Action callback)
        {
            SetBusyIndicator(-1);

            DMSHelper.Show(ajf, GetEntity<DMSCompanyDocumentEntity>(), CancellationToken, () =>
            {
                Dispatcher.SafeBeginInvoke(() =>
                {
                    UnsetBusyIndicator();
                }, CancellationToken);
            }, ex =>
            {
                Dispatcher.SafeBeginInvoke(() =>
                {
                    UnsetBusyIndicator();
                }, CancellationToken);
                ServiceExceptionHandler(ex);
            });
        }

        /// <summary>
        /// Tells the base window which entity type this window handles.
        /// </summary>
        protected override Type EntityType
        {
            get { return typeof(DMSCompanyDocumentEntity); }
        }

        /// <summary>
        /// Loads saved settings under the key DMSCompanyDocument; when none exist, defaults take
        /// the window's current width and height. The base load then runs with mSettings set in
        /// either case.
        /// </summary>
        protected override void OnSettingsLoad()
        {
            this.mSettings = UserSettings.Current.Load<DMSWindowSettings>("DMSCompanyDocument");
            if (mSettings == null)
            {
                mSettings = new DMSWindowSettings
                {
                    Name = "DMSCompanyDocument",
                    Width = this.Width,
                    Height = this.Height
                };
            }

            base.OnSettingsLoad();
        }

        internal override AbstractServiceClient GetAbstractServiceClient()
        {
            // Returns ajf, which is null after Dispose.
            return ajf;
        }





        #region Visual


        /// <summary>
        /// Utilizzato per ottanere un binding sul Foreground per permettere di avere gli ESText readonly visibili in dark mode
        /// </summary>
        private void EnsureVisualState()
        {
            // Returns without theming until the window is initialized; otherwise both panel
            // backgrounds get the theme's panel brush before the foregrounds are set.
            if (!IsInitialized)
                return;

            BackgroundLeftPanel.Fill = ControlTheme.ThemedResources.PanelBackground;
            BackgroundRightPanel.Fill = ControlTheme.ThemedResources.PanelBackground;

            EnsureForeground();
        }

        private void EnsureForeground()
        {
            // Applies the theme's panel foreground as the description colour of each labelled
            // input, including the two read-only status combos.
            if (!IsInitialized)
                return;

            txtName.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            txtDescription.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            txtFreeTags.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            txtSizeDescription.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            dtCreationTime.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            tmCreationTime.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            txtCreatedBy.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;

            cbxClass.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            cbxStatoConservazioneType.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            cbxStatoPraticaSignBookType.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
        }
        #endregion

        /// <summary>
        /// Runs once. It detaches the class and drop handlers and the value listeners, disposes and
        /// clears ajf, then disposes the base window.
        /// </summary>
        protected override void Dispose()
        {
            if (!mDisposed)
            {
                mDisposed = true;
                cbxClass.SelectionChanged -= CbxClass_SelectionChanged;
                documentVisualPanel.Drop -= DocumentVisualPanel_Drop;
                UnsetValuePropertyChanged();
                if (ajf != null)
                {
                    ajf.Dispose();
                }
                ajf = null;
                base.Dispose();
            }
        }

        /// <summary>
        /// The widget members are empty: no widgets are available, the catalog and config callbacks
        /// are not called, and the config list is empty.
        /// </summary>
        protected override void GetWidgetCatalog(Action<List<WidgetConfig>> callback)
        {
        }

        protected override List<WidgetConfig> GetWidgetConfig()
        {
            return new List<WidgetConfig>();
        }

        protected override void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback)
        {
        }

        protected override bool HaveWidgetsAvailable()
        {
            return false;
        }

        protected override void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback)
        {
        }

        protected override void SetWidgetConfig(List<WidgetConfig> list)
        {
        }

        /// <summary>
        /// User grid definitions are not used here: none are returned, and updates and discards are
        /// ignored.
        /// </summary>
        internal override UserGridDefinitions GetUserGridDefinitions()
        {
            return null;
        }

        internal override void UpdateConfig(UserGridDefinitions extensions)
        {
            return;
        }

        internal override void DiscardUserGridDefinitions()
        {
            return;
        }
    }
}
