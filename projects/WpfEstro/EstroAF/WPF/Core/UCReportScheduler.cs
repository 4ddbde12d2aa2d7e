/*
 * Hosts a panel for listing and editing report schedules of one report, and sends each change to a
 * report service client. The host must call SetServiceClient and Init before the control loads,
 * because the Loaded handler, which Init attaches, asks the client for the schedules and then
 * fills the list and combo boxes. The six schedule commands all go through one executed handler
 * and one can-execute handler. Each entity's State (Added, Modified, Unchanged) decides which
 * commands are enabled and whether the edit fields are locked. EnableDisableEditing keeps the
 * schedule list and the edit fields in opposite modes, so only one schedule is edited at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.Core;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using Pellarex.EstroAF.WPF.UserControls;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pellarex.EstroAF.WPF.Core
{
    public partial class UCReportScheduler : UserControl, IDisposable, IUIApplicationMenuContent
    {
        #region Fields

        /// <summary>
        /// Read-only dependency property: only code holding this key, which this class uses in
        /// UIInitControls and in the command handler, can replace the schedule collection.
        /// AffectsArrange makes each replacement trigger a new arrange pass.
        /// </summary>
        public static readonly DependencyPropertyKey ScheduleEntitiesKey = DependencyProperty.RegisterReadOnly("ScheduleEntities", typeof(IEnumerable<ReportScheduleEntity>), typeof(UCReportScheduler), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));
        public static readonly DependencyProperty ScheduleEntitiesProperty = ScheduleEntitiesKey.DependencyProperty;

        /// <summary>
        /// Set in Init from two license checks; every enabling rule in UICommandCanExecute needs
        /// it, so without both licenses every schedule command stays disabled.
        /// </summary>
        private Boolean mSchAndEmailModuleActive = false;

        private WindowReportBase mParentWindow;

        /// <summary>
        /// Snapshot cloned when Modify starts; Cancel puts a fresh clone of it back into the list,
        /// so the snapshot itself stays unchanged for later cancels.
        /// </summary>
        private ReportScheduleEntity mLastEditedEntity;

        private ReportConfig mConfig;
        /// <summary>
        /// Handlers supplied by the parent window; they are called for every schedule command,
        /// after this control's own handling or before its enabling rules.
        /// </summary>
        private ExecutedRoutedEventHandler mParentCommandExecuted;
        private CanExecuteRoutedEventHandler mParentCommandCanExcecute;
        private ReportServiceClient mServiceClient;
        /// <summary>
        /// Holds the dynamic date values for the selected schedule's template. The setter replaces
        /// null with an empty list, so Save can loop over it without a null check.
        /// </summary>
        private List<DynamicDateValue> mDynamicDateValues;
        #endregion

        #region Properties

        public ObservableList<ReportScheduleEntity> ScheduleEntities
        {
            get { return (ObservableList<ReportScheduleEntity>)GetValue(ScheduleEntitiesProperty); }
        }

        public System.Collections.Generic.List<DynamicDateValue> DynamicDateValues
        {
            get { return this.mDynamicDateValues; }
            set
            {
                this.mDynamicDateValues = value;
                // A null or empty list hides the dynamic values box; any non-empty list shows it.
                if (value == null || 
                    ((value != null) && (value.Count == 0)))
                {
                    this.boxDynamicValues.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.boxDynamicValues.Visibility = System.Windows.Visibility.Visible;
                }
                if (this.mDynamicDateValues == null)
                {
                    this.mDynamicDateValues = new List<DynamicDateValue>();
                }
                // MinWidth is raised to 500 only when the box is visible; nothing here lowers it
                // again when a later list hides the box.
                if (this.boxDynamicValues.Visibility == Visibility.Visible)
                {
                    this.MinWidth = 500.0D;
                }
                // The list box is given a copy of the list, so adding or removing entries in its
                // ItemsSource does not change mDynamicDateValues.
                this.lstDynamicValues.ItemsSource = new List<DynamicDateValue>(this.mDynamicDateValues);
                this.lstDynamicValues.IsDataBindingInitialized = true;
            }
        }
        #endregion

        #region Constructors

        public UCReportScheduler()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Must be called before the control loads, since the Loaded handler and the Delete and
        /// Save commands call this client without a null check.
        /// </summary>
        public void SetServiceClient(ReportServiceClient reportServiceClient)
        {
            this.mServiceClient = reportServiceClient;

        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitResources();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Applies the shared font settings to this control, once it is initialized.
        /// </summary>
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Returns the action name of each of the six schedule commands, derived from the command
        /// objects with the same helper that the handlers use to pick a case.
        /// </summary>
        public static List<String> GetActions()
        {
            return new List<String>() { EstroAppCommands.InsertReportSchedule.GetActionFromCommand(), EstroAppCommands.ModifyReportSchedule.GetActionFromCommand(), EstroAppCommands.DeleteReportSchedule.GetActionFromCommand(), EstroAppCommands.SaveReportSchedule.GetActionFromCommand(), EstroAppCommands.CancelReportSchedule.GetActionFromCommand(), EstroAppCommands.ReportScheduleOpenMail.GetActionFromCommand()};
        }

        /// <summary>
        /// Stores the parent window, config and parent handlers, then gives each button its icon
        /// and command. It binds all six commands to this control's handlers. The Loaded handler is
        /// attached only here, so a control that never gets Init never reads its schedules. If
        /// either license check fails, a bold warning text in the theme's error brush is shown.
        /// </summary>
        public void Init(WindowReportBase parentWindow, ReportConfig config, ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExcecute)
        {
            this.mConfig = config;
            this.mParentWindow = parentWindow;
            this.mParentCommandExecuted = commandExecuted;
            this.mParentCommandCanExcecute = commandCanExcecute;

            this.btnNew.ImageIcon = RibbonHelper.GetImageSource("InsertReportSchedule");
            this.btnModify.ImageIcon = RibbonHelper.GetImageSource("ModifyReportSchedule");
            this.btnDelete.ImageIcon = RibbonHelper.GetImageSource("DeleteReportSchedule");
            this.btnSave.ImageIcon = RibbonHelper.GetImageSource("SaveReportSchedule");
            this.btnCancel.ImageIcon = RibbonHelper.GetImageSource("CancelReportSchedule");

            this.btnNew.Command = EstroAppCommands.InsertReportSchedule;
            this.btnModify.Command = EstroAppCommands.ModifyReportSchedule;
            this.btnDelete.Command = EstroAppCommands.DeleteReportSchedule;
            this.btnSave.Command = EstroAppCommands.SaveReportSchedule;
            this.btnCancel.Command = EstroAppCommands.CancelReportSchedule;
            this.btnOpenMail.Command = EstroAppCommands.ReportScheduleOpenMail;

            this.CommandBindings.Add(new CommandBinding(this.btnNew.Command, this.UIReportScheduleCommandExecuted, UICommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(this.btnModify.Command, this.UIReportScheduleCommandExecuted, UICommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(this.btnDelete.Command, this.UIReportScheduleCommandExecuted, UICommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(this.btnSave.Command, this.UIReportScheduleCommandExecuted, UICommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(this.btnCancel.Command, this.UIReportScheduleCommandExecuted, UICommandCanExecute));
            this.CommandBindings.Add(new CommandBinding(this.btnOpenMail.Command, this.UIReportScheduleCommandExecuted, UICommandCanExecute));

            
            this.Loaded += new RoutedEventHandler(UCReportScheduler_Loaded);
            this.mSchAndEmailModuleActive = LicenseHelper.IsEnabled(89) &&
                                            LicenseHelper.IsEnabled(96);
            if (!mSchAndEmailModuleActive)
            {
                this.tblModuleWarning.Visibility = Visibility.Visible;
                this.tblModuleWarning.Foreground = ThemedResources.ControlErrorBrush;
                this.tblModuleWarning.FontWeight = FontWeights.Bold;
            }
        }

        /// <summary>
        /// Called once the service returns the schedules. The container generator hook selects the
        /// first row once its containers exist. The double-click handler is removed before it is
        /// added so that it is not attached twice. The new collection replaces the dependency
        /// property value. The frequency, mail and export combo boxes get their item lists from the
        /// enum helpers below.
        /// </summary>
        private void UIInitControls(List<ReportScheduleEntity> schedules)
        {
            this.scheduleList.MouseDoubleClick -= scheduleList_MouseDoubleClick;
            this.scheduleList.ItemContainerGenerator.StatusChanged += this.ItemContainerGenerator_StatusChanged;

            this.SetValue(ScheduleEntitiesKey, new ObservableCollection<ReportScheduleEntity>(schedules));

            this.scheduleList.MouseDoubleClick += scheduleList_MouseDoubleClick;
            this.scheduleList.SelectionChanged += this.ScheduleList_SelectionChanged;

            this.cboFrequency.ItemsSource = this.CreateEnumCollectionForFrequency();
            this.cboMailSetting.ItemsSource = this.CreateEnumCollectionForMail();
            this.cboExportType.ItemsSource = this.CreateEnumCollectionForExportType();
            ((IControlBinding)this.esTemplateMail).IsDataBindingInitialized = true;
            ((IControlBinding)this.esReportUser).IsDataBindingInitialized = true;
        }

        /// <summary>
        /// Runs on each generator status change until containers are generated. Then it selects the
        /// first row, if there is one, and detaches itself, so later regenerations after list
        /// replacement do not force the first row again.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (this.scheduleList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                if (this.scheduleList.Items.Count > 0)
                {
                    var lsbi = this.scheduleList.ItemContainerGenerator.ContainerFromIndex(0) as SelectableListItem;
                    if (lsbi != null)
                    {
                        lsbi.IsSelected = true;
                    }
                }
                this.scheduleList.ItemContainerGenerator.StatusChanged -= this.ItemContainerGenerator_StatusChanged;
            }
        }

        private void ScheduleList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ManageSelectedItem();
        }
        private void scheduleList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// The argument means read-only: true locks every edit field and enables the schedule list;
        /// false unlocks the fields and disables the list, so the user cannot change selection in
        /// the middle of an edit. The mail button follows the fields, and the parent window's menu
        /// layer gets the same flag.
        /// </summary>
        private void EnableDisableEditing(bool isReadOnly)
        {
            this.txtScheduleName.IsReadOnly = isReadOnly;
            this.txtScheduleDescription.IsReadOnly = isReadOnly;
            this.timeStartTime.IsReadOnly = isReadOnly;
            this.cboFrequency.IsReadOnly = isReadOnly;
            this.cboExportType.IsReadOnly = isReadOnly;
            this.cboMailSetting.IsReadOnly = isReadOnly;
            this.btnOpenMail.IsEnabled = !isReadOnly;
            this.lstDynamicValues.IsReadOnly = isReadOnly;
            this.ckbIsEnabled.IsReadOnly = isReadOnly;
            this.esTemplateMail.IsReadOnly = isReadOnly;
            this.esReportUser.IsReadOnly = isReadOnly;
            this.scheduleList.IsEnabled = isReadOnly;

            if (this.mParentWindow != null)
            {
                this.mParentWindow.EnableDisableApplicationMenuLayer(isReadOnly);
            }
        }

        /// <summary>
        /// Collects one warning for each missing required value: name, description, mail template
        /// (0 means unset), report user, and frequency (NONE means unset). It also needs the
        /// recipient list or the mailing list id, depending on the mail address type. Other mail
        /// address types add no check. An entity with every value filled returns an empty list.
        /// </summary>
        private MessageList CheckScheduleEntityOnSave(ReportScheduleEntity scheduleEntity)
        {
            MessageList lstMessage = new MessageList();

            if (String.IsNullOrWhiteSpace(scheduleEntity.ScheduleName))
            {
                lstMessage.Add(new MessageItem("Impostare un Nome per la schedulazione.", -1, MessageType.Warning));
            }
            if (String.IsNullOrWhiteSpace(scheduleEntity.Description))
            {
                lstMessage.Add(new MessageItem("Impostare una Descrizione per la schedulazione.", -1, MessageType.Warning));
            }
            if (scheduleEntity.TemplateMail == 0)
            {
                lstMessage.Add(new MessageItem("Impostare una Modello di Invio Mail per la schedulazione.", -1, MessageType.Warning));
            }
            if (String.IsNullOrWhiteSpace(scheduleEntity.ReportUser))
            {
                lstMessage.Add(new MessageItem("Impostare Utente per il lancio del report associato.", -1, MessageType.Warning));
            }
            switch (scheduleEntity.MailAddressType)
            {
                case ReportScheduleSendMailType.ElencoDestinatari:
                    if (String.IsNullOrWhiteSpace(scheduleEntity.MailAddress))
                    {
                        lstMessage.Add(new MessageItem("Impostare l'elenco dei destinatari per la schedulazione.", -1, MessageType.Warning));
                    }
                    break;
                case ReportScheduleSendMailType.MailingList:
                    {
                        if (scheduleEntity.IdMailingList == 0)
                        {
                            lstMessage.Add(new MessageItem("Impostare una mailing list per la schedulazione.", -1, MessageType.Warning));
                        }
                    }
                    break;
                default:
                    break;
            }
            if (scheduleEntity.FrequencyHour == ReportScheduleFrequency.NONE)
            {
                lstMessage.Add(new MessageItem("Impostare una Frequenza per la schedulazione.", -1, MessageType.Warning));
            }
            return lstMessage;
        }
        #endregion

        #region Command Handling

        /// <summary>
        /// Handles all six schedule commands for the currently selected entity, then always passes
        /// the command on to the parent window's handler, including when Save stops on validation
        /// errors.
        /// </summary>
        private void UIReportScheduleCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ReportScheduleEntity selectedScheduleEntity = this.scheduleList.SelectedItem as ReportScheduleEntity;
            List<ReportScheduleEntity> schedules = new List<ReportScheduleEntity>();
            String action = RibbonHelper.GetActionFromCommand(e.Command);

            switch (action)
            {
                case "InsertReportSchedule":
                    // Editing is unlocked before the new entity is selected, so the schedule list
                    // is already disabled when SelectionChanged runs ManageSelectedItem, and that
                    // method leaves the edit state alone.
                    EnableDisableEditing(false);
                    ReportScheduleEntity scheduleEntity = new ReportScheduleEntity();
                    scheduleEntity.State = EntityState.Added;
                    scheduleEntity.IsEditing = true;
                    // The new entity is added to a copy of the current items, and the copy becomes
                    // a new collection, rather than adding to the bound collection in place.
                    schedules = ((IEnumerable<ReportScheduleEntity>)this.scheduleList.ItemsSource).ToList();
                    schedules.Add(scheduleEntity);
                    scheduleEntity.ReportUser = ((AbstractReportEntity)this.mParentWindow.UIManager.Entity).UserName;
                    this.SetValue(ScheduleEntitiesKey, new ObservableCollection<ReportScheduleEntity>(schedules));
                    this.scheduleList.SelectedItem = scheduleEntity;
                    break;
                case "ModifyReportSchedule":
                    EnableDisableEditing(false);
                    // The clone taken before the state changes is what Cancel restores; the stored
                    // template is then deserialized and applied to the parent window, so the
                    // report parameters on screen match this schedule.
                    this.mLastEditedEntity = selectedScheduleEntity.Clone() as ReportScheduleEntity;
                    selectedScheduleEntity.State = EntityState.Modified;
                    var template = SerializeHelper.DeserializeTemplate(mParentWindow.GetEntityType(), selectedScheduleEntity.TemplateXml) as AbstractReportEntity;
                    this.mParentWindow.ApplyScheduleTemplateEntity(template);
                    break;
                case "DeleteReportSchedule":
                    // The list is updated only in the success callback. It re-reads the items at
                    // that time and removes the first entry whose ScheduleName matches, then
                    // selects the first row.
                    this.mServiceClient.DeleteReportScheduleAsync(this.mConfig.ItemName, selectedScheduleEntity.ScheduleName,
                        () =>
                        {
                            schedules = ((IEnumerable<ReportScheduleEntity>)this.scheduleList.ItemsSource).ToList();

                            ReportScheduleEntity scratch = schedules.FirstOrDefault(a => a.ScheduleName == selectedScheduleEntity.ScheduleName);
                            if (scratch != null)
                            {
                                schedules.Remove(scratch);
                            }

                            this.SetValue(ScheduleEntitiesKey, new ObservableCollection<ReportScheduleEntity>(schedules));
                            this.scheduleList.SelectedIndex = 0;
                        });
                    break;
                case "SaveReportSchedule":
                    {
                        // Validation failures open a message dialog and break out of the switch
                        // without saving; the entity stays in its edit state.
                        MessageList checkSchedule = CheckScheduleEntityOnSave(selectedScheduleEntity);
                        if (checkSchedule.HasErrors)
                        {
                            ReportScheduleErrorMessages msgListControl = new ReportScheduleErrorMessages();
                            msgListControl.Init(checkSchedule);
                            mParentWindow.ShowChildWindowAsync(msgListControl, new TextItem("Si sono verificati degli errori", -1),
                                () => { return; },
                                (Exception ex) => { return; }, DialogWindowMode.NestedOrExternal);
                            break;
                        }

                        // The parent window's current report entity becomes the schedule's
                        // template: its dynamic values are replaced by this control's list, then
                        // the whole entity is serialized into TemplateXml.
                        if (((ITemplateEntity)this.mParentWindow.UIManager.Entity).TemplateDynamicValues == null)
                        {
                            ((ITemplateEntity)this.mParentWindow.UIManager.Entity).TemplateDynamicValues = new List<DynamicDateValue>();
                        }
                        ((ITemplateEntity)this.mParentWindow.UIManager.Entity).TemplateDynamicValues.Clear();
                        foreach (DynamicDateValue ddv in this.DynamicDateValues)
                        {
                            ((ITemplateEntity)this.mParentWindow.UIManager.Entity).TemplateDynamicValues.Add(ddv);
                        }

                        selectedScheduleEntity.TemplateXml = SerializeHelper.SerializeTemplate(this.mParentWindow.UIManager.Entity);
                        selectedScheduleEntity.ReportItemName = this.mConfig.ItemName;
                        // After a successful save the entity goes back to Unchanged and the fields
                        // lock again. InvalidateRequerySuggested makes WPF re-run the can-execute
                        // checks, so the buttons reflect the new state.
                        this.mServiceClient.SaveReportScheduleAsync(selectedScheduleEntity,
                            () =>
                            {
                                selectedScheduleEntity.State = EntityState.Unchanged;
                                this.EnableDisableEditing(true);
                                CommandManager.InvalidateRequerySuggested();
                            }
                        );
                    }
                    break;
                case "CancelReportSchedule":
                    {
                        schedules = ((IEnumerable<ReportScheduleEntity>)this.scheduleList.ItemsSource).ToList();
                        // A new, never-saved entity is removed, and the last remaining schedule,
                        // if any, becomes selected.
                        if (selectedScheduleEntity.State == EntityState.Added)
                        {
                            schedules.Remove(selectedScheduleEntity);

                            this.SetValue(ScheduleEntitiesKey, new ObservableCollection<ReportScheduleEntity>(schedules));

                            if (schedules.Count() > 0)
                            {
                                ReportScheduleEntity lastScheduleEntity = schedules.Last();
                                if (lastScheduleEntity != null)
                                {
                                    this.scheduleList.SelectedItem = lastScheduleEntity;
                                }
                            }
                        }
                        // For a modified entity, the item at the selected index is replaced with a
                        // clone of the snapshot. The cast needs ItemsSource to be an
                        // ObservableCollection, so that the replacement notifies the list.
                        // Reselecting the index brings the restored item back into view and
                        // selection.
                        if (selectedScheduleEntity.State == EntityState.Modified)
                        {
                            Int32 scheduleIndex = this.scheduleList.SelectedIndex;

                            ((ObservableCollection<ReportScheduleEntity>)this.scheduleList.ItemsSource)[scheduleIndex] = this.mLastEditedEntity.Clone() as ReportScheduleEntity;

                            this.scheduleList.SelectedIndex = scheduleIndex;
                        }

                        this.EnableDisableEditing(true);
                    }
                    break;
                case "ReportScheduleOpenMail":
                {

                    // Opens the recipient-list editor or the mailing-list editor, depending on the
                    // selected entity's mail address type; both editors get the entity itself
                    // through Init.
                    switch (selectedScheduleEntity.MailAddressType)
                    {
                        case ReportScheduleSendMailType.ElencoDestinatari:
                        {
                            ScheduleMailAddress control = new ScheduleMailAddress();
                            control.Init(selectedScheduleEntity);
                            mParentWindow.ShowChildWindowAsync(control, new TextItem("Definizione indirizzi mail", -1),
                                () =>
                                {
                                    UserMessageResult result = control.Result;
                                },
                                (Exception ex) => { return; }, DialogWindowMode.NestedOrExternal);
                            break;
                        }
                        case ReportScheduleSendMailType.MailingList:
                        {
                            ScheduleMailingList control = new ScheduleMailingList();
                            control.Init(selectedScheduleEntity);
                            mParentWindow.ShowChildWindowAsync(control, new TextItem("Definizione Mailing List", -1),
                                () =>
                                {
                                    UserMessageResult result = control.Result;
                                },
                                (Exception ex) => { return; }, DialogWindowMode.NestedOrExternal);
                        }
                            break;
                    }
                }
                break;
            }
            this.mParentCommandExecuted(sender, e);
        }
        /// <summary>
        /// The parent's handler runs first, then this control overwrites e.CanExecute for its six
        /// actions; any other command keeps the parent's result. With nothing selected, the state
        /// counts as Unchanged. So Insert is allowed with no selection, while Modify and Delete
        /// also need a selected item.
        /// </summary>
        private void UICommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            String action = RibbonHelper.GetActionFromCommand(e.Command);

            this.mParentCommandCanExcecute(sender, e);

            EntityState state = this.GetSelectedItemState();
            switch (action)
            {
                case "InsertReportSchedule":
                    e.CanExecute = mSchAndEmailModuleActive &&
                                (state == EntityState.Unchanged) && UserContextCore.Current.UserSecurity.AllowReportScheduler;
                    break;
                case "ModifyReportSchedule":
                    e.CanExecute = mSchAndEmailModuleActive &&
                                    (state == EntityState.Unchanged) &&
                                    (state != EntityState.Added) &&
                    UserContextCore.Current.UserSecurity.AllowReportScheduler && this.scheduleList.SelectedItem != null;
                    break;
                case "DeleteReportSchedule":
                    e.CanExecute = mSchAndEmailModuleActive && (state == EntityState.Unchanged) && UserContextCore.Current.UserSecurity.AllowReportScheduler && this.scheduleList.SelectedItem != null;
                    break;
                case "SaveReportSchedule":
                    // Save, Cancel and Open Mail are enabled only while the selected entity is
                    // Added or Modified, which is when EnableDisableEditing(false) has unlocked
                    // the fields.
                    e.CanExecute = mSchAndEmailModuleActive && ((state == EntityState.Added) || (state == EntityState.Modified)) && UserContextCore.Current.UserSecurity.AllowReportScheduler;
                    break;
                case "CancelReportSchedule":
                    e.CanExecute = mSchAndEmailModuleActive && ((state == EntityState.Added) || (state == EntityState.Modified)) && UserContextCore.Current.UserSecurity.AllowReportScheduler;
                    break;
                case "ReportScheduleOpenMail":
                {
                    e.CanExecute = mSchAndEmailModuleActive && ((state == EntityState.Added) || (state == EntityState.Modified)) && UserContextCore.Current.UserSecurity.AllowReportScheduler;
                }
                    break;

            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Reads the schedules only while the list is enabled, which means no edit is in progress.
        /// The callback fills the controls and then syncs the edit state and dynamic values with
        /// the selection.
        /// </summary>
        private void UCReportScheduler_Loaded(object sender, RoutedEventArgs e)
        {
            if ((this.scheduleList != null) && 
                (this.scheduleList.IsEnabled == true))
            {
                this.mServiceClient.ReadReportSchedulesAsync(
                    (List<ReportScheduleEntity> schedules) =>
                    {
                        this.UIInitControls(schedules);
                        this.ManageSelectedItem();
                    });
            }
        }

        #endregion

        #region Util
        /// <summary>
        /// Runs on every selection change. Without stored TemplateXml the template is the parent
        /// window's current entity; otherwise it is deserialized from the schedule. Its dynamic
        /// date attributes fill the dynamic values list. The lock state is updated only while the
        /// list is enabled, so a selection change made during an edit does not relock the fields.
        /// With no selection, everything is locked.
        /// </summary>
        private void ManageSelectedItem()
        {
            ReportScheduleEntity selectedScheduleEntity = this.scheduleList.SelectedItem as ReportScheduleEntity;
            if (selectedScheduleEntity != null)
            {
                AbstractReportEntity template = null;
                if (string.IsNullOrWhiteSpace(selectedScheduleEntity.TemplateXml))
                {
                    template = this.mParentWindow.GetEntity<AbstractReportEntity>();
                }
                else
                {
                    template = SerializeHelper.DeserializeTemplate(mParentWindow.GetEntityType(), selectedScheduleEntity.TemplateXml) as AbstractReportEntity;
                }
                this.DynamicDateValues = UserControls.DynamicValuesHelper.GetDynamicDateAttribute(template);
                if (this.scheduleList.IsEnabled)
                {
                    if ((selectedScheduleEntity.State == EntityState.Added) ||
                        (selectedScheduleEntity.State == EntityState.Modified))
                    {
                        this.EnableDisableEditing(false);
                    }
                    else
                    {
                        this.EnableDisableEditing(true);
                    }
                }
            }
            else
            {
                this.EnableDisableEditing(true);
            }
        }
        /// <summary>
        /// Returns Unchanged when nothing is selected; the can-execute rules depend on this
        /// default.
        /// </summary>
        private EntityState GetSelectedItemState()
        {
            ReportScheduleEntity selectedScheduleEntity = this.scheduleList.SelectedItem as ReportScheduleEntity;
            if (selectedScheduleEntity != null)
            {
                return selectedScheduleEntity.State;
            }
            return EntityState.Unchanged;
        }
        #endregion

        /// <summary>
        /// Detaches the Loaded handler, command bindings, parent handlers, data bindings and visual
        /// tree event handlers, then drops the content.
        /// </summary>
        public void Dispose()
        {
            this.Loaded -= UCReportScheduler_Loaded;
            this.CommandBindings.Clear();
            this.mParentCommandExecuted = null;
            this.mParentCommandCanExcecute = null;
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Content = null;
        }

        /// <summary>
        /// Returns true for the user named superuser (compared in lower case) or a user allowed
        /// company templates. Otherwise it looks at the selected item as a TemplateEntity. An item
        /// with no owner can be deleted only by superuser, and an owned item only by its owner,
        /// compared case-insensitively. Returns false when there is no current user context or no
        /// such item.
        /// </summary>
        public Boolean CanDeleteTemplate()
        {
            if (UserContext.Current != null)
            {
                if (((UserContext.Current.User.ToLower() == "superuser") ||
                        (UserContextCore.Current.UserSecurity.CompanyTemplateAllow == true)))
                {
                    return true;
                }
                TemplateEntity selectedTemplate = this.scheduleList.SelectedItem as TemplateEntity;
                if (selectedTemplate != null)
                {
                    if ((string.IsNullOrEmpty(selectedTemplate.User) &&
                            UserContext.Current.User.ToLower() == "superuser") ||
                        ((!string.IsNullOrEmpty(selectedTemplate.User) &&
                            UserContext.Current.User.ToLower() == selectedTemplate.User.ToLower())))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void IUIApplicationMenuContent.Activate()
        {
            this.Focus();
        }

        /// <summary>
        /// Builds one combo item for each export type value, with its integer value and display
        /// text. Enum values without a case here get an empty text but are still listed.
        /// </summary>
        public EnumCollection<ComboItem> CreateEnumCollectionForExportType()
        {
            Type enumType = typeof(ReportScheduleExportType);
            EnumCollection<ComboItem> collection = new EnumCollection<ComboItem>();

            foreach (var value in Enum.GetValues(enumType))
            {
                string description = String.Empty;
                if (value is ReportScheduleExportType)
                {
                    switch ((ReportScheduleExportType)value)
                    {
                        case ReportScheduleExportType.PDF:
                        {
                            description = new TextItem("PDF", -1).Text;
                                break;
                        }
                        case ReportScheduleExportType.Excel:
                        {
                            description = new TextItem("Excel", -1).Text;
                                break;
                        }
                        case ReportScheduleExportType.Native:
                        {
                            description = new TextItem("Formato nativo", -1).Text;
                                break;
                        }
                    }
                }
                collection.Add(new ComboItem { Text = description, Value = (int)value });
            }
            return collection;
        }
        /// <summary>
        /// Same pattern for mail address types; only the recipient list and mailing list values get
        /// a text.
        /// </summary>
        public EnumCollection<ComboItem> CreateEnumCollectionForMail()
        {
            Type enumType = typeof(ReportScheduleSendMailType);
            EnumCollection<ComboItem> collection = new EnumCollection<ComboItem>();

            foreach (var value in Enum.GetValues(enumType))
            {
                string description = String.Empty;
                if (value is ReportScheduleSendMailType)
                {
                    switch ((ReportScheduleSendMailType)value)
                    {
                        case ReportScheduleSendMailType.ElencoDestinatari:
                        {
                            description = new TextItem("Elenco destinatari", -1).Text;
                        }
                            break;
                        case ReportScheduleSendMailType.MailingList:
                        {
                            description = new TextItem("Mailing list", -1).Text;
                        }
                            break;
                    }
                }
                collection.Add(new ComboItem { Text = description, Value = (int)value });
            }
            return collection;
        }
        /// <summary>
        /// Same pattern for frequencies, but the items are sorted with SortEnumValues before
        /// conversion. NONE has no case, so it appears first with an empty text.
        /// </summary>
        public EnumCollection<ComboItem> CreateEnumCollectionForFrequency()
        {
            Type enumType = typeof(ReportScheduleFrequency);
            List<ComboItem> collection = new List<ComboItem>();

            foreach (var value in Enum.GetValues(enumType))
            {
                string description = String.Empty;
                if (value is ReportScheduleFrequency)
                {
                    switch ((ReportScheduleFrequency)value)
                    {
                        case ReportScheduleFrequency.M30:
                        {
                            description = new TextItem("30 minuti", -1).Text;
                        }
                            break;
                        case ReportScheduleFrequency.H1:
                        {
                            description = new TextItem("1 ora", -1).Text;
                        }
                            break;
                        case ReportScheduleFrequency.H2:
                        {
                            description = new TextItem("2 ore", -1).Text;
                        }
                            break;
                        case ReportScheduleFrequency.H4:
                        {
                            description = new TextItem("4 ore", -1).Text;
                        }
                            break;
                        case ReportScheduleFrequency.H8:
                        {
                            description = new TextItem("8 ore", -1).Text;
                        }
                            break;
                        case ReportScheduleFrequency.H12:
                        {
                            description = new TextItem("12 ore", -1).Text;
                        }
                            break;
                        case ReportScheduleFrequency.H24:
                        {
                            description = new TextItem("Giornaliera", -1).Text;
                        }
                            break;
                        case ReportScheduleFrequency.W1:
                        {
                            description = new TextItem("Settimanale", -1).Text;
                        }
                            break;
                        case ReportScheduleFrequency.MM1:
                        {
                            description = new TextItem("Mensile", -1).Text;
                        }
                            break;
                    }
                }
                collection.Add(new ComboItem { Text = description, Value = (int)value });
            }

            collection = collection.OrderBy(a => this.SortEnumValues(a)).ToList();
            return Builder.EnumCollectionBuilder.ConvertList(collection);
        }

        /// <summary>
        /// Sort key: NONE becomes -2 and M30 becomes -1, so they come first in that order. Every
        /// other frequency keeps its integer value, so the rest follow in ascending numeric order
        /// whatever numbers NONE and M30 have.
        /// </summary>
        private Int32 SortEnumValues(ComboItem item)
        {
            if (item.Value == (Int32)ReportScheduleFrequency.NONE)
            {
                return -2;
            }
            if (item.Value == (Int32)ReportScheduleFrequency.M30)
            {
                return -1;
            }
            return item.Value;
        }
    }
}
