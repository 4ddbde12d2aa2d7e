/*
 * Provides a WPF panel for managing the documents attached to an item. It shows them in a list
 * with metadata and a preview, and adds its own ribbon tab whose button commands are bound on the
 * parent window. AttachTo must run first: it stores the ribbon, service client and parent window,
 * inserts the panel into the host, and hooks list events. Later, selecting the ribbon tab loads
 * the attachment entity through ReadEntityAsync. Ribbon commands pass through
 * CommandCanExecute/AllowAction and CommandExecuted/ExecuteActionAsync, which dispatch to the add,
 * remove, save, cancel, show, print, preview, download, mail and signbook routines. Edits are kept
 * in the view model's entity until SaveAttachment sends them and reloads the entity; Dispose
 * undoes every registration.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Ribbon = System.Windows.Controls.Ribbon.Ribbon;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;
using Pellarex.EstroAF.WPF.UserControls;

namespace Pellarex.EstroAF.WPF
{
    public partial class DMSPanel : UserControl, IDisposable
    {
        /// <summary>
        /// Host panel the control inserts itself into in AttachTo; its visibility follows the
        /// ribbon tab selection, and Dispose removes the control from it.
        /// </summary>
        private Panel mHostPanel = null;
        /// <summary>
        /// Ribbon that receives the attachment tab; it may be null, in which case no tab is added
        /// or removed.
        /// </summary>
        private Ribbon mRibbon = null;
        private RibbonTab mRibbonTab = null;
        /// <summary>
        /// Client whose DMS service reads and saves the attachment entity and is passed to
        /// DMSHelper for file operations.
        /// </summary>
        private AbstractServiceClient mServiceClient = null;
        /// <summary>
        /// Handler every asynchronous failure is forwarded to; most call sites invoke it without a
        /// null check, so AttachTo should receive a non-null handler.
        /// </summary>
        private Action<Exception> mServiceExceptionHandler = null;
        /// <summary>
        /// Window that owns the busy indicator, user messages, command bindings and the
        /// cancellation token; it is resolved from mainContent in AttachTo.
        /// </summary>
        private ItemWindowBase mParentWindow = null;
        /// <summary>
        /// State of the parent card entity, captured in SetIDLink; while it is
        /// CardEntityState.Added, new attachments and drag-and-drop are disabled.
        /// </summary>
        private CardEntityState mParentEntityState;
        private UIElement mMainContent = null;
        /// <summary>
        /// View model taken from the "AttachmentManagerDS" resource; its Entity holds the loaded
        /// attachment entity and is null until the first read completes.
        /// </summary>
        private DMSAttachmentManager mViewModel = null;
        /// <summary>
        /// True until a read succeeds, and set again by SetIDLink; while true, selecting the ribbon
        /// tab triggers a reload.
        /// </summary>
        private bool mForceRelaodEntity = true;
        /// <summary>
        /// Set when a read is requested while IDLink is still empty, or by ForceReload; SetIDLink
        /// consumes it and starts the read.
        /// </summary>
        private bool mReadEntityPending = false;
        /// <summary>
        /// Set by the ForceUpdateMetadata change callback whenever the value changes, so Save and
        /// Cancel stay enabled until a save or reload clears it.
        /// </summary>
        private bool mForceUpdateMetadataChanged = false;
        /// <summary>
        /// Set by any property change on the selected document; together with the entity state, it
        /// decides whether Save and Cancel are allowed.
        /// </summary>
        private bool mSomethingChanged = false;
        /// <summary>
        /// Maximum file size in megabytes; zero or less means AddNewCore applies no limit.
        /// </summary>
        private int mMaxFileSizeMB = 0;
        /// <summary>
        /// Set only at the end of Dispose; it makes Dispose run once and makes AllowAction refuse
        /// every command afterwards.
        /// </summary>
        private bool mDisposed = false;
        public DMSPanel()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Comando che scatena l'evento per l'eliminazione dell'allegato corrente.
        /// Presente per poter associare informazioni relative all'allegato tramite il datacontext. 
        /// </summary>
        public RoutedUICommand RemoveAttachment { get; private set; }
        /// <summary>
        /// Nome dell'item a cui appartiene l'allegato
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// CancellationToken globale dal ParentForm
        /// </summary>
        internal CancellationToken CancellationToken { get; set; }
        /// <summary>
        /// Allegato Corrente
        /// </summary>
        public DMSDocInfo CurrentDocInfo { get; set; }
        /// <summary>
        /// PropriData dei documenti dell'item in questione
        /// </summary>
        public AbstractBindableEntity DocumentEntity { get; set; }
        /// <summary>
        /// IDLink dell'AttachmentEntity
        /// </summary>
        public string IDLink { get; set; }
        /// <summary>
        /// When true, SaveAttachment sends every document instead of only the changed ones, and
        /// CheckEntityState treats the panel as holding unsaved changes.
        /// </summary>
        public bool ForceUpdateMetadata { get { return (bool)GetValue(ForceUpdateMetadataProperty); } set { SetValue(ForceUpdateMetadataProperty, value); } }
        /// <summary>
        /// The change callback raises mForceUpdateMetadataChanged on any change, including a reset
        /// to false, so the flag has to be cleared explicitly after save or reload.
        /// </summary>
        public static readonly DependencyProperty ForceUpdateMetadataProperty = DependencyProperty.Register("ForceUpdateMetadata", typeof(bool), typeof(DMSPanel), new PropertyMetadata(defaultValue: false, propertyChangedCallback: delegate (DependencyObject o, DependencyPropertyChangedEventArgs v)
        {
            (o as DMSPanel).mForceUpdateMetadataChanged = true;
        }));
        /// <summary>
        /// Wires the panel into its window and must run before any command. The control starts
        /// Hidden and only becomes visible once its ribbon tab is selected. The parent window is
        /// found from mainContent, so mainContent must already be inside an ItemWindowBase;
        /// otherwise the later mParentWindow accesses fail.
        /// </summary>
        internal void AttachTo(Panel hostPanel, Panel mainContent, Ribbon ribbon, int maxFileSize, AbstractServiceClient serviceClient, Action<Exception> serviceExceptionHandler)
        {
            mMaxFileSizeMB = maxFileSize;
            mRibbon = ribbon;
            mServiceClient = serviceClient;
            mParentWindow = Window.GetWindow(mainContent) as ItemWindowBase;
            mServiceExceptionHandler = serviceExceptionHandler;
            // The view model comes from the control's own resources, so it exists only when the
            // XAML defines "AttachmentManagerDS".
            mViewModel = this.Resources["AttachmentManagerDS"] as DMSAttachmentManager;
            Visibility = Visibility.Hidden;
            mMainContent = mainContent;
            // The ribbon tab is added only once the control is loaded; see AttachmentPanel_Loaded.
            Loaded += AttachmentPanel_Loaded;
            // Inserts the panel just before the host's last child: with 3 children it goes at
            // index 2; with none, Math.Max keeps the index at 0.
            hostPanel.Children.Insert(Math.Max(0, hostPanel.Children.Count - 1), this);
            docList.SelectionChanged += docList_SelectionChanged;
            docList.Drop += docList_Drop;
            // The preview control shares the parent window's token, so closing the window cancels
            // preview work too.
            previewPanelUC.CancellationToken = mParentWindow.CancellationToken;
            // The tab takes the ribbon's background, and its icons are refreshed only when a
            // ribbon exists; mRibbonTab was loaded from resources in OnInitialized.
            if (mRibbon != null)
            {
                mRibbonTab.Background = mRibbon.Background;
                RibbonHelper.RefreshIcons(mRibbonTab);
            }

            mHostPanel = hostPanel;
        }

        /// <summary>
        /// Adds files dropped onto the list. Folders are skipped, and each file is checked on its
        /// own, so valid files are added even when others in the same drop are rejected. AllowDrop
        /// is enabled by ReadEntityAsync only when the entity allows inserts.
        /// </summary>
        private void docList_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                // Note that you can have more than one file.
                string[] fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];

                foreach (string fileName in fileNames)
                {
                    if ((File.GetAttributes(fileName) & FileAttributes.Directory) != FileAttributes.Directory)
                    {
                        MessageList messages = new MessageList();
                        CheckFile(messages, fileName);
                        // CheckFile only collects messages; the file is added only when none of
                        // them is an error, and otherwise the collected messages are shown and the
                        // next file is processed.
                        if (!messages.HasErrors)
                        {
                            AddNewCore(NewDocInfo(fileName));
                        }
                        else
                            mParentWindow.ShowUserMessage(new TextItem("Operazione interrotta"), messages);
                    }
                }
                // Asks WPF to re-evaluate CanExecute, because the entity is now Modified and
                // Save/Cancel may have become available.
                CommandManager.InvalidateRequerySuggested();
            }
        }
        /// <summary>
        /// Keeps CurrentDocInfo in sync with the list selection. The handler is moved from the old
        /// document to the new one, so only changes to the selected document set mSomethingChanged.
        /// </summary>
        private void docList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentDocInfo != null)
                CurrentDocInfo.PropertyChanged -= CurrentDocInfo_PropertyChanged;
            CurrentDocInfo = docList.SelectedItem as DMSDocInfo;
            if (CurrentDocInfo != null)
            {
                CurrentDocInfo.PropertyChanged += CurrentDocInfo_PropertyChanged;
                // The checkboxes are set by code rather than bound, which fires their
                // Checked/Unchecked handlers and writes the same value back to CurrentDocInfo.
                cbxIsPrimary.DataValue = CurrentDocInfo.IsPrimary;
                cbxAttachToEmailByDefault.DataValue = CurrentDocInfo.AttachToEmailByDefault;
            }
            else
            {
                // With no selection, the checkboxes show default values; their handlers do nothing
                // because CurrentDocInfo is null.
                cbxIsPrimary.DataValue = true;
                cbxAttachToEmailByDefault.DataValue = false;
            }
        }
        /// <summary>
        /// Any property change on the selected document marks the panel as changed, which enables
        /// Save and Cancel through AllowAction.
        /// </summary>
        private void CurrentDocInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            mSomethingChanged = true;
            DMSDocInfo currentDoc = (DMSDocInfo)sender;
            switch (e.PropertyName)
            {
                case nameof(DMSDocInfo.FeAttachmentType):
                    // For the item names "FattureEmesse" and "NoteAccreditoEmesse", at most one
                    // document may have the Xml attachment type, so choosing Xml here clears it on
                    // the others.
                    if (ItemName == "FattureEmesse" || ItemName == "NoteAccreditoEmesse")
                    {
                        if (currentDoc.FeAttachmentType == FeAttachmentType.Xml)
                        {
                            UnsetFeAttachemntTypeOnOthers(currentDoc);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Resets to NotSet every other document typed Xml. Nothing happens unless ItemsSource is
        /// an ObservableList&lt;DMSDocInfo&gt;. The matches are copied with ToList before any of
        /// them is changed.
        /// </summary>
        private void UnsetFeAttachemntTypeOnOthers(DMSDocInfo currentDocument)
        {
            if(docList.ItemsSource is ObservableList<DMSDocInfo> docInfoList)
            {
                foreach (DMSDocInfo docInfo in docInfoList.Where(a => a != currentDocument).ToList())
                {
                    if (docInfo.FeAttachmentType == FeAttachmentType.Xml)
                        docInfo.FeAttachmentType = FeAttachmentType.NotSet;
                }
            }
        }
        /// <summary>
        /// One-shot handler: it unsubscribes itself so the tab is ensured only on the first load.
        /// </summary>
        private void AttachmentPanel_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= AttachmentPanel_Loaded;
            EnsureRibbonTab();
        }
        /// <summary>
        /// The busy indicator belongs to the parent window, so it is shared with the rest of that
        /// window and also disables this panel's commands through AllowAction.
        /// </summary>
        private void SetBusyIndicator()
        {
            mParentWindow.CallSetBusyIndicator();
        }
        private void UnsetBusyIndicator()
        {
            mParentWindow.CallUnsetBusyIndicator();
        }
        private bool IsBusyIndicatorRunning()
        {
            return mParentWindow.IsBusyIndicatorRunning();
        }
        /// <summary>
        /// Creates the RemoveAttachment command and hooks control events once XAML initialization
        /// is done. At design time these steps are skipped. The FE type, conservation state and
        /// signbook state combos start read-only; OnApplyTemplate may unlock the FE type.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            InitResources();

            if (!WpfUtility.IsDesignMode(this))
            {
                // RemoveAttachment must exist before any list item is bound, because
                // BindRemoveCommandToButton uses it in its CommandBinding.
                RemoveAttachment = new RoutedUICommand("Rimuovi allegato", nameof(RemoveAttachment), typeof(DMSPanel));
                mRibbonTab = WpfUtility.SafeFindResource<RibbonTab>(this, "TabAttachment");
                previewPanelUC.IsPreviewVisibleChanged += previewPanelUC_IsPreviewVisibleChanged;
                docList.MouseDoubleClick += docList_MouseDoubleClick;
                cbxIsPrimary.Checked += cbxIsPrimary_CheckedChanged;
                cbxIsPrimary.Unchecked += cbxIsPrimary_CheckedChanged;
                cbxAttachToEmailByDefault.Checked += cbxAttachToEmailByDefault_CheckedChanged;
                cbxAttachToEmailByDefault.Unchecked += cbxAttachToEmailByDefault_CheckedChanged;
                // The mail-by-default checkbox is enabled only when the current user context
                // reports the module checked here as active.
                cbxAttachToEmailByDefault.IsEnabled = IsEMailModuleActive();
                cbxFeAttachmentType.IsReadOnly = true;
                cbxStatoConservazioneType.IsReadOnly = true;
                cbxStatoPraticaSignBookType.IsReadOnly = true;
            }
        }
        /// <summary>
        /// Unlocks the FE attachment type combo for the listed item names only, so ItemName has to
        /// be set before the template is applied for the unlock to happen.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (ItemName == "FattureEmesse" || ItemName == "NoteAccreditoEmesse" ||
                ItemName == "FattureRicevute" || ItemName == "NoteAccreditoRicevute" || ItemName == "PrimeNoteDocumenti" )
            {
                cbxFeAttachmentType.IsReadOnly = false;
            }

            EnsureVisualState();
        }
        private static bool IsEMailModuleActive()
        {
            return UserContextCore.Current.IsModuleActive(96);
        }
        private void InitResources()
        {
        }
        /// <summary>
        /// Does nothing until the control is initialized, because the named elements it touches
        /// would not exist yet.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!this.IsInitialized)
                return;

            //The material design theme attribute 'DataGridDetailsPresenterStyle' prevents a normal border from working properly
            SelectedItemPanelBound.Fill = ControlTheme.ThemedResources.PanelBackground;
            EnsureForeground();
        }
        /// <summary>
        /// Gives every labelled field's description the themed panel foreground, so the labels stay
        /// readable on the background set in EnsureVisualState.
        /// </summary>
        private void EnsureForeground()
        {
            if (!this.IsInitialized)
                return;
            txtName.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            txtDescription.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            txtFreeTags.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            cbxIsPrimary.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            cbxAttachToEmailByDefault.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            txtSizeDescription.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            dtCreationTime.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            tmCreationTime.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            txtCreatedBy.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            cbxFeAttachmentType.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            cbxStatoConservazioneType.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
            cbxStatoPraticaSignBookType.DescriptionForeground = ControlTheme.ThemedResources.PanelForeground;
        }
        /// <summary>
        /// Checking IsPrimary on one document clears it on every other non-deleted document, so at
        /// most one live document is primary. Unchecking only clears the current one and leaves the
        /// list with no primary.
        /// </summary>
        private void cbxIsPrimary_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentDocInfo != null)
            {
                CurrentDocInfo.IsPrimary = cbxIsPrimary.IsChecked.Value;
                if (cbxIsPrimary.IsChecked.Value)
                {
                    ((IEnumerable<DMSDocInfo>)mViewModel.Entity.DocInfoList).Where(a => a.State != EntityState.Deleted).ToList().ForEach(
                        a =>
                        {
                            a.IsPrimary = a == CurrentDocInfo;
                        });
                }
            }
        }

        /// <summary>
        /// Copies the checkbox into the selected document; each document keeps its own setting.
        /// </summary>
        private void cbxAttachToEmailByDefault_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentDocInfo != null)
            {
                CurrentDocInfo.AttachToEmailByDefault = cbxAttachToEmailByDefault.IsChecked.Value;
            }
        }
        /// <summary>
        /// Opens the document under the double-click. It hit-tests the click point and walks up to
        /// the ListBoxItem, so clicks on empty list space or on non-document items are ignored. The
        /// item is selected first so ShowAttachment works on it.
        /// </summary>
        private void docList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(docList);
            var hitTestResults = docList.InputHitTest(p);
            if (hitTestResults is UIElement element)
            {
                ListBoxItem container = element.GetVisualParent<ListBoxItem>();
                if (container != null && container.DataContext is DMSDocInfo)
                {
                    container.IsSelected = true;
                    ShowAttachment(() => { });
                }
            }
        }
        /// <summary>
        /// Mirrors the preview state to the parent window; AllowAction also reads IsPreviewVisible
        /// to disable most commands while a preview is open.
        /// </summary>
        private void previewPanelUC_IsPreviewVisibleChanged(object sender, EventArgs e)
        {
            mParentWindow.IsAttachmentPreviewVisible = previewPanelUC.IsPreviewVisible;
        }
        /// <summary>
        /// Adds the attachment tab to the ribbon once (the Contains check prevents a second add).
        /// Each button's RoutedCommand is bound on the parent window, so clicks reach
        /// CommandExecuted and enablement comes from CommandCanExecute. Buttons without a
        /// RoutedCommand are left unbound.
        /// </summary>
        private void EnsureRibbonTab()
        {
            if (WpfUtility.IsDesignMode(this))
                return;
            if (mRibbonTab != null && mRibbon != null && !mRibbon.Items.Contains(mRibbonTab))
            {
                foreach (var item in mRibbonTab.Items)
                {
                    foreach (var button in (item as RibbonGroup).Items)
                    {
                        RoutedCommand cmd = (button as ButtonBase).Command as RoutedCommand;
                        if (cmd != null)
                        {
                            mParentWindow.CommandBindings.Add(new CommandBinding(cmd, CommandExecuted, CommandCanExecute));
                        }
                    }
                }
                mRibbon.Items.Add(mRibbonTab);
                // Every ribbon selection change now runs mRibbon_SelectionChanged, until Dispose
                // unsubscribes it.
                mRibbon.SelectionChanged += mRibbon_SelectionChanged;
            }
        }
        /// <summary>
        /// Shows the host and the panel only while the attachment tab is selected. The entity is
        /// read on the first selection and again after SetIDLink, because both leave
        /// mForceRelaodEntity true.
        /// </summary>
        private void mRibbon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mHostPanel.Visibility = mRibbonTab.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            this.Visibility = mRibbonTab.IsSelected ? Visibility.Visible : Visibility.Collapsed;
            if(mForceRelaodEntity && mRibbonTab.IsSelected)
            {
                ReadEntityAsync(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }
        /// <summary>
        /// Turns the routed command into an action name and runs it with an empty callback, so
        /// nothing happens after completion beyond what each action does itself.
        /// </summary>
        private void CommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string action = e.Command.GetActionFromCommand();
            ExecuteActionAsync(action, () => { });
        }
        /// <summary>
        /// Reports whether a ribbon or list command is enabled through AllowAction. On an
        /// exception, the handler is detached from the control's own command bindings, the command
        /// is disabled, and the error goes to the service handler if one was given.
        /// </summary>
        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                string action = e.Command.GetActionFromCommand();
                e.CanExecute = AllowAction(action);
            }
            catch (Exception ex)
            {
                foreach (CommandBinding b in CommandBindings)
                {
                    b.CanExecute -= CommandCanExecute;
                }
                e.CanExecute = false;
                if (mServiceExceptionHandler != null)
                    mServiceExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Decides enablement for each action name. Every action is refused after Dispose, on
        /// cancellation, while the busy indicator or preview is showing, when there is no entity,
        /// or when IDLink is empty. The busy check runs on the dispatcher because CanExecute can be
        /// queried off the UI thread.
        /// </summary>
        private bool AllowAction(string action)
        {
            if (mDisposed)
                return false;
            if (CancellationToken.IsCancellationRequested)
                return false;
            var busyIndicatorRunning = Dispatcher.SafeInvoke(() =>
                  IsBusyIndicatorRunning()
                  || previewPanelUC.IsPreviewVisible , CancellationToken);
            if (mParentWindow.CancellationToken.IsCancellationRequested || mViewModel == null || (mViewModel != null && mViewModel.Entity == null) || busyIndicatorRunning || string.IsNullOrEmpty(IDLink)) return false;
            switch (action)
            {
                case "SaveAttachment":
                case "CancelAttachment":
                    // Save and Cancel need modify rights and something pending: a
                    // ForceUpdateMetadata change, a property edit, or an entity state other than
                    // Unchanged, such as Modified after an add or remove.
                    return mViewModel.Entity.CanModify && (mForceUpdateMetadataChanged || mSomethingChanged || mViewModel.Entity.State != EntityState.Unchanged);
                case "ShowAttachment":
                case "PrintAttachment":
                case "PreviewAttachment":
                case "DownloadAttachment":
                    return CurrentDocInfo != null && mViewModel.Entity.CanOpen && !previewPanelUC.IsPreviewVisible;
                case "EmailAttachment":
                    return CurrentDocInfo != null;
                case "NewAttachment":
                    // Adding is blocked while the parent entity is in CardEntityState.Added, the
                    // same rule ReadEntityAsync applies to AllowDrop.
                    return mViewModel.Entity.CanInsert && mParentEntityState != CardEntityState.Added;
                case "RemoveAttachment":
                    return CurrentDocInfo != null && mViewModel.Entity.CanDelete;
                case "SignBookAttachment":
                    // Signbook needs the license check to pass, a selection, and an entity with no
                    // pending changes.
                    return LicenseHelper.IsEnabled(91) && CurrentDocInfo != null && mViewModel.Entity.State == EntityState.Unchanged;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Runs an action chosen by AllowAction. Exceptions thrown while starting an action go to
        /// the service handler; asynchronous failures are handled inside each routine. Several
        /// actions (Print, Download, Show, SignBook) never call the callback, and unknown names
        /// call it right away.
        /// </summary>
        private void ExecuteActionAsync(string action, Action callback)
        {
            if (mParentWindow.CancellationToken.IsCancellationRequested)
                return;
            if (mViewModel == null || (mViewModel != null && mViewModel.Entity == null)) return;
            try
            {
                switch (action)
                {
                    case "SaveAttachment":
                        // Save failures clear the busy indicator that SaveAttachment set before
                        // passing the error on.
                        SaveAttachment(callback, (Exception ex) =>
                        {
                            UnsetBusyIndicator();
                            mServiceExceptionHandler(ex);
                        });
                        break;
                    case "CancelAttachment":
                        // Cancel discards local edits by re-reading the entity from the service,
                        // then resets ForceUpdateMetadata on the UI thread and refreshes command
                        // enablement.
                        ReadEntityAsync(() =>
                        {
                            Dispatcher.SafeInvoke(() =>
                            {
                                ForceUpdateMetadata = false;
                            }, CancellationToken);
                            callback();
                            CommandManager.InvalidateRequerySuggested();
                        });
                        break;
                    case "PrintAttachment":
                        PrintAttachment(callback);
                        break;
                    case "ShowAttachment":
                        ShowAttachment(callback);
                        break;
                    case "PreviewAttachment":
                        PreviewAttachment(callback);
                        break;
                    case "EmailAttachment":
                        SendAttachmentViaMail(callback);
                        break;
                    case "DownloadAttachment":
                        DownloadAttachment(callback);
                        break;
                    case "NewAttachment":
                        NewAttachment(callback);
                        break;
                    case "RemoveAttachment":
                        {
                            // Asks for confirmation; the callback runs whether the answer is Yes
                            // or No.
                            mParentWindow.ShowUserMessage(new TextItem("Il file '{0}' sarà rimosso dal documento. Vuoi procedere?", -1, CurrentDocInfo.Name), UserMessageButton.YesNo, result =>
                            {
                                if (result == UserMessageResult.Yes)
                                {
                                    // Removes the selected document and selects a neighbour.
                                    // Example: with 3 items and the last one (index 2) removed,
                                    // SelectedIndex = Min(1, 2) = 1; removing the only item gives
                                    // Min(-1, 0) = -1, so nothing is selected.
                                    IList list = (IList)docList.ItemsSource;
                                    int idx = list.IndexOf(CurrentDocInfo);
                                    bool wasPrimary = CurrentDocInfo.IsPrimary;
                                    // Documents already on the server are marked Deleted before
                                    // they leave the visible list. Documents still in state Added
                                    // are simply dropped, so they are never sent.
                                    if (CurrentDocInfo.State != EntityState.Added)
                                        CurrentDocInfo.State = EntityState.Deleted;
                                    list.Remove(CurrentDocInfo);
                                    docList.SelectedIndex = Math.Min(list.Count - 1, idx);
                                    mViewModel.Entity.State = EntityState.Modified;
                                    // If the removed document was primary, the first remaining one
                                    // becomes primary, so a non-empty list keeps a primary
                                    // document.
                                    if (wasPrimary && list.Count > 0)
                                        ((DMSDocInfo)list[0]).IsPrimary = true;
                                }
                                callback();
                            }, mServiceExceptionHandler);
                        }
                        break;
                    case "SignBookAttachment":
                        SignBookAttachment();
                        break;
                    default:
                        callback();
                        break;
                }
            }
            catch (Exception ex)
            {
                mServiceExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Sends pending document changes and reloads. Without ForceUpdateMetadata, only documents
        /// whose state is not Unchanged are sent; with it, every document returned by GetAll is
        /// sent. The busy indicator stays up until the service replies.
        /// </summary>
        private void SaveAttachment(Action callback, Action<Exception> exceptionHandler)
        {
            List<DMSDocInfo> docList = ((IListTrackingDelete)mViewModel.Entity.DocInfoList).GetAll().OfType<DMSDocInfo>().ToList();
            if (!ForceUpdateMetadata)
                docList = docList.Where(a => a.State != EntityState.Unchanged).ToList();
            SetBusyIndicator();
            mServiceClient.DMS.SaveFromCardAsync(ItemName, IDLink, ForceUpdateMetadata, docList, result =>
            {
                UnsetBusyIndicator();
                // On server-side errors, the messages are shown and the callback runs, but the
                // change flags are kept and no reload happens, so the user's edits stay in place
                // and Save remains enabled.
                if (result.MessageList.HasErrors)
                {
                    mParentWindow.ShowUserMessage(new TextItem("Non è possibile salvare uno o più documenti"), result.MessageList);
                    callback();
                    return;
                }
                // All change markers are cleared before the reload; the reload then restores the
                // entity state to Unchanged.
                mSomethingChanged = false;
                ForceUpdateMetadata = false;
                mForceUpdateMetadataChanged = false;
                ReadEntityAsync(callback);
            }, exceptionHandler);
        }
        /// <summary>
        /// Reads the status of the parent window when it is a WindowCardBase or a
        /// WindowActiveCardBase, and returns CardStatus.Invalid for a missing window or any other
        /// window type.
        /// </summary>
        private CardStatus GetParentStatus()
        {
            if (mParentWindow == null)
                return CardStatus.Invalid;
            WindowCardBase cardWindow = mParentWindow as WindowCardBase;
            if (cardWindow != null)
                return cardWindow.Status;
            WindowActiveCardBase activeCardWindow = mParentWindow as WindowActiveCardBase;
            if (activeCardWindow != null)
                return activeCardWindow.Status;
            return CardStatus.Invalid;
        }
        /// <summary>
        /// Starts the parent window's mail flow for the selected document. The file callback uses
        /// the local client path when the document has one, and otherwise fetches the file through
        /// DMSHelper.GetFile.
        /// </summary>
        private void SendAttachmentViaMail(Action callback)
        {
            mParentWindow.SendMail(CurrentDocInfo.ItemName, null,
                                    onRequireFile =>
                                    {
                                        string path = CurrentDocInfo.ClientFilePath;
                                        if (string.IsNullOrEmpty(path))
                                        {
                                            DMSHelper.GetFile(mServiceClient, CurrentDocInfo, mParentWindow.CancellationToken, onRequireFile, mServiceExceptionHandler);
                                        }
                                        else
                                        {
                                            onRequireFile(path);
                                        }
                                    },
                                    () => new SendBaseMailDialogParameters()
                                    {
                                        Title = DMSHelper.GetInvioAllegatoSubject(new TextItem("Invio allegato \"{0}\" ", -1, CurrentDocInfo.Name)),
                                        SubTitle = new TextItem("Allegato con estensione \"{0}\" in allegato", -1, CurrentDocInfo.FileExtension).Text,
                                        BodyText = new TextItem("In allegato il file \"{0}\". \r\n\r\nAssicurarsi di avere il viewer corretto per la visualizzazione del file.\r\n\r\n\r\nEmail automatica si prega di non rispondere!", -1, CurrentDocInfo.Name + "." + CurrentDocInfo.FileExtension.ToLower()).Text,
                                        AttachmentFileName = DMSHelper.GetInvioAllegatoFileName(CurrentDocInfo)
                                    },
                                    emailEntity =>
                                    {
                                        // A file still on disk is attached by path; otherwise a
                                        // DMSEMailFile built from the document info is attached.
                                        string path = CurrentDocInfo.ClientFilePath;
                                        if (File.Exists(path))
                                        {
                                            emailEntity.AddAttachment(Path.GetFileName(path), path);
                                        }
                                        else
                                        {
                                            emailEntity.AddAttachment(new DMSEMailFile(CurrentDocInfo));
                                        }
                                                emailEntity.Subject = DMSHelper.GetInvioAllegatoSubject(new TextItem("Invio allegato \"{0}\" ", -1, CurrentDocInfo.Name));
                                                emailEntity.Html = new TextItem("In allegato il file \"{0}\". \r\n\r\nAssicurarsi di avere il viewer corretto per la visualizzazione del file.\r\n\r\n\r\nEmail automatica si prega di non rispondere!", -1, path).Text;

                                    }, callback, mServiceExceptionHandler);
        }
        /// <summary>
        /// Lets the user pick one or more files, then checks and adds each one like a drop. For the
        /// last selected file, a one-shot generator handler is attached before it is added, so once
        /// the containers are regenerated the new item is selected, scrolled into view and the
        /// callback runs.
        /// </summary>
        private void NewAttachment(Action callback)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Multiselect = true;
            if (dlg.ShowDialog().Value)
            {
                foreach (string fileName in dlg.FileNames)
                {
                    MessageList messages = new MessageList();
                    CheckFile(messages, fileName);
                    if (!messages.HasErrors)
                    {
                        DMSDocInfo newItem = NewDocInfo(fileName);
                        // Dopo aver inserito l'ultimo allegato (si suppone sia l'ultimo) seleziona il nuovo documento e se necessario 
                        // effettua lo scroll della listbox
                        if (dlg.FileNames.Last() == fileName)
                        {
                            EventHandler statusChangedHandler = null;
                            statusChangedHandler = delegate (object o, EventArgs e)
                            {
                                if (docList.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                                {
                                    docList.ItemContainerGenerator.StatusChanged -= statusChangedHandler;
                                    docList.SelectedItem = newItem;
                                    docList.ScrollIntoView(newItem);
                                    callback();
                                }
                            };
                            // The handler is registered before AddNewCore adds the item to the
                            // list, so the generator status change caused by that add is not
                            // missed.
                            docList.ItemContainerGenerator.StatusChanged += statusChangedHandler;
                        }
                        AddNewCore(newItem);
                    }
                    else
                        mParentWindow.ShowUserMessage(new TextItem("Operazione interrotta"), messages);
                }
            }
        }
        /// <summary>
        /// Adds a checked document to the bound list on the UI thread. Size is in KB and the limit
        /// in MB, so the limit is multiplied by 1024: with 5 MB, a 6,000,000-byte file is about
        /// 5859 KB, which exceeds 5120 and is rejected.
        /// </summary>
        private void AddNewCore(DMSDocInfo newItem)
        {
            if (mMaxFileSizeMB > 0 && newItem.Size > mMaxFileSizeMB * 1024)
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem("Il file '{0}' eccede la dimensione massima consentita ({1}MB). ", -1, newItem.Name, mMaxFileSizeMB.ToString()));
                mParentWindow.ShowUserMessage(new TextItem("File rifiutati"), messages);
            }
            else
                Dispatcher.SafeInvoke(() =>
                {
                    IList list = ((IListSource)docList.ItemsSource).GetList();
                    // The first document in an empty list automatically becomes primary.
                    if (list.Count == 0)
                        newItem.IsPrimary = true;
                    // Once containers are regenerated, the remove command and Delete key are bound
                    // to the new item's container; the handler removes itself on its first
                    // completed generation.
                    EventHandler statusChangedHandler = null;
                    statusChangedHandler = delegate (object o, EventArgs e)
                    {
                        if (docList.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                        {
                            docList.ItemContainerGenerator.StatusChanged -= statusChangedHandler;
                            ListBoxItem item = docList.ItemContainerGenerator.ContainerFromItem(newItem) as ListBoxItem;
                            BindRemoveCommandToButton(o, item);
                        }
                    };
                    docList.ItemContainerGenerator.StatusChanged += statusChangedHandler;
                    list.Add(newItem);
                    // Marks the entity Modified, which enables Save and Cancel in AllowAction.
                    mViewModel.Entity.State = EntityState.Modified;
                }, CancellationToken);
        }
        /// <summary>
        /// Downloads the selected document; the busy indicator is cleared on success and on
        /// failure, and the given callback is never invoked.
        /// </summary>
        private void DownloadAttachment(Action callback)
        {
            SetBusyIndicator();
            DMSHelper.Download(mServiceClient, CurrentDocInfo, CancellationToken, () =>
            {
                UnsetBusyIndicator();
            }, ex =>
            {
                UnsetBusyIndicator();
                mServiceExceptionHandler(ex);
            });
        }
        /// <summary>
        /// Prints the selected document on the default printer only after the user confirms; the
        /// busy indicator covers the print call.
        /// </summary>
        private void PrintAttachment(Action callback)
        {
            mParentWindow.ShowUserMessage(new TextItem("L'allegato '{0}' sarà stampato sulla stampante predefinita.\nSi vuole procedere?", -1, CurrentDocInfo.Name), UserMessageButton.YesNo,
                result =>
                {
                    if (result == UserMessageResult.Yes)
                    {
                        SetBusyIndicator();
                        DMSHelper.Print(mServiceClient, CurrentDocInfo, CancellationToken, () =>
                        {
                            UnsetBusyIndicator();
                        }, ex =>
                        {
                            UnsetBusyIndicator();
                            mServiceExceptionHandler(ex);
                        });
                    }
                }, mServiceExceptionHandler);
        }
        /// <summary>
        /// Opens the "CreazionePraticaSignBook" modal with the item name, the document's IDLink as
        /// "Pk" and its IDClass; the modal's result is ignored.
        /// </summary>
        private void SignBookAttachment()
        {
            GenericParamEntity signBookParams = new GenericParamEntity();
            signBookParams.Parameters.Add(new DataParameter("ItemName", DataType.String, ItemName));
            signBookParams.Parameters.Add(new DataParameter("Pk", DataType.String, CurrentDocInfo.IDLink));
            signBookParams.Parameters.Add(new DataParameter("IDClass", DataType.String, CurrentDocInfo.IDClass));
            mParentWindow.ShowModalAsync("CreazionePraticaSignBook", null, null, signBookParams, null, false, r => { }, mServiceExceptionHandler);
        }
        /// <summary>
        /// Resets the panel for a new IDLink. The next tab selection reloads the entity, and the
        /// parent entity state is read again from DocumentEntity. The list is cleared on the
        /// dispatcher. A read queued while IDLink was empty, or requested by ForceReload, starts
        /// right away.
        /// </summary>
        private void SetIDLink()
        {
            mForceRelaodEntity = true;
            mParentEntityState = CardEntityState.None;
            Dispatcher.SafeBeginInvoke(() =>
            {
                // DocumentEntity may be a card entity or an active card entity; for any other
                // type, mParentEntityState stays None.
                if (DocumentEntity is AbstractCardEntity documentsCard)
                    mParentEntityState = documentsCard.EntityState;
                if (DocumentEntity is AbstractActiveCardEntity ACardEntity)
                    mParentEntityState = ACardEntity.EntityState;
                docList.ItemsSource = null;
                if (mReadEntityPending)
                {
                    mReadEntityPending = false;
                    ReadEntityAsync(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    });
                }
            }, CancellationToken);
        }
        /// <summary>
        /// Reads the attachment entity for ItemName and IDLink. With an empty IDLink, it only marks
        /// the read as pending for SetIDLink. On success, the entity becomes the view model's
        /// entity with state Unchanged, and the list is rebound at Background priority. The
        /// callback runs right after that rebind is queued, so it may run before the list shows the
        /// new items.
        /// </summary>
        private void ReadEntityAsync(Action callback = null)
        {
            if (string.IsNullOrEmpty(IDLink))
            {
                mReadEntityPending = true;
                return;
            }
            SetBusyIndicator();
            mServiceClient.DMS.ReadFromCardAsync(ItemName, IDLink, savedAttachmentEntity =>
            {
                mForceRelaodEntity = false;
                mViewModel.Entity = savedAttachmentEntity;
                UnsetBusyIndicator();
                mForceUpdateMetadataChanged = false;
                savedAttachmentEntity.State = EntityState.Unchanged;
                Dispatcher.SafeBeginInvoke(() =>
                {
                    // The first-generation handler selects the first item and binds the remove
                    // command to each container once the new items are generated.
                    docList.ItemContainerGenerator.StatusChanged += docList_ItemContainerGenerator_StatusChanged;
                    docList.ItemsSource = savedAttachmentEntity.DocInfoList;
                    // Drop, name, description and tags follow the entity's insert and modify
                    // rights.
                    docList.AllowDrop = savedAttachmentEntity.CanInsert && mParentEntityState != CardEntityState.Added;

                    txtName.IsReadOnly = !savedAttachmentEntity.CanModify;
                    txtDescription.IsReadOnly = !savedAttachmentEntity.CanModify;
                    txtFreeTags.IsReadOnly = !savedAttachmentEntity.CanModify;
                }, DispatcherPriority.Background, CancellationToken);
                callback?.Invoke();
            }, ex =>
            {
                UnsetBusyIndicator();
                mServiceExceptionHandler?.Invoke(ex);
            });
        }
        /// <summary>
        /// Opens the selected document through DMSHelper.Show; the busy indicator is cleared
        /// through the dispatcher because the completion callbacks may run off the UI thread.
        /// </summary>
        private void ShowAttachment(Action callback)
        {
            SetBusyIndicator();
            DMSHelper.Show(mServiceClient, CurrentDocInfo, CancellationToken, () =>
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
                mServiceExceptionHandler(ex);
            });
        }
        /// <summary>
        /// Fetches the selected document to a temporary file and shows it in the preview panel. The
        /// callback is handed to the preview control, so it runs only when the preview calls it.
        /// </summary>
        private void PreviewAttachment(Action callback)
        {
            SetBusyIndicator();
            DMSHelper.GetFile(mServiceClient, CurrentDocInfo, CancellationToken, tempFileName =>
            {
                Dispatcher.SafeBeginInvoke(() =>
                {
                    UnsetBusyIndicator();
                    previewPanelUC.ShowPreview(tempFileName, callback);
                }, CancellationToken);
            }, ex =>
            {
                UnsetBusyIndicator();
                mServiceExceptionHandler(ex);
            });
        }
        /// <summary>
        /// Runs once per read: after the first completed generation, it selects and focuses the
        /// first item. A Background-priority pass then binds the remove command and Delete key to
        /// each generated container. Containers that are not generated come back null and are
        /// skipped by BindRemoveCommandToButton.
        /// </summary>
        private void docList_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            //Solo per il primo giro
            if (docList.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                docList.ItemContainerGenerator.StatusChanged -= docList_ItemContainerGenerator_StatusChanged;
                if (docList.Items.Count > 0)
                    docList.SelectedIndex = 0;
                Dispatcher.SafeBeginInvoke(() =>
                {
                    if (docList.Items.Count > 0)
                    {
                        ListBoxItem listBoxItem = docList.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                        docList.ScrollIntoView(listBoxItem.DataContext);
                        listBoxItem.Focus();
                        for (int i = 0; i < docList.Items.Count; i++)
                        {
                            listBoxItem = docList.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                            BindRemoveCommandToButton(sender, listBoxItem);
                        }
                    }
                    else
                    {
                        docList.Focus();
                    }
                }, DispatcherPriority.Background, CancellationToken);
            }
        }
        /// <summary>
        /// Gives one list item its own RemoveAttachment binding. The item that raised the command
        /// is selected first, so CommandExecuted removes that document and not whatever was
        /// selected before. CanExecute goes through CommandCanExecute, which requires a selection
        /// and delete rights.
        /// </summary>
        private void BindRemoveCommandToButton(object sender, ListBoxItem item)
        {
            if (item == null)
                return;
            item.CommandBindings.Add(new CommandBinding(RemoveAttachment, (obj, arg) =>
            {
                SetBusyIndicator();
                DMSDocInfo listItemData = (arg.OriginalSource as FrameworkElement).DataContext as DMSDocInfo;
                docList.SelectedItem = listItemData;
                UnsetBusyIndicator();
                CommandExecuted(sender, arg);
            }, CommandCanExecute));
            // Pressing Delete on a focused item raises the same RemoveAttachment command.
            item.InputBindings.Add(new InputBinding(RemoveAttachment, new KeyGesture(Key.Delete)));
        }
        /// <summary>
        /// Builds a new unsaved document from a local file: "report.pdf" gives the name "report"
        /// and the extension "PDF", and a 2048-byte file gives a Size of 2 (KB). The state is Added
        /// and ClientFilePath keeps the local path for upload and mail.
        /// </summary>
        private DMSDocInfo NewDocInfo(string fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            return new DMSDocInfo()
            {
                ItemName = ItemName,
                IDLink = IDLink,
                Name = Path.GetFileNameWithoutExtension(fileName),
                FileExtension = fileInfo.Extension.Replace(".", "").ToUpper(),
                Description = null,
                Size = Convert.ToDecimal(fileInfo.Length) / 1024,
                CreationTime = DateTime.Now,
                CreatedBy = UserContext.Current.User,
                State = EntityState.Added,
                ClientFilePath = fileName,
                FileLink = null
            };
        }
        /// <summary>
        /// Collects validation errors for a local file without stopping at the first one: an empty
        /// name, a name longer than the name box's MaxLength (when it is positive), and a
        /// zero-length file. Example: with MaxLength 50, "invoice" passes the name check and an
        /// empty "a.txt" still fails as empty.
        /// </summary>
        private void CheckFile(MessageList messages, string fileName)
        {
            if (string.IsNullOrEmpty(fileName ?? string.Empty))
            {
                messages.Add(new MessageItem("Nome file non valido"));
            }

            string shortFileName = Path.GetFileNameWithoutExtension(fileName);
            if (txtName.MaxLength > 0 && shortFileName.Length > txtName.MaxLength)
            {
                messages.Add(new MessageItem("'{0}' eccede la dimensione massima predisposta per il nome del file ({1} caratteri)", -1, shortFileName, txtName.MaxLength.ToString()));
            }
            FileInfo fileInfo = new FileInfo(fileName);
            if (fileInfo.Length == 0)
            {
                messages.Add(new MessageItem("'{0}' è un file vuoto", -1, fileName));
            }
        }
        /// <summary>
        /// Lets the host ask whether the user wants to stay on unsaved attachment changes. The
        /// callback gets true only when changes exist and the user answers No; the tab is then
        /// reselected. It gets false when there is no entity, no pending change, or the user
        /// chooses to leave.
        /// </summary>
        public void CheckEntityState(Action<bool> callback)
        {
            if (mViewModel == null || mViewModel.Entity == null)
            {
                callback(false);
                return;
            }

            IListTrackingDelete attachmentList = mViewModel.Entity.DocInfoList;
            // Pending means ForceUpdateMetadata is set or any tracked document, including ones
            // removed from view, has a state other than Unchanged.
            if (ForceUpdateMetadata || attachmentList.GetAll().OfType<DMSDocInfo>().FirstOrDefault(a => a.State != EntityState.Unchanged) != null)
            {
                // The preview is closed before the question so the prompt is not hidden behind it.
                if (previewPanelUC.IsPreviewVisible)
                {
                    previewPanelUC.HidePreview();
                }
                mParentWindow.ShowUserMessage(new TextItem("Sei sicuro di abbandonare la registrazione dei documenti?"), UserMessageButton.YesNo, result =>
                {
                    if (result == UserMessageResult.No)
                    {
                        mRibbonTab.IsSelected = true;
                        callback(true);
                    }
                    else
                    {
                        callback(false);
                    }
                }, mServiceExceptionHandler);
            }
            else callback(false);
        }
        /// <summary>
        /// Dispose dell'attachment panel
        /// Da invocare all'esterno del WindowCard solo se l'attachment panel non si deve più rivisualizzare.
        /// In caso contrario questo metodo è stato pensato proprio per cancellare il panel all'esterno del Dispose del WindowCard 
        /// (es. qui non viene fatto controllo di busyindicator)
        /// </summary>
        public void Dispose()
        {
            // A second call returns immediately, because the fields below are nulled on the first
            // call.
            if (mDisposed)
                return;
            // Clears the per-item command and input bindings added by BindRemoveCommandToButton;
            // items without a generated container are skipped.
            for (int i = 0; i < docList.Items.Count; i++)
            {
                ListBoxItem listBoxItem = docList.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (listBoxItem != null)
                {
                    listBoxItem.CommandBindings.Clear();
                    listBoxItem.InputBindings.Clear();
                }
            }
            mHostPanel?.Children.Remove(this);
            mMainContent = null;
            if (mRibbon != null)
            {
                mRibbon.SelectionChanged -= mRibbon_SelectionChanged;
                mRibbon.Items.Remove(mRibbonTab);
            }
            docList.SelectionChanged -= docList_SelectionChanged;
            docList.MouseDoubleClick -= docList_MouseDoubleClick;
            docList.Drop -= docList_Drop;
            cbxIsPrimary.Checked -= cbxIsPrimary_CheckedChanged;
            cbxIsPrimary.Unchecked -= cbxIsPrimary_CheckedChanged;
            cbxAttachToEmailByDefault.Checked -= cbxAttachToEmailByDefault_CheckedChanged;
            cbxAttachToEmailByDefault.Unchecked -= cbxAttachToEmailByDefault_CheckedChanged;
            previewPanelUC.IsPreviewVisibleChanged -= previewPanelUC_IsPreviewVisibleChanged;
            if (CurrentDocInfo != null)
                CurrentDocInfo.PropertyChanged -= CurrentDocInfo_PropertyChanged;
            CurrentDocInfo = null;
            CommandBinding existingCommand = this.CommandBindings.OfType<CommandBinding>().FirstOrDefault(a => a.Command == RemoveAttachment);
            if (existingCommand != null)
                this.CommandBindings.Remove(existingCommand);
            // Removes from the parent window the command bindings EnsureRibbonTab added for each
            // ribbon button. This must happen before the tab's items are cleared and mParentWindow
            // is nulled further down.
            IEnumerable<CommandBinding> list = mParentWindow.CommandBindings.OfType<CommandBinding>();
            foreach (RibbonGroup itemsGroup in mRibbonTab.Items.OfType<RibbonGroup>())
            {
                foreach (RibbonButton button in itemsGroup.Items.OfType<RibbonButton>())
                {
                    existingCommand = list.FirstOrDefault(a => a.Command == button.Command);
                    if (existingCommand != null)
                        mParentWindow.CommandBindings.Remove(existingCommand);
                }
            }
            if (mViewModel != null)
            {
                // The view model is disposed here, so the panel cannot read or save after Dispose.
                mViewModel.Dispose();
                mViewModel = null;
            }
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            // Clears the tab's buttons and drops every external reference, so the window, ribbon
            // and service client are no longer held by this panel.
            mRibbonTab.Items.Clear();
            mRibbonTab = null;
            mRibbon = null;
            mServiceClient = null;
            mParentWindow = null;
            mServiceExceptionHandler = null;
            mHostPanel = null;
            this.Template = null;
            this.Resources = null;
            mDisposed = true;
        }

        /// <summary>
        /// Re-reads the entity for the current IDLink: the pending flag makes SetIDLink start the
        /// read at once instead of waiting for the next tab selection.
        /// </summary>
        internal void ForceReload()
        {
            mReadEntityPending = true;
            SetIDLink();
        }
    }
}
