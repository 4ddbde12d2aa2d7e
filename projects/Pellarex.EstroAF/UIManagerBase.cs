/*
 * Mediates between a hosting window and the entity it edits. At construction it creates every
 * public control-descriptor property by reflection; once an entity is set, it listens to change
 * notifiers and routes data changes, permission checks and before/after action hooks first to
 * overridable virtual methods and then to a VBScript engine. Action permissions live in a
 * name-to-bool cache that a restartable 200 ms timer recomputes in one batch, posted to the same
 * single-thread synchronization context that receives data-change delegates. Init must run before
 * SetEntityAsync, because it creates the script engine that several hooks call without a null
 * check, and CommandReceiver must be set before the first command is built. Widgets are linked to
 * entity or row properties through a mapping list and are filled, suspended and resumed on
 * thread-pool work items, while a per-thread EnableWCF flag is switched around each hook.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.VBScript;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Xml.Linq;
namespace Pellarex.EstroAF
{
    /// <summary>
    /// Most IUIManager members are implemented explicitly, so the window reaches them only through
    /// the interface. Inside the class, iThis casts to the interface to reach the same members,
    /// which is why the code reads and writes iThis.EnableWCF rather than a field.
    /// </summary>
    public class UIManagerBase : AbstractUIManager, Pellarex.EstroAF.Core.IUIManager, IDisposable
    {
        /// <summary>
        /// Nomi delle azioni standard inviate dalle finestre (comandi del ribbon).
        /// </summary>
        public const string Action_Clean = "Clean";
        public const string Action_SelectTemplate = "SelectTemplate";
        public const string Action_SaveTemplate = "SaveTemplate";
        public const string Action_DeleteTemplate = "DeleteTemplate";
        public const string Action_MakeDefaultTemplate = "MakeDefaultTemplate";
        public const string Action_OpenState = "OpenState";
        public const string Action_SaveState = "SaveState";
        public const string Action_DeleteState = "DeleteState";
        public const string Action_FirstPhase = "FirstPhase";
        public const string Action_PreviousPhase = "PreviousPhase";
        public const string Action_NextPhase = "NextPhase";
        public const string Action_LastPhase = "LastPhase";

        /// <summary>
        /// Permesso di menu richiesto per eseguire le azioni (UserContextCore.GetUserMenuSecurity).
        /// </summary>
        public const string Permission_Execute = "Execute";

        /// <summary>
        /// Chiave del comando UI che esegue un'azione sul server.
        /// </summary>
        public const string Command_ExecuteAction = "ExecuteAction";

        /// <summary>
        /// Backing field for ClientCommand, built on first read and disposed and set to null by
        /// Dispose.
        /// </summary>
        ClientCommand mClientCommand;

        /// <summary>
        /// If DynamicContainersDescriptor implements IControlDescriptor, the constructor's
        /// reflection pass creates this value and calls Init with the shared mDynamicContainers
        /// collection. The descriptor and IUIManager.DynamicContainers then work on the same
        /// collection.
        /// </summary>
        public DynamicContainersDescriptor DynamicContainers
        {
            get;
            set;
        }

        /// <summary>
        /// Hook run by IUIManager.BeforeCustomizeGetEntityDataInfo with EnableWCF switched on for
        /// the calling thread and restored afterwards; the default does nothing.
        /// </summary>
        protected virtual void CustomizeGetEntityDataInfo(string entityName, CustomGetEdiOptions options)
        {

        }
        /// <summary>
        /// Hook run by IUIManager.BeforeCustomizeOpenModal with EnableWCF switched off for the
        /// calling thread and restored afterwards; the default does nothing.
        /// </summary>
        protected virtual void CustomizeOpenModal(string modalName, CustomOpenModalOptions options)
        {

        }

        /// <summary>
        /// Returns the list built by IUIManager.CustomizeOverrideControls, which is a copy of the
        /// window's list plus any edits made in OnCustomizeOverrideControls. Before that call it is
        /// an empty list, not null.
        /// </summary>
        public List<OverrideControl> OverrideControls
        {
            get
            {
                return mMergedOverrideControls;
            }
        }


        /// <summary>
        /// Set only through IUIManager.SetFormatInfoList, and cleared and nulled by Dispose.
        /// GetFormatInfoList turns a null value into an empty list.
        /// </summary>
        FormatInfoList mFormatInfoList;
        protected FormatInfoList FormatInfoList { get { return mFormatInfoList; } }


        /// <summary>
        /// Forwards to the private EnableNotification property. Its setter pushes the value into
        /// every notifier and discards it while no notifier list exists.
        /// </summary>
        bool IUIManager.EnableNotification
        {
            get
            {
                return EnableNotification;
            }
            set
            {
                EnableNotification = value;
            }
        }
        /// <summary>
        /// Created once by OnInitCore and disposed with the manager. The per-entity
        /// EntityVBScriptWrapper built on top of it is replaced on each SetEntityAsync.
        /// </summary>
        VBScriptEngineWrapper mScriptEngineWrapper;
        /// <summary>
        /// Becomes true in the second stage of a successful SetEntityAsync and is not reset
        /// anywhere in this class. Until then, IUIManager.AllowAction records unknown actions as
        /// denied without scheduling a recalculation.
        /// </summary>
        bool mOnDataLoadedCompleted;
        /// <summary>
        /// True from the start of SetEntityAsync until its second stage finishes or fails. While it
        /// is true, the timer handler returns before stopping the timer, so the timer (AutoReset by
        /// default) keeps firing every 200 ms. The permission batch then runs on the first tick
        /// after the flag clears.
        /// </summary>
        bool mSetEntityCriticalPath;
        /// <summary>
        /// Set to true by every entity or slave data change. SetEntityAsync resets it to false,
        /// except for action-view and data-view entities, which start as changed.
        /// </summary>
        protected bool HasDataChanged { get; private set; }

        /// <summary>
        /// Built on first use. CreateCommand also creates the shared mCommandInvoker from
        /// CommandReceiver, so the receiver must be assigned before this property is first read.
        /// </summary>
        protected ClientCommand ClientCommand
        {
            get
            {
                if (mClientCommand == null)
                {
                    mClientCommand = CreateCommand<ClientCommand>();
                }
                return mClientCommand;
            }
        }

        /// <summary>
        /// Set once by Dispose. Entry points and queued work items check it first and return
        /// silently when it is set.
        /// </summary>
        bool IsDisposed { get; set; }

        /// <summary>
        /// Guards the enumerations and changes of mNotifierList made in AddNotifier,
        /// DestroyNotifiers, EnableNotification and RunWithoutNotification.
        /// </summary>
        object mNotifierSyncObject = new object();

        /// <summary>
        /// The entity currently bound. SetEntityAsync replaces it and Dispose sets it to null;
        /// ForceAllowAction does nothing while it is null.
        /// </summary>
        protected AbstractBindableEntity mEntity;
        /// <summary>
        /// Shared dynamic-container collection, which the constructor limits to one selection at a
        /// time.
        /// </summary>
        EnumDyamicContainerCollection mDynamicContainers;

        List<OverrideControl> mMergedOverrideControls = new List<OverrideControl>();

        /// <summary>
        /// Debounce timer. ForceAllowAction stops and restarts it, so a burst of calls produces one
        /// recalculation 200 ms after the last call. Example: calls at 0, 120 and 180 ms each
        /// restart the interval, and Elapsed fires near 380 ms. Dispose stops the timer and sets it
        /// to null, which is why ForceAllowAction uses the null-conditional operator.
        /// </summary>
        System.Timers.Timer mForceAllowActionTimer = new System.Timers.Timer(200);

        /// <summary>
        /// Name of the last action for which the script BeforeAction ran.
        /// OnScriptAllowActionAndBeforeAction skips the script when the same action comes round
        /// again, for example when two successive loads both report card status 4. It starts empty,
        /// so the first action always runs.
        /// </summary>
        string mScriptLastBeforeAction = string.Empty;

        /// <summary>
        /// Reflection pass over this type's public properties. Each property whose type implements
        /// IControlDescriptor gets a fresh instance and is registered, and list-like descriptors
        /// have their selection changes wired to the permission recalculation. The synchronization
        /// context and the timer are wired last.
        /// </summary>
        public UIManagerBase()
        {
            // Random identifier used only in the trace line written by OnInitCore.
            _debug = Guid.NewGuid().ToString();
            mDynamicContainers = new EnumDyamicContainerCollection();
            mDynamicContainers.AllowMultipleSelection = false;
            // Cached for GetPropertyInfo and for the descriptor scan in SyncWidgetModelView.
            // Dispose reads the properties again instead of using this array.
            mProperties = GetType().GetProperties();

            foreach (var propertyInfo in mProperties)
            {
                if (typeof(IControlDescriptor).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    // The second argument allows a non-public parameterless constructor. The value
                    // is assigned through SetValue, so each descriptor property needs a setter.
                    var controlDesc = Activator.CreateInstance(propertyInfo.PropertyType, true);

                    propertyInfo.SetValue(this, controlDesc, null);
                    var controlDescriptor = controlDesc as ControlDescriptor;
                    if (controlDescriptor != null)
                    {
                        // Keyed by the lowercased property name, while ManagerPropertyName below
                        // keeps the original case. Only ControlDescriptor subclasses are stored
                        // here; other IControlDescriptor types are created and assigned but not
                        // registered.
                        AutoControlDescriptors.Add(propertyInfo.Name.ToLower(), controlDescriptor);

                    }
                    if (controlDesc is IControlDescriptor)
                    {
                        ((IControlDescriptor)controlDesc).ManagerPropertyName = propertyInfo.Name;
                    }
                    // When the selection moves in a grid, list view or list box, ForceAllowAction
                    // runs, so permissions that depend on the current row are recomputed after the
                    // debounce delay. Dispose removes the same handlers.
                    if (controlDesc is GridControlDescriptor)
                    {
                        GridControlDescriptor controlDescriptorEx = (GridControlDescriptor)controlDesc;
                        controlDescriptorEx.CurrentPositionChanged += CurrentPositionChanged;
                    }
                    if (controlDesc is ListViewControlDescriptor)
                    {
                        ListViewControlDescriptor controlDescriptorEx = (ListViewControlDescriptor)controlDesc;
                        controlDescriptorEx.CurrentPositionChanged += CurrentPositionChanged;
                    }
                    if (controlDesc is ListBoxControlDescriptor)
                    {
                        ListBoxControlDescriptor controlDescriptorEx = (ListBoxControlDescriptor)controlDesc;
                        controlDescriptorEx.CurrentPositionChanged += CurrentPositionChanged;
                    }
                    if (controlDesc is DynamicContainersDescriptor)
                    {
                        DynamicContainersDescriptor controlDescriptorEx = (DynamicContainersDescriptor)controlDesc;
                        // Binds the descriptor to the shared container collection created above.
                        controlDescriptorEx.Init(mDynamicContainers);
                    }
                    // An operation-result descriptor holds three list views (positive, negative
                    // and error), and each is hooked separately. They are dereferenced here, so
                    // its constructor must have created all three.
                    if (controlDesc is OperationResultControlDescriptor)
                    {
                        OperationResultControlDescriptor controlDescriptorEx = (OperationResultControlDescriptor)controlDesc;

                        ListViewControlDescriptor positive = controlDescriptorEx.PositiveControlDescriptor;

                        positive.CurrentPositionChanged += CurrentPositionChanged;

                        ListViewControlDescriptor negative = controlDescriptorEx.NegativeControlDescriptor;
                        negative.CurrentPositionChanged += CurrentPositionChanged;

                        ListViewControlDescriptor error = controlDescriptorEx.ErrorControlDescriptor;
                        error.CurrentPositionChanged += CurrentPositionChanged;
                    }
                }
            }
            // Maps each action name to its last computed permission; writes happen under
            // mActionCanExecuteCacheLock.
            mActionCanExecuteCache = new Dictionary<string, bool>();
            // Context onto which data-change delegates, permission batches and control-descriptor
            // calls are posted.
            mDataChangedSynchronizationContext = new SingleThreadSynchronizationContext();
            // AllDelegateExecuted triggers SyncContextDelegateCompleted. The two state callbacks
            // let the context read and write the current items of the stored descriptors.
            mDataChangedSynchronizationContext.AllDelegateExecuted += SyncContextDelegateCompleted;
            mDataChangedSynchronizationContext.GetControlDescriptorState += GetControlDescriptorState;
            mDataChangedSynchronizationContext.SetControlDescriptorState += SetControlDescriptorState;

            mForceAllowActionTimer.Elapsed += mForceAllowActionTimer_Elapsed;
            AutoDT = new Dictionary<string, AutoDTItem>();
        }
        /// <summary>
        /// Managed thread id reported by the synchronization context.
        /// </summary>
        public int ThreadId
        {
            get
            {
                return mDataChangedSynchronizationContext.ThreadId;
            }
        }
        /// <summary>
        /// Snapshot of every stored descriptor that implements IControlDescriptorStore, each paired
        /// with its UICurrentItem. SafePost and InvokeDataSlaveChanged take this snapshot on the
        /// calling thread at posting time and pass it as the post's State.
        /// </summary>
        private List<ControlDescriptorState> GetControlDescriptorState()
        {
            return AutoControlDescriptors.OfType<IControlDescriptorStore>().Select(a => new ControlDescriptorState() { Instance = a, CurrentItem = a.UICurrentItem }).ToList();
        }
        /// <summary>
        /// Restores a snapshot by writing each saved item into the descriptor's CurrentItem, not
        /// into UICurrentItem.
        /// </summary>
        private void SetControlDescriptorState(List<ControlDescriptorState> list)
        {
            list.ForEach(a =>
            {
                a.Instance.CurrentItem = a.CurrentItem;
            });
        }
        /// <summary>
        /// The argument is ignored; any selection change only schedules a permission recalculation.
        /// </summary>
        void CurrentPositionChanged(CurrentPositionArg arg)
        {
            ForceAllowAction();
        }


        /// <summary>
        /// Holds descriptors by name. Constructor-created ones sit under their lowercased property
        /// name; script-created ones sit under the exact path or name they were requested with.
        /// </summary>
        public AutoControlDescriptorStorage AutoControlDescriptors { get; set; } = new AutoControlDescriptorStorage();

        /// <summary>
        /// Maps an entity property path to a key in AutoControlDescriptors. Lookups lowercase both
        /// sides, so 'Entity.Code' and 'entity.code' match.
        /// </summary>
        public List<PropertyPathToContorlDescriptNameItem> PropertyPathToControlDescriptorName { get; set; } = new List<PropertyPathToContorlDescriptNameItem>();

        /// <summary>
        /// Same kind of mapping for dotted column names that do not start with 'Entity.';
        /// GetScriptColumnControl fills it.
        /// </summary>
        public List<PropertyPathToContorlDescriptNameItem> GridColumnToControlDescriptorName { get; set; } = new List<PropertyPathToContorlDescriptNameItem>();


        PropertyInfo[] mProperties;

        /// <summary>
        /// Same value as IUIManager.Entity: null before the first SetEntityAsync and after Dispose.
        /// </summary>
        public AbstractBindableEntity Entity
        {
            get
            {
                return mEntity;
            }
            private set
            {
                mEntity = value;
            }
        }
        /// <summary>
        /// Receives the merged override list built by IUIManager.CustomizeOverrideControls and may
        /// edit it in place; the default leaves it unchanged.
        /// </summary>
        public virtual void OnCustomizeOverrideControls(List<OverrideControl> overrideControls)
        {

        }
        /// <summary>
        /// Overrides add definitions to the list. The caller discards entries whose Property is
        /// null or empty.
        /// </summary>
        public virtual void OnCustomizeControlDescriptor(List<AutoControDescriptionDefinition> definitions)
        {

        }
        /// <summary>
        /// Collects subclass definitions and drops those without a Property. Each remaining
        /// PropertyPath is mapped to itself unless a mapping already exists, then the whole list
        /// goes to the descriptor storage.
        /// </summary>
        void IUIManager.CustomizeControlDescriptor()
        {
            List<AutoControDescriptionDefinition> definitions = new List<AutoControDescriptionDefinition>();
            OnCustomizeControlDescriptor(definitions);
            definitions.RemoveAll(a => string.IsNullOrEmpty(a.Property));
            foreach (var userDefinitionItem in definitions)
            {

                // The match ignores case. An existing mapping for the same path is kept, even if
                // it points to a different descriptor name.
                var propertyPathToControlDescriptorName = PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == userDefinitionItem.PropertyPath.ToLower());
                if (propertyPathToControlDescriptorName == null)
                {
                    PropertyPathToControlDescriptorName.Add(new PropertyPathToContorlDescriptNameItem()
                    {
                        PropertyPath = userDefinitionItem.PropertyPath,
                        ControlDescriptorName = userDefinitionItem.PropertyPath
                    });
                }
            }
            AutoControlDescriptors.Add(definitions);
        }
        #region Eventi di business

        /// <summary>
        /// Called on the synchronization context during SetEntityAsync, before the script's
        /// OnDataLoaded and while notifications are still off.
        /// </summary>
        protected virtual void OnDataLoaded()
        {

        }
        /// <summary>
        /// First stage of entity loading. After the subclass and script hooks, card entities ask
        /// the window for their card status. For status 1 or 4 it runs permission and BeforeAction
        /// checks for Insert or SelectTemplate, and a failed check sends Script_SetCardStatus with
        /// 3 and the messages.
        /// </summary>
        private void OnDataLoadedCore()
        {

            OnDataLoaded();

            mScriptEngineWrapper?.Execute("OnDataLoaded", Entity);

            if (Entity is AbstractCardEntity)
            {
                var menuItemConfig = GetMenuItemConfig();
                // A fresh invoker for the current CommandReceiver, separate from mCommandInvoker,
                // which is passed on to the helper checks.
                var uiCommandInvoker = UICommandInvokerFactory.Create(((IUIManager)this).CommandReceiver);
                var cardStatus = uiCommandInvoker.Execute(new UICommand()
                {
                    Key = "Script_GetCardStatus",
                    Params = new object[] { }
                });
                // A customized menu item that does not come from script takes the SDK path, where
                // C# OnAllowAction is combined with the script. Otherwise the script-only path
                // runs, and only with an active engine. Any other status, including a null status
                // that Convert turns into 0, triggers nothing.
                if (menuItemConfig != null && menuItemConfig.IsCustomized() && !menuItemConfig.IsFromScript)
                {
                    switch (Convert.ToInt32(cardStatus))
                    {
                        case 1:
                            OnSDKAllowActionAndBeforeAction("Insert", uiCommandInvoker);
                            break;
                        case 4:
                            OnSDKAllowActionAndBeforeAction("SelectTemplate", uiCommandInvoker);
                            break;
                    }
                }
                else if (mScriptEngineWrapper != null && mScriptEngineWrapper.IsActive)
                {

                    switch (Convert.ToInt32(cardStatus))
                    {
                        case 1:
                            OnScriptAllowActionAndBeforeAction("Insert", uiCommandInvoker);
                            break;
                        case 4:
                            OnScriptAllowActionAndBeforeAction("SelectTemplate", uiCommandInvoker);
                            break;
                    }
                }
                // Runs for every card entity whatever the menu configuration, and catches its own
                // exceptions.
                SafeCheckIsSlaveMirrorTables(uiCommandInvoker, cardStatus);
            }
        }
        /// <summary>
        /// Script-only variant: the script decides starting from true, ignoring OnAllowAction. A
        /// denial sends status 3 with a fixed message and schedules a recalculation. An allowed
        /// action runs the script BeforeAction unless it was the last one run, and errors from it
        /// send status 3 with those messages.
        /// </summary>
        private void OnScriptAllowActionAndBeforeAction(string action, UICommandInvoker UICommandInvoker)
        {
            if (!OnScriptAllowAction(action, true))
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem("Operazione non consentita", -1));
                UICommandInvoker.Execute(new UICommand()
                {
                    Key = "Script_SetCardStatus",
                    Params = new object[] { 3, messages }
                });
                ForceAllowAction();
            }
            else
            {
                // Repeat guard. If the previous call already ran BeforeAction for 'Insert', a
                // second 'Insert' skips it; a different action in between resets the guard.
                if (mScriptLastBeforeAction != action)
                {
                    MessageList messages = new MessageList();
                    mScriptLastBeforeAction = action;
                    OnScriptBeforeAction(action, messages);
                    if (messages.HasErrors)
                    {
                        UICommandInvoker.Execute(new UICommand()
                        {
                            Key = "Script_SetCardStatus",
                            Params = new object[] { 3, messages }
                        });
                        ForceAllowAction();

                    }
                }
            }
        }
        /// <summary>
        /// SDK variant. Permission combines OnAllowAction with the script, and BeforeAction runs
        /// the C# hook and then the script through OnBeforeActionCore, with no repeat guard.
        /// </summary>
        private void OnSDKAllowActionAndBeforeAction(string action, UICommandInvoker UICommandInvoker)
        {
            if (!OnAllowActionCore(action))
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem("Operazione non consentita", -1));
                UICommandInvoker.Execute(new UICommand()
                {
                    Key = "Script_SetCardStatus",
                    Params = new object[] { 3, messages }
                });
                ForceAllowAction();
            }
            else
            {
                MessageList messages = OnBeforeActionCore(action);
                if (messages.HasErrors)
                {
                    UICommandInvoker.Execute(new UICommand()
                    {
                        Key = "Script_SetCardStatus",
                        Params = new object[] { 3, messages }
                    });
                    ForceAllowAction();

                }
            }
        }
        #region DataChanged
        /// <summary>
        /// Runs inside notifier_DataChanged with EnableWCF on for the current thread; the default
        /// does nothing.
        /// </summary>
        protected virtual void OnDataChanged(DataChangedEventArgs e)
        {

        }

        /// <summary>
        /// Calls the subclass first, then the script function named after the property plus
        /// '_Change'. For Property 'Amount' that is 'Amount_Change', called with the entity.
        /// </summary>
        private void OnDataChangedCore(DataChangedEventArgs e)
        {

            OnDataChanged(e);

            mScriptEngineWrapper.Execute($"{e.Property}_Change", Entity);
        }


        protected virtual void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {

        }
        /// <summary>
        /// The script name is the slave name, the property name and '_Change' run together. Slave
        /// 'Rows' and property 'Qty' give 'RowsQty_Change', called with the entity and the changed
        /// row; InvokeDataSlaveChanged passes a null row.
        /// </summary>
        private void OnDataSlaveChangedCore(DataSlaveChangedEventArgs e)
        {

            OnDataSlaveChanged(e);

            mScriptEngineWrapper.Execute($"{e.DataSlave}{e.Property}_Change", Entity, e.CurrentItem);

        }
        #endregion
        /// <summary>
        /// Returning null means no messages; the callers replace it with an empty list.
        /// </summary>
        protected virtual MessageList OnBeforeAction(string action)
        {
            return null;
        }
        /// <summary>
        /// The script BeforeAction runs only when the subclass returned no errors. Its messages are
        /// appended to the same list, so one list carries both.
        /// </summary>
        MessageList OnBeforeActionCore(string action)
        {
            MessageList messages = OnBeforeAction(action);
            if (messages == null)
            {
                messages = new MessageList();
            }
            if (!messages.HasErrors)
            {
                OnScriptBeforeAction(action, messages);
            }
            return messages;
        }
        /// <summary>
        /// Records the action for the repeat guard, then lets the script fill a fresh list. That
        /// list's items are copied only when it contains an error, and then all of them are copied,
        /// warnings included. A script that adds only warnings contributes nothing.
        /// </summary>
        private void OnScriptBeforeAction(string action, MessageList messages)
        {
            mScriptLastBeforeAction = action;
            MessageList ml = new MessageList();
            mScriptEngineWrapper.Execute("BeforeAction", action, Entity, ml);
            if (ml != null && ml.HasErrors)
            {
                ml.ToList().ForEach(a =>
                {
                    messages.Add(a);
                });
            }
        }
        /// <summary>
        /// Grid-row version of OnBeforeActionCore with the same error rule. It calls the script's
        /// BeforeActionGrid with the row and leaves the repeat guard untouched.
        /// </summary>
        private MessageList OnBeforeActionGridCore(string action, object row)
        {
            MessageList messages = OnBeforeAction(action);
            if (messages == null)
            {
                messages = new MessageList();
            }
            if (!messages.HasErrors)
            {
                MessageList ml = new MessageList();
                mScriptEngineWrapper.Execute("BeforeActionGrid", action, Entity, row, ml);
                if (ml != null && ml.HasErrors)
                {
                    ml.ToList().ForEach(a =>
                    {
                        messages.Add(a);
                    });
                }
            }
            return messages;
        }
        protected virtual void OnAction(string action)
        {

        }
        /// <summary>
        /// Only the subclass hook runs for the action itself; there is no script call at this
        /// stage.
        /// </summary>
        private void OnActionCore(string action)
        {
            OnAction(action);
        }
        protected virtual void OnAfterAction(string action)
        {

        }
        /// <summary>
        /// Subclass hook first, then the script's AfterAction with the action and the entity.
        /// </summary>
        private void OnAfterActionCore(string action)
        {
            OnAfterAction(action);
            mScriptEngineWrapper.Execute("AfterAction", action, Entity);

        }
        /// <summary>
        /// Grid-row version, calling the script's AfterActionGrid with the row. Paste also arrives
        /// here, with action 'Paste' and a null row.
        /// </summary>
        private void OnAfterActionGridCore(string action, object row)
        {
            OnAfterAction(action);
            mScriptEngineWrapper.Execute("AfterActionGrid", action, Entity, row);

        }
        /// <summary>
        /// Default permission: only 'Conservation' is denied. The result is the starting value,
        /// which the script may then change.
        /// </summary>
        protected virtual bool OnAllowAction(string action)
        {
            if (action == "Conservation")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The subclass result seeds the script's Enable flag, and the script's final value wins.
        /// Example: OnAllowAction returns false and the script sets Enable to true, so the action
        /// is allowed.
        /// </summary>
        bool OnAllowActionCore(string action)
        {
            var enableAction = OnAllowAction(action);
            return OnScriptAllowAction(action, enableAction);
        }
        /// <summary>
        /// The script receives the action, the entity and a mutable parameter object, and Enable is
        /// returned as it stands after the call. If the script does not touch Enable, the input
        /// value comes back.
        /// </summary>
        private bool OnScriptAllowAction(string action, bool allow)
        {
            var allowAction = new ScriptAllowActionParam()
            {
                Enable = allow
            };
            mScriptEngineWrapper.Execute("AllowAction", action, Entity, allowAction);
            return allowAction.Enable;
        }
        /// <summary>
        /// The subclass OnInit runs first. The engine is then created only if absent and given the
        /// client and SDK parameters. Reading ClientCommand here builds the shared command invoker,
        /// so CommandReceiver must already be set.
        /// </summary>
        private void OnInitCore()
        {

            OnInit();
            if (mScriptEngineWrapper == null)
            {
                mScriptEngineWrapper = new VBScriptEngineWrapper(this, ClientCommand);
                mScriptEngineWrapper.Execute("SetScriptParams", ClientParam, SDKParam);
                System.Diagnostics.Trace.WriteLine("_debug 1 " + _debug + " " + DateTime.Now.ToString("o"));
            }
        }
        public virtual void OnInit()
        {

        }

        /// <summary>
        /// Entity-level change handler. EnableWCF is on for this thread while the hooks run and is
        /// switched off in finally. The inspector is told before the change and is called with null
        /// if a hook throws, and errors are shown to the user, not rethrown. A change to
        /// 'CurrentState' does not mark a wizard step as changed.
        /// </summary>
        void notifier_DataChanged(object sender, DataChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                iThis.EnableWCF = true;
                HasDataChanged = true;
                SetStepHasChangedOnWizardEntity(true, e.Property);
                iThis.DataChangedInspector?.BeforeDataChanged(e);
                OnDataChangedCore(e);
            }
            catch (Exception ex)
            {
                iThis.DataChangedInspector?.BeforeDataChanged(null);
                ex.AddInfo("Personalizzato", IsCustomized);
                ex.AddInfo("Property", e.Property);
                ClientCommand.ShowUserMessage(ex);
            }
            finally
            {
                iThis.EnableWCF = false;
            }
        }
        #endregion
        /// <summary>
        /// Schedules a permission recalculation rather than running it: stopping and restarting the
        /// timer pushes Elapsed 200 ms into the future. Does nothing after Dispose or before an
        /// entity is set.
        /// </summary>
        void ForceAllowAction()
        {
            if (IsDisposed || mEntity == null)
            {
                return;
            }
            mForceAllowActionTimer?.Stop();
            mForceAllowActionTimer?.Start();
        }
        /// <summary>
        /// Runs on a timer thread. Outside the SetEntityAsync critical path, it stops the timer and
        /// posts the batch to the synchronization context, so permission checks queue up behind
        /// pending data-change delegates.
        /// </summary>
        private void mForceAllowActionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (mSetEntityCriticalPath == true)
            {
                return;
            }
            mForceAllowActionTimer.Stop();
            if (IsDisposed)
            {
                return;
            }
            // RaiseAllDelegateExecuted is false for this post, so finishing the batch does not
            // raise AllDelegateExecuted, whose handler calls ForceAllowAction again.
            mDataChangedSynchronizationContext.SafePost(new DelegateExecutionArguments()
            {
                DelegateAction = x =>
                {
                    try
                    {
                        // Every declared action is re-evaluated under the cache lock, with
                        // EnableWCF off for the context thread. ToList copies the keys because
                        // values are assigned during the loop.
                        lock (mActionCanExecuteCacheLock)
                        {
                            iThis.EnableWCF = false;
                            foreach (var action in mActionCanExecuteCache.Keys.ToList())
                            {
                                bool allowAction = OnAllowActionCore(action);
                                mActionCanExecuteCache[action] = allowAction;
                            }
                        }
                        // Raised outside the lock, once all cached values are fresh.
                        if (iThis.ForceAllowActionCompleted != null)
                        {
                            iThis.ForceAllowActionCompleted();
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientCommand.ShowUserMessage(ex);
                    }
                },
                RaiseAllDelegateExecuted = false
            });
        }


        /// <summary>
        /// Callback the window sets to learn that a permission batch has finished.
        /// </summary>
        Action IUIManager.ForceAllowActionCompleted
        {
            get;
            set;
        }

        /// <summary>
        /// Backing property for the public CommandReceiver. CreateCommand reads it the first time a
        /// command is built.
        /// </summary>
        IUICommandReceiver IUIManager.CommandReceiver
        {
            get;
            set;
        }

        /// <summary>
        /// Oggetto che riceve i comandi UI del manager (la finestra che lo ospita).
        /// </summary>
        public IUICommandReceiver CommandReceiver
        {
            get { return iThis.CommandReceiver; }
            set { iThis.CommandReceiver = value; }
        }

        /// <summary>
        /// Runs the after-action hooks with notifications and EnableWCF off, schedules a permission
        /// recalculation, then calls the callback before notifications come back on. Exceptions get
        /// the action name attached and are rethrown. Notifications are set to true in finally,
        /// whatever they were before.
        /// </summary>
        void IUIManager.AfterActionAsync(string action, Action callback)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                EnableNotification = false;
                iThis.EnableWCF = false;
                OnAfterActionCore(action);
                ForceAllowAction();
                callback.Invoke();
            }
            catch (Exception ex)
            {
                ex.AddInfo("action", action);
                ex.AddInfo("Personalizzato", IsCustomized);
                throw;
            }
            finally
            {
                EnableNotification = true;
            }
        }
        /// <summary>
        /// Grid-row counterpart of AfterActionAsync, calling the script's AfterActionGrid with the
        /// row.
        /// </summary>
        void IUIManager.AfterActionOnGridRowAsync(string action, object row, Action callback)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                EnableNotification = false;
                iThis.EnableWCF = false;
                OnAfterActionGridCore(action, row);
                ForceAllowAction();
                callback.Invoke();
            }
            catch (Exception ex)
            {
                ex.AddInfo("action", action);
                ex.AddInfo("Personalizzato", IsCustomized);
                throw;
            }
            finally
            {
                EnableNotification = true;
            }
        }

        /// <summary>
        /// EnableWCF is on only while the subclass OnAction runs and is off again before the
        /// callback; notifications stay off until finally. No permission recalculation is scheduled
        /// here.
        /// </summary>
        void IUIManager.ActionAsync(string action, Action callback)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                iThis.EnableWCF = true;
                EnableNotification = false;
                OnActionCore(action);
                iThis.EnableWCF = false;
                callback.Invoke();
            }
            catch (Exception ex)
            {
                ex.AddInfo("action", action);
                ex.AddInfo("Personalizzato", IsCustomized);
                throw;
            }
            finally
            {
                EnableNotification = true;
            }
        }

        /// <summary>
        /// Saves this thread's EnableWCF value, runs the hook with it off, and restores the saved
        /// value before the callback.
        /// </summary>
        void IUIManager.BeforeCustomizeOpenModal(string modalName, CustomOpenModalOptions options, Action callback)
        {
            try
            {
                bool enableWCF = iThis.EnableWCF;
                iThis.EnableWCF = false;
                CustomizeOpenModal(modalName, options);
                iThis.EnableWCF = enableWCF;
                callback.Invoke();
            }
            catch (Exception ex)
            {
                ex.AddInfo("Personalizzato", IsCustomized);
                throw;
            }
        }
        /// <summary>
        /// Same pattern as BeforeCustomizeOpenModal, but the hook runs with EnableWCF on.
        /// </summary>
        void IUIManager.BeforeCustomizeGetEntityDataInfo(string entityName, CustomGetEdiOptions options, Action callback)
        {
            try
            {
                bool enableWCF = iThis.EnableWCF;
                iThis.EnableWCF = true;
                CustomizeGetEntityDataInfo(entityName, options);
                iThis.EnableWCF = enableWCF;
                callback.Invoke();
            }
            catch (Exception ex)
            {
                ex.AddInfo("Personalizzato", IsCustomized);
                throw;
            }
        }
        /// <summary>
        /// The callback always receives a list, never null. It is called inside the try, so an
        /// exception thrown by the callback is also annotated and rethrown.
        /// </summary>
        void IUIManager.BeforeActionAsync(string action, Action<MessageList> callback)
        {
            MessageList messages = null;
            try
            {
                EnableNotification = false;
                iThis.EnableWCF = false;
                messages = OnBeforeActionCore(action);
                if (messages == null)
                {
                    messages = new MessageList();
                }
                callback.Invoke(messages);
            }
            catch (Exception ex)
            {
                ex.AddInfo("action", action);
                ex.AddInfo("Personalizzato", IsCustomized);
                throw;
            }
            finally
            {
                EnableNotification = true;
            }
        }
        /// <summary>
        /// Row variant, using the script's BeforeActionGrid, with the same null handling and
        /// annotation.
        /// </summary>
        void IUIManager.BeforeActionOnGridRowAsync(string action, object row, Action<MessageList> callback)
        {
            MessageList messages = null;
            try
            {
                EnableNotification = false;
                iThis.EnableWCF = false;
                messages = OnBeforeActionGridCore(action, row);
                if (messages == null)
                {
                    messages = new MessageList();
                }
                callback.Invoke(messages);
            }
            catch (Exception ex)
            {
                ex.AddInfo("action", action);
                ex.AddInfo("Personalizzato", IsCustomized);
                throw;
            }
            finally
            {
                EnableNotification = true;
            }
        }
        /// <summary>
        /// The first declaration of an action stores false and schedules a recalculation; repeated
        /// declarations change nothing. The window therefore sees every new action as denied until
        /// the batch has run.
        /// </summary>
        void IUIManager.DeclareAction(string action)
        {
            if (IsDisposed)
            {
                return;
            }
            lock (mActionCanExecuteCacheLock)
            {
                if (!mActionCanExecuteCache.ContainsKey(action))
                {
                    mActionCanExecuteCache[action] = false;
                    ForceAllowAction();
                }
            }
        }
        void IUIManager.QueryAllowAction()
        {
        }

        AbstractBindableEntity IUIManager.Entity
        {
            get
            {
                return mEntity;
            }
        }
        /// <summary>
        /// Shows whether SetEntityAsync is still between its start and the end of its second stage.
        /// </summary>
        bool IUIManager.SetEntityCriticalPath
        {
            get
            {
                return mSetEntityCriticalPath;
            }
        }
        /// <summary>
        /// Two-stage entity switch. The synchronous part swaps the entity, rewires notifiers and
        /// runs script ribbon and slave setup with notifications off. Stage one then runs
        /// OnDataLoadedCore on the synchronization context. Stage two returns to the caller's
        /// context to re-enable notifications, publish the Entity change and call the callback.
        /// </summary>
        void IUIManager.SetEntityAsync(AbstractBindableEntity entity, Action callback)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                // Holds off timer-driven permission batches until stage two, or a failure, clears
                // the flag.
                mSetEntityCriticalPath = true;
                var oldEntity = mEntity;
                // The previous entity's script wrapper is disposed and detached before the swap;
                // stage two attaches a new one to the new entity.
                if (oldEntity is IEntityVBScript scriptEntity)
                {
                    scriptEntity.VBScriptWrapper?.Dispose();
                    scriptEntity.VBScriptWrapper = null;
                }
                mEntity = entity;
                HasDataChanged = false;
                // Action-view and data-view entities are treated as already changed from the
                // start.
                if (mEntity is AbstractActionViewEntity || mEntity is AbstractDataViewEntity)
                {
                    HasDataChanged = true;
                }
                SetStepHasChangedOnWizardEntity(true);
                // Notifiers are created once, for the first entity. Later entities are plugged
                // into the existing notifiers through UpdateNotifierSource.
                if (oldEntity == null)
                {
                    AnalizeAndCreateNotifier(mEntity);
                }
                else
                {
                    UpdateNotifierSource(mEntity);
                }

                // Notifications stay off from here until stage two, so changes made by the load
                // hooks are not forwarded by the notifiers.
                EnableNotification = false;
                // Each runs only once per manager: it needs an active engine and is skipped once
                // its Script* result is already set.
                OnScriptInitRibbon();
                OnScriptInitSlaves();


                // CreateOperation captures the caller's current SynchronizationContext, so stage
                // two is posted back to it.
                var asyncOp = AsyncOperationManager.CreateOperation(false);
                ThreadPoolHelper.SafePost(mDataChangedSynchronizationContext, x =>
                {
                    try
                    {

                        // Stage one, on the synchronization context. On failure the critical path
                        // is cleared and the error is shown. Stage two is then skipped, so the
                        // callback is not called and notifications stay off.
                        OnDataLoadedCore();
                    }
                    catch (Exception ex)
                    {
                        mSetEntityCriticalPath = false;
                        AddSetEntityExceptionInfo(ex);
                        ClientCommand.ShowUserMessage(ex);
                        return;
                    }
                    ThreadPoolHelper.SafePost(asyncOp, o =>
                    {
                        try
                        {
                            EnableNotification = true;
                            RaiseNotifyPropertyChanged("Entity");
                            ForceAllowAction();
                            // From now on, IUIManager.AllowAction schedules recalculations for
                            // unknown actions.
                            mOnDataLoadedCompleted = true;
                            // Script-capable entities get a new wrapper built on the manager's
                            // engine.
                            if (mEntity is IEntityVBScript)
                            {
                                ((IEntityVBScript)mEntity).VBScriptWrapper = new EntityVBScriptWrapper(mScriptEngineWrapper);
                            }
                            if (mEntity is AbstractReportEntity && mScriptEngineWrapper.IsActive)
                            {
                                iThis.CallVBScriptFetchReportName();
                            }
                            // Cleared before the callback, so pending timer ticks can run the
                            // permission batch.
                            mSetEntityCriticalPath = false;
                            callback.Invoke();
                            // Widget filling runs last, queued on a thread-pool thread.
                            WidgetSetEntity();
                        }
                        catch (Exception ex)
                        {
                            mSetEntityCriticalPath = false;
                            AddSetEntityExceptionInfo(ex);

                            ClientCommand.ShowUserMessage(ex);
                        }

                    }, null);
                }, null);
            }
            catch (Exception ex)
            {
                // Only failures of the synchronous part reach the caller; failures in either stage
                // are shown to the user instead.
                mSetEntityCriticalPath = false;
                AddSetEntityExceptionInfo(ex);

                throw;
            }
        }
        /// <summary>
        /// Attaches diagnostic values to the exception: the customization flag, the entity type
        /// name, and whether the engine and the format list exist.
        /// </summary>
        private void AddSetEntityExceptionInfo(Exception ex)
        {
            ex.AddInfo("Personalizzato", IsCustomized);
            ex.AddInfo("Entity", mEntity == null ? "null" : mEntity.GetType().Name);
            ex.AddInfo("VBScriptWrapper", mScriptEngineWrapper == null ? "null" : "ok");
            ex.AddInfo("FormatInfo", this.FormatInfoList == null ? "null" : "ok");
        }
        /// <summary>
        /// Fills widget entities from the bound entity and lets each widget's suspension follow the
        /// entity state. It then raises DataLoaded on every widget controller that has no row-bound
        /// mapping, so row-bound controllers are left out of this notification.
        /// </summary>
        private void WidgetSetEntity()
        {
            ThreadPoolHelper.QueueUserWorkItem(x =>
            {
                try
                {
                    SyncValueOnWidget();
                    SuspendWidgetsManagement(mEntity);
                    ResumeWidgetsManagement(mEntity);

                    var widgetControllers = mWidgetsPropertyMap.GetWidgetController();

                    // Grouping by WidgetModelView and taking the keys yields each row-bound
                    // controller once; Except then removes them from the full list.
                    var rowWidgetControllers = mWidgetsPropertyMap
                        .Where(c => c.IsRowWidget)
                        .GroupBy(a => a.WidgetModelView)
                        .Select(b => b.Key);

                    var toRaise = widgetControllers.Except(rowWidgetControllers);


                    foreach (var entry in toRaise)
                    {
                        entry.RaiseDataLoaded();
                    }

                }
                catch (Exception ex)
                {
                    ex.AddInfo("Personalizzato", IsCustomized);
                    ClientCommand.ShowUserMessage(ex);
                }
            });

        }
        /// <summary>
        /// Asks the window for the card configuration through the shared invoker, so CreateCommand
        /// must have run before. Callers treat a null result as no card configuration.
        /// </summary>
        CardConfig GetCardConfig()
        {
            return (CardConfig)mCommandInvoker.Execute(new UICommand()
            {
                Key = "Script_GetCardConfig",
                Params = null
            });
        }
        /// <summary>
        /// Same pattern for the menu item configuration used by OnDataLoadedCore.
        /// </summary>
        MenuItemConfig GetMenuItemConfig()
        {
            return (MenuItemConfig)mCommandInvoker.Execute(new UICommand()
            {
                Key = "GetMenuItemConfig",
                Params = null
            });
        }
        /// <summary>
        /// Column, grid-action and row-action lists produced by the script for slave grids. They
        /// stay null until OnScriptInitSlaves or RegisterDataTableNotifier fills them.
        /// </summary>
        List<ScriptColumnsInfo> IUIManager.ScriptColumnsInfo
        {
            get;
            set;
        }
        List<ScriptAction> IUIManager.ScriptGridActions
        {
            get;
            set;
        }
        List<ScriptAction> IUIManager.ScriptRowActions
        {
            get;
            set;
        }

        /// <summary>
        /// Ribbon description produced by the script's OnInitRibbon. It stays null until
        /// OnScriptInitRibbon runs, and being non-null also stops that method from running again.
        /// </summary>
        RibbonMenuInfo IUIManager.ScriptRibbonMenuInfo
        {
            get;
            set;
        }
        /// <summary>
        /// Serve per impostare i control descriptor delle griglie slave
        /// </summary>
        private void OnScriptInitSlaves()
        {
            // Runs once per manager: a non-null ScriptColumnsInfo marks it done. An inactive
            // engine or a missing card configuration skips it.
            if (mScriptEngineWrapper != null && mScriptEngineWrapper.IsActive && iThis.ScriptColumnsInfo == null)
            {
                var cardConfig = GetCardConfig();
                if (cardConfig != null)
                {

                    List<ScriptColumnsInfo> columnsInfo = new List<ScriptColumnsInfo>();
                    List<ScriptAction> gridActions = new List<ScriptAction>();
                    List<ScriptAction> rowActions = new List<ScriptAction>();


                    // Only one-to-many slaves get grid setup. Each slave fills its own lists, so
                    // the SlaveName tagging in OnScriptInitSlave touches only that slave's items
                    // before they are merged.
                    foreach (var slave in cardConfig.Slaves.Where(a => a.Value.OneToMany))
                    {
                        List<ScriptColumnsInfo> columnsInfo1 = new List<ScriptColumnsInfo>();
                        List<ScriptAction> gridActions1 = new List<ScriptAction>();
                        List<ScriptAction> rowActions1 = new List<ScriptAction>();

                        OnScriptInitSlave(slave.Key, columnsInfo1, rowActions1, gridActions1);
                        columnsInfo.AddRange(columnsInfo1);
                        gridActions.AddRange(gridActions1);
                        rowActions.AddRange(rowActions1);
                    }

                    iThis.ScriptColumnsInfo = columnsInfo;
                    iThis.ScriptGridActions = gridActions;
                    iThis.ScriptRowActions = rowActions;


                    // Tells the window the merged lists are ready.
                    mCommandInvoker.Execute(new UICommand()
                    {
                        Key = "Script_OnInitGrid",
                        Params = null
                    });
                }
            }
        }



        /// <summary>
        /// Lets the script describe a slave grid and tags every item with the slave name. It then
        /// creates or fetches a descriptor for each column under
        /// '&lt;slave&gt;.&lt;ControlDescriptorName&gt;'. Example: slave 'Rows' and name 'Price'
        /// give 'Rows.Price', which contains a dot but does not start with 'Entity.', so
        /// GetScriptColumnControl files it under the grid-column mapping.
        /// </summary>
        private void OnScriptInitSlave(string slaveName, List<ScriptColumnsInfo> columnInfo, List<ScriptAction> rowActions, List<ScriptAction> gridActions)
        {

            mScriptEngineWrapper.Execute("OnInitGrid", slaveName, columnInfo, rowActions, gridActions);

            columnInfo.ForEach(a => { a.SlaveName = slaveName; });
            gridActions.ForEach(a => { a.SlaveName = slaveName; });
            rowActions.ForEach(a => { a.SlaveName = slaveName; });

            foreach (var cdi in columnInfo)
            {
                var cd = GetScriptColumnControl($"{cdi.SlaveName}.{cdi.ControlDescriptorName}", cdi.ControlType);
                // Only code and modal columns carry an extra setting onto the descriptor wrapper;
                // the other types need nothing more here.
                switch (cdi.ControlType)
                {
                    case ScriptControlDescriptorType.ESCode:
                        cd.ViewName = cdi.ViewName;
                        break;
                    case ScriptControlDescriptorType.ESModal:
                        cd.ItemName = cdi.ItemName;
                        break;
                    case ScriptControlDescriptorType.ESComboBox:
                        break;
                    case ScriptControlDescriptorType.ESGrid:
                        break;
                    case ScriptControlDescriptorType.ESListView:
                        break;
                    case ScriptControlDescriptorType.ESTime:
                        break;
                }
            }
        }

        /// <summary>
        /// Creates the ribbon description once, lets the script fill its Special and Top parts, and
        /// notifies the window.
        /// </summary>
        private void OnScriptInitRibbon()
        {
            if (mScriptEngineWrapper != null && mScriptEngineWrapper.IsActive && iThis.ScriptRibbonMenuInfo == null)
            {
                iThis.ScriptRibbonMenuInfo = new RibbonMenuInfo();
                mScriptEngineWrapper.Execute("OnInitRibbon", iThis.ScriptRibbonMenuInfo.Special, iThis.ScriptRibbonMenuInfo.Top);

                mCommandInvoker.Execute(new UICommand()
                {
                    Key = "Script_OnInitRibbon",
                    Params = null
                });
            }
        }
        private void CheckWrongState(AbstractBindableEntity entity)
        {
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                if (IsDisposed)
                {
                    return;
                }
                if (entity != null
                && !DebugSettings.IgnoreDebugAlert)
                {
                    MessageList messageList = new MessageList();
                    if (entity is AbstractCardEntity && ((AbstractCardEntity)entity).EntityState == CardEntityState.Added)
                    {
                        return;
                    }
                    if (entity is AbstractActiveCardEntity && ((AbstractActiveCardEntity)entity).EntityState == CardEntityState.Added)
                    {
                        return;
                    }


                    List<string> notifiedProperties = new List<string>();
                    var properties = entity.GetType().GetProperties(BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);
                    foreach (var pi in properties.Where(a => typeof(IUpdatableEntity).IsAssignableFrom(a.PropertyType)))
                    {
                        IUpdatableEntity value = (IUpdatableEntity)pi.GetValue(entity);
                        if (value != null && value.State != EntityState.Unchanged)
                        {
                            if (!notifiedProperties.Contains(pi.Name))
                            {
                                messageList.Add(new MessageItem("La proprietà {0} di tipo '{1}' è in stato diverso da Unchanged", -1, messageType: MessageType.Warning, args: new string[] { pi.Name, pi.PropertyType.Name }));
                            }
                        }
                        notifiedProperties.Add(pi.Name);
                    }
                    notifiedProperties.Clear();
                    if (entity is AbstractCardEntity || entity is AbstractActiveCardEntity)
                    {
                        foreach (var p in properties.Where(a => typeof(System.Collections.IList).IsAssignableFrom(a.PropertyType)).Select(b => new { PropertyInfo = b, RowType = TypeHelper.GetRowType(b.PropertyType) }).Where(c => typeof(IUpdatableEntity).IsAssignableFrom(c.RowType)))
                        {
                            System.Collections.IList list = p.PropertyInfo.GetValue(entity) as System.Collections.IList;
                            if (list != null && !notifiedProperties.Contains(p.PropertyInfo.Name))
                            {
                                if (list.Cast<IUpdatableEntity>().FirstOrDefault(a => a.State != EntityState.Unchanged) != null)
                                {
                                    messageList.Add(new MessageItem("Nella lista {0} esiste una o più righe di tipo {1} in stato diverso da Unchanged", -1, messageType: MessageType.Warning, args: new string[] { p.PropertyInfo.Name, p.RowType.Name }));
                                }
                            }
                            notifiedProperties.Add(p.PropertyInfo.Name);
                        }
                        notifiedProperties.Clear();
                    }



                    if (messageList.IsEmpty)
                    {
                        return;
                    }
                    ClientCommand.ShowUserMessage(new TextItem("Entità in stato errato", -1), messageList);
                }
            });
        }
        /// <summary>
        /// The setter writes the value into every notifier under the lock. While no notifier list
        /// exists the value is discarded, and the getter keeps returning the previous one.
        /// </summary>
        bool EnableNotification
        {
            get
            {
                return mEnableNotification;
            }
            set
            {
                if (mNotifierList != null)
                {
                    lock (mNotifierSyncObject)
                    {
                        mNotifierList.ForEach(a =>
                        {
                            a.EnableChangeNotification = value;
                        });
                    }
                    mEnableNotification = value;
                }
            }
        }
        /// <summary>
        /// Runs the action with every notifier silenced. It remembers each notifier's own flag, so
        /// a mix of enabled and disabled notifiers comes back as it was. Errors are shown, not
        /// rethrown. Afterwards, the entity's non-public RaiseNotifyPropertyChanged(string) is
        /// invoked by reflection with 'FromTemplate', after the flags have been restored.
        /// </summary>
        protected void RunWithoutNotification(Action action)
        {
            Dictionary<INotifyChangedToUIManager, bool> changeNotificationPerNotifier = new Dictionary<INotifyChangedToUIManager, bool>();
            try
            {
                iThis.IsRunningWithoutNotification = true;
                if (mNotifierList != null)
                {
                    lock (mNotifierSyncObject)
                    {
                        mNotifierList.ForEach(a =>
                        {
                            changeNotificationPerNotifier.Add(a, a.EnableChangeNotification);
                            a.EnableChangeNotification = false;

                        });
                    }
                }

                action.Invoke();
            }
            catch (Exception ex)
            {
                ex.AddInfo("Personalizzato", IsCustomized);
                ClientCommand.ShowUserMessage(ex);
            }
            finally
            {
                if (mNotifierList != null)
                {
                    lock (mNotifierSyncObject)
                    {
                        mNotifierList.ForEach(a =>
                        {
                            var value = changeNotificationPerNotifier[a];
                            a.EnableChangeNotification = value;
                        });

                    }
                }
                iThis.IsRunningWithoutNotification = false;
                Entity.GetType().GetMethod("RaiseNotifyPropertyChanged", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(string) }, null).Invoke(Entity, new object[] { "FromTemplate" });

            }
        }

        /// <summary>
        /// Slave-level counterpart of notifier_DataChanged. The annotation records the slave, the
        /// property, and either the row's full type name or the fact that the row was null.
        /// </summary>
        void notifier_DataSlaveChanged(object sender, DataSlaveChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                iThis.EnableWCF = true;
                HasDataChanged = true;
                SetStepHasChangedOnWizardEntity(true);
                iThis.DataChangedInspector?.BeforeDataSlaveChanged(e);
                OnDataSlaveChangedCore(e);
            }
            catch (Exception ex)
            {
                iThis.DataChangedInspector?.BeforeDataSlaveChanged(null);
                ex.AddInfo("Personalizzato", IsCustomized);
                ex.AddInfo("Slave", e.DataSlave);
                ex.AddInfo("Property", e.Property);
                if (e.CurrentItem != null)
                {
                    ex.AddInfo("RowType", e.CurrentItem.GetType().FullName);
                }
                else
                {
                    ex.AddInfo("CurrentItem", "null");
                }
                ClientCommand.ShowUserMessage(ex);
            }
            finally
            {
                iThis.EnableWCF = false;
            }
        }
        /// <summary>
        /// Marks every notifier as disposing before any is removed. It then removes and disposes
        /// each one while looping over a copy, so the original list can change during the loop.
        /// </summary>
        protected override void DestroyNotifiers()
        {
            lock (mNotifierSyncObject)
            {
                List<INotifyChangedToUIManager> toDestroy = mNotifierList.ToList();
                toDestroy.ForEach(a =>
                {
                    a.IsDisposing = true;
                });
                foreach (INotifyChangedToUIManager notifier in toDestroy)
                {
                    mNotifierList.Remove(notifier);
                    DisposeNotifier(notifier);
                }
                toDestroy.Clear();
            }
        }
        /// <summary>
        /// Turns notifications off, removes this manager's four handlers and then any remaining
        /// handlers, and disposes the notifier.
        /// </summary>
        void DisposeNotifier(INotifyChangedToUIManager notifier)
        {
            notifier.EnableChangeNotification = false;
            notifier.DataChanged -= notifier_DataChanged;
            notifier.DataSlaveChanged -= notifier_DataSlaveChanged;
            notifier.WidgetDataChanged -= notifier_WidgetDataChanged;
            notifier.WidgetDataSlaveChanged -= notifier_WidgetDataSlaveChanged;
            EventHelper.RemoveAllEventHandlers(notifier);
            notifier.Dispose();
        }

        /// <summary>
        /// Lock for writes to mActionCanExecuteCache and for the permission batch.
        /// </summary>
        object mActionCanExecuteCacheLock = new object();

        Dictionary<string, bool> mActionCanExecuteCache;

        /// <summary>
        /// Adds the notifier, subscribes all four handlers and enables notifications right away,
        /// whatever the current EnableNotification value.
        /// </summary>
        protected override void AddNotifier(INotifyChangedToUIManager notifier)
        {
            lock (mNotifierSyncObject)
            {
                mNotifierList.Add(notifier);
                notifier.DataChanged += notifier_DataChanged;
                notifier.DataSlaveChanged += notifier_DataSlaveChanged;
                notifier.WidgetDataChanged += notifier_WidgetDataChanged;
                notifier.WidgetDataSlaveChanged += notifier_WidgetDataSlaveChanged;
                notifier.EnableChangeNotification = true;
            }
        }





        /// <summary>
        /// Runs on a thread-pool thread. It handles every widget controller mapped under
        /// 'Entity.&lt;slave&gt;' that maps the changed property, and acts only if the changed row
        /// is that list's current item. The row value is pushed into the widget and suspension is
        /// re-evaluated; if the widget is active, a DataChanged carrying the widget-side property
        /// name is raised.
        /// </summary>
        void notifier_WidgetDataSlaveChanged(object sender, DataSlaveChangedEventArgs e)
        {
            ThreadPoolHelper.QueueUserWorkItem(x =>
            {
                if (IsDisposed)
                {
                    return;
                }
                try
                {
                    foreach (var entry in mWidgetsPropertyMap.GetWidgetController($"Entity.{e.DataSlave}"))
                    {
                        var map = mWidgetsPropertyMap.Where(a => object.ReferenceEquals(a.WidgetModelView, entry)).ToList().FirstOrDefault(a => a.EntityPropertyName == e.Property);
                        if (map != null)
                        {
                            if (entry.ListControlDescriptor == null)
                            {
                                // The list descriptor is requested from the window once, using the
                                // mapping path minus '.<property>'. Example: 'Entity.Rows.Qty'
                                // with property 'Qty' becomes 'Entity.Rows'.
                                entry.ListControlDescriptor = (IItemsControlDescriptor)mCommandInvoker.Execute(new UICommand()
                                {
                                    Key = "CtrlWidgetGetOrCreateListViewCD",
                                    Params = new object[] { map.EntityPropertyPath.Replace($".{map.EntityPropertyName}", ""), typeof(IItemsControlDescriptor) }
                                });
                            }
                            if (entry.ListControlDescriptor != null && entry.ListControlDescriptor.CurrentItem == e.CurrentItem)
                            {
                                string propertyPath = $"Entity.{e.DataSlave}";
                                SetSingleValueOnWidget(e.CurrentItem, map);

                                ResumeWidgetsManagement(e.CurrentItem, propertyPath);
                                if (!entry.IsSuspended)
                                {
                                    DataChangedEventArgs eventArgs = new DataChangedEventArgs();
                                    eventArgs.Property = map.WidgetPropertyName;
                                    eventArgs.OldValue = e.OldValue;
                                    entry.RaiseDataChanged(eventArgs);
                                    // After notifying, the widget is checked for suspension again,
                                    // except for deleted rows.
                                    AbstractUpdatableEntity aue = e.CurrentItem as AbstractUpdatableEntity;
                                    if (aue != null)
                                    {
                                        if (aue.State != EntityState.Deleted)
                                        {
                                            SuspendWidgetsManagement(aue, propertyPath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.AddInfo("Personalizzato", IsCustomized);
                    ClientCommand.ShowUserMessage(ex);
                }
            });
        }
        /// <summary>
        /// Entity-level counterpart. Every controller that maps the changed property gets the new
        /// value, and an active one receives DataChanged followed by a fresh suspend-and-resume
        /// pass.
        /// </summary>
        void notifier_WidgetDataChanged(object sender, DataChangedEventArgs e)
        {
            ThreadPoolHelper.QueueUserWorkItem(x =>
            {
                if (IsDisposed)
                {
                    return;
                }
                try
                {
                    foreach (var entry in mWidgetsPropertyMap.GetWidgetController())
                    {
                        var map = mWidgetsPropertyMap.Where(a => object.ReferenceEquals(a.WidgetModelView, entry)).FirstOrDefault(a => a.EntityPropertyName == e.Property);
                        if (map != null)
                        {
                            SetSingleValueOnWidget(Entity, map);
                            ResumeWidgetsManagement(Entity);
                            if (!entry.IsSuspended)
                            {
                                DataChangedEventArgs eventArgs = new DataChangedEventArgs();
                                eventArgs.Property = map.WidgetPropertyName;
                                eventArgs.OldValue = e.OldValue;
                                entry.RaiseDataChanged(eventArgs);
                                SuspendWidgetsManagement(Entity);
                                ResumeWidgetsManagement(Entity);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.AddInfo("Personalizzato", IsCustomized);
                    ClientCommand.ShowUserMessage(ex);
                }
            });
        }
        /// <summary>
        /// 'ScriptEditor' is always allowed, and a cached value is returned as is. An unknown
        /// action is recorded as denied and returns false. Once the first load has completed, a
        /// recalculation is also scheduled, and ForceAllowActionCompleted is raised when it
        /// finishes.
        /// </summary>
        bool IUIManager.AllowAction(string action)
        {
            if (action == "ScriptEditor")
            {
                return true;
            }
            if (mActionCanExecuteCache.ContainsKey(action))
            {
                return mActionCanExecuteCache[action];
            }
            lock (mActionCanExecuteCacheLock)
            {
                mActionCanExecuteCache[action] = false;
            }
            if (mOnDataLoadedCompleted)
            {
                System.Diagnostics.Trace.WriteLine("IUIManager.AllowAction " + DateTime.Now.ToString("HH:mm:ss:ffffff"));

                ForceAllowAction();
            }
            return false;
        }
        void IUIManager.SetFormatInfoList(FormatInfoList formatInfoList)
        {
            mFormatInfoList = formatInfoList;
        }
        /// <summary>
        /// Never returns null: a missing list gives an empty one, and only FormatInfo entries are
        /// kept.
        /// </summary>
        internal List<FormatInfo> GetFormatInfoList()
        {
            return mFormatInfoList?.OfType<FormatInfo>().ToList() ?? new List<FormatInfo>();

        }

        /// <summary>
        /// Runs initialization with EnableWCF off for the calling thread; errors are shown, not
        /// rethrown.
        /// </summary>
        void IUIManager.Init()
        {
            try
            {

                iThis.EnableWCF = false;
                OnInitCore();
            }
            catch (Exception ex)
            {
                ex.AddInfo("Personalizzato", IsCustomized);
                ClientCommand.ShowUserMessage(ex);
            }
        }
        /// <summary>
        /// Exact, case-sensitive match against the public properties cached by the constructor;
        /// returns null if none matches.
        /// </summary>
        PropertyInfo IUIManager.GetPropertyInfo(string propertyName)
        {
            return mProperties.FirstOrDefault(a => a.Name == propertyName);
        }
        /// <summary>
        /// A null or empty id throws ArgumentNullException, which the catch turns into a user
        /// message like any other failure.
        /// </summary>
        void IUIManager.SelectDynamicContainer(string id)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    throw new ArgumentNullException();
                }
                ClientCommand.SelectDynamicContainer(id);
            }
            catch (Exception ex)
            {
                ex.AddInfo("Personalizzato", IsCustomized);
                ClientCommand.ShowUserMessage(ex);
            }
        }
        EnumDyamicContainerCollection IUIManager.DynamicContainers
        {
            get
            {
                return mDynamicContainers;
            }
        }

        /// <summary>
        /// The invoker is created from CommandReceiver on first use and shared by every command
        /// made afterwards. Each command is built through its non-public constructor that takes
        /// that invoker.
        /// </summary>
        protected T CreateCommand<T>()
        {
            if (mCommandInvoker == null)
            {
                mCommandInvoker = UICommandInvokerFactory.Create(((IUIManager)this).CommandReceiver);
            }
            return (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { mCommandInvoker }, System.Globalization.CultureInfo.CurrentCulture);
        }
        /// <summary>
        /// Do not use this method.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Dispose()
        {
            // A second call returns at once.
            if (IsDisposed)
            {
                return;
            }

            IsDisposed = true;
            // The timer is torn down first, so no permission batch is scheduled while the rest is
            // released.
            if (mForceAllowActionTimer != null)
            {
                mForceAllowActionTimer.Stop();
                mForceAllowActionTimer.Elapsed -= mForceAllowActionTimer_Elapsed;
                mForceAllowActionTimer.Dispose();
                mForceAllowActionTimer = null;
            }
            ((IUIManager)this).AllDataChangedCompeted = null;
            // Notifiers are destroyed before the entity's handlers are removed and the entity is
            // dropped.
            DestroyNotifiers();
            EventHelper.RemoveAllEventHandlers(Entity);
            EventHelper.RemoveAllEventHandlers(this);
            mNotifierList = null;
            mEntity = null;
            ((IDisposable)mClientCommand)?.Dispose();
            mClientCommand = null;
            if (mFormatInfoList != null)
            {
                mFormatInfoList.Clear();
            }
            mFormatInfoList = null;
            if (mDynamicContainers != null && mDynamicContainers.Count > 0)
            {
                mDynamicContainers.ToList().ForEach(a =>
                {
                    EventHelper.RemoveAllEventHandlers(a);
                });
                mDynamicContainers.Clear();
            }

            EventHelper.RemoveAllEventHandlers(mDynamicContainers);
            mDynamicContainers = null;
            if (mActionCanExecuteCache != null)
            {
                mActionCanExecuteCache.Clear();
            }
            mActionCanExecuteCache = null;
            // Each descriptor property has its selection handlers detached, is disposed and is set
            // to null, undoing the constructor's wiring.
            var properties = GetType().GetProperties();
            foreach (var propertyInfo in properties)
            {
                if (typeof(IControlDescriptor).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    IControlDescriptor controlDescriptor = propertyInfo.GetValue(this, null) as IControlDescriptor;


                    if (controlDescriptor is GridControlDescriptor gcd)
                    {
                        GridControlDescriptor controlDescriptorEx = gcd;
                        controlDescriptorEx.CurrentPositionChanged -= CurrentPositionChanged;
                    }
                    if (controlDescriptor is ListViewControlDescriptor lvcd)
                    {
                        ListViewControlDescriptor controlDescriptorEx = lvcd;
                        controlDescriptorEx.CurrentPositionChanged -= CurrentPositionChanged;
                    }
                    if (controlDescriptor is ListBoxControlDescriptor lbcd)
                    {
                        ListBoxControlDescriptor controlDescriptorEx = lbcd;
                        controlDescriptorEx.CurrentPositionChanged -= CurrentPositionChanged;
                    }
                    if (controlDescriptor is OperationResultControlDescriptor orc)
                    {
                        OperationResultControlDescriptor controlDescriptorEx = orc;

                        ListViewControlDescriptor positive = controlDescriptorEx.PositiveControlDescriptor;
                        positive.CurrentPositionChanged -= CurrentPositionChanged;

                        ListViewControlDescriptor negative = controlDescriptorEx.NegativeControlDescriptor;
                        negative.CurrentPositionChanged -= CurrentPositionChanged;

                        ListViewControlDescriptor error = controlDescriptorEx.ErrorControlDescriptor;
                        error.CurrentPositionChanged -= CurrentPositionChanged;
                    }

                    if (controlDescriptor != null)
                    {
                        controlDescriptor.Dispose();
                    }

                    propertyInfo.SetValue(this, null, null);
                }
            }
            mCommandInvoker = null;
            if (mWidgetsPropertyMap != null)
            {
                mWidgetsPropertyMap.Clear();
            }
            mWidgetsPropertyMap = null;

            ((IDisposable)mScriptEngineWrapper)?.Dispose();
            mScriptEngineWrapper = null;
            // Base disposal runs last, after all state owned here has been released.
            base.Dispose();
        }

        bool IUIManager.HasDataChanged
        {
            get
            {
                return HasDataChanged;
            }
            set
            {
                HasDataChanged = value;
            }
        }

        /// <summary>
        /// The explicit IDisposable implementation forwards to the virtual Dispose, so subclass
        /// overrides run whichever way disposal is called.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();

        }

        INotifyChangedToUIManager IUIManager.GetNotifier(string propertyPath)
        {
            return GetNotifierCore(propertyPath);
        }
        /// <summary>
        /// Removes every mapping whose widget model view is the same object as this widget's;
        /// mappings of other widgets are untouched.
        /// </summary>
        void IUIManager.RemoveWidget(IWidget widget)
        {
            if (IsDisposed)
            {
                return;
            }
            if (mWidgetsPropertyMap != null && mWidgetsPropertyMap.Count > 0)
            {
                var toRemove = mWidgetsPropertyMap.Where(a => object.ReferenceEquals(a.WidgetModelView, widget.ModelView));
                if (toRemove.Count() > 0)
                {
                    toRemove.ToList().ForEach(a =>
                    {
                        mWidgetsPropertyMap.Remove(a);
                    });
                }
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread and builds mappings only for widgets whose model view has
        /// none yet, so registering the same widget twice adds nothing.
        /// </summary>
        void IUIManager.RegisterWidget(List<IWidget> list)
        {
            ThreadPoolHelper.QueueUserWorkItem(o =>
            {
                if (IsDisposed)
                {
                    return;
                }
                try
                {
                    foreach (IWidget widget in list)
                    {
                        var map = mWidgetsPropertyMap.FirstOrDefault(a => object.ReferenceEquals(a.WidgetModelView, widget.ModelView));
                        if (map == null)
                        {
                            InitMapWidget(widget);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.AddInfo("Personalizzato", IsCustomized);
                    ClientCommand.ShowUserMessage(ex);
                }
            });

        }
        /// <summary>
        /// Propaga le modifiche del layer di entità al widget
        /// </summary>
        private void SyncValueOnWidget(string propertyName = null)
        {
            // With no name, every entity-level mapping is selected; a name narrows the selection.
            // Values are copied through the field accessors, from the entity property to the
            // widget property.
            IEnumerable<WidgetPropertyPathMapping> mappings = null;
            if (string.IsNullOrEmpty(propertyName))
            {
                mappings = mWidgetsPropertyMap.GetWidgetMappingOnEntity();
            }
            else
            {
                mappings = mWidgetsPropertyMap.GetWidgetMappingOnEntity(propertyName);
            }
            foreach (var map in mappings)
            {
                ((IFieldAccessor)map.WidgetModelView.Entity).Properties[map.WidgetPropertyName] = ((IFieldAccessor)Entity).Properties[map.EntityPropertyName];
            }
        }
        /// <summary>
        /// Propaga le modifiche del layer di entità al widget a partire dal path dello slave
        /// </summary>
        void IUIManager.SyncSlaveValueOnWidget(IWidgetUsableEntity item, string slaveName)
        {
            // The work is queued on a thread-pool thread. The row's cached widget entities are
            // attached first, then values are copied and suspension is re-evaluated for that slave
            // path.
            if (IsDisposed)
            {
                return;
            }
            ThreadPoolHelper.QueueUserWorkItem(o =>
            {
                try
                {
                    ManagerSlaveWidgetCache(item, slaveName);
                    SyncSlaveValueOnWidget(item as IFieldAccessor, slaveName);
                    SuspendWidgetsManagement(item, slaveName);
                }
                catch (Exception ex)
                {
                    ex.AddInfo("Personalizzato", IsCustomized);
                    ClientCommand.ShowUserMessage(ex);
                }
            });
        }
        /// <summary>
        /// Each row keeps its own widget entities in WidgetCacheList, keyed by widget config name.
        /// A cached entity is reattached; otherwise a new one is created from EntityQualifiedName,
        /// marked suspended and stored. Selecting a row again therefore brings back the same widget
        /// entity.
        /// </summary>
        private void ManagerSlaveWidgetCache(IWidgetUsableEntity item, string propertyPath)
        {
            foreach (var entry in mWidgetsPropertyMap.GetWidgetController(propertyPath))
            {
                if (item.WidgetCacheList == null)
                {
                    item.WidgetCacheList = new ConcurrentDictionary<string, AbstractBindableEntity>();
                }
                if (item.WidgetCacheList.ContainsKey(entry.Config.Name))
                {
                    AbstractWidgetEntity modelView = item.WidgetCacheList[entry.Config.Name] as AbstractWidgetEntity;
                    entry.SetEntity(modelView);

                }
                else
                {
                    AbstractWidgetEntity modelView = TypeHelper.Create(entry.Config.EntityQualifiedName) as AbstractWidgetEntity;
                    modelView.IsSuspended = true;
                    entry.SetEntity(modelView);
                    item.WidgetCacheList[entry.Config.Name] = modelView;
                }
            }
        }
        /// <summary>
        /// Queues one SyncWidgetModelView call per widget on a thread-pool thread.
        /// </summary>
        void IUIManager.SyncWidgetEntity(List<IWidget> widgets)
        {
            ThreadPoolHelper.QueueUserWorkItem(x =>
            {
                if (IsDisposed)
                {
                    return;
                }
                foreach (var entry in widgets)
                {
                    SyncWidgetModelView(entry.ModelView);
                }
            });
        }
        /// <summary>
        /// Fills a widget whose entity has not loaded yet. Entity-level mappings copy values from
        /// the entity. Row-level mappings copy from the row the path resolves to, or from the
        /// current item of any grid or list view whose list contains it. Sources are collected with
        /// their path, so suspension is evaluated once per source, and then DataLoaded is raised.
        /// </summary>
        private void SyncWidgetModelView(IUIWidgetController modelView)
        {

            if (modelView != null && modelView.Entity != null && modelView.Entity.IsLoaded == false && !IsDisposed)
            {
                // Suspended while being filled; the pass at the end decides the final state.
                modelView.IsSuspended = true;
                Dictionary<object, string> itemList = new Dictionary<object, string>();
                var mappings = mWidgetsPropertyMap.Where(a => object.ReferenceEquals(a.WidgetModelView, modelView));

                var valuesOnly = mWidgetsPropertyMap.GetWidgetMappingOnEntity();

                foreach (var map in mappings)
                {
                    if (map.IsRowWidget == false)
                    {
                        SyncValueOnWidget(map.EntityPropertyPath);
                        if (!itemList.ContainsKey(Entity))
                        {
                            itemList.Add(Entity, null);
                        }
                    }
                    else
                    {
                        object gridOrListView = ReflectionHelper.EvaluatePropertyPath<object>(this, map.EntityPropertyPath, 1, false);
                        if (gridOrListView is AbstractUpdatableEntity)
                        {
                            //item slave
                            var item = gridOrListView as AbstractUpdatableEntity;
                            SyncSlaveValueOnWidget(item, map.EntityPropertyPath);
                            if (!itemList.ContainsKey(item))
                            {
                                itemList.Add(item, map.EntityPropertyPath);
                            }
                        }
                        else
                        {
                            //slave control
                            GridControlDescriptor gridControlDescriptor = null;
                            ListViewControlDescriptor listViewControlDescriptor = null;
                            object currentSlaveItem = null;

                            // A paged result is unwrapped to its data; anything else must be an
                            // IList to be searched.
                            var list = gridOrListView is IPagedData ? ((IPagedData)gridOrListView).Data : gridOrListView as IList;
                            if (list != null)
                            {
                                // Only properties typed exactly as GridControlDescriptor or
                                // ListViewControlDescriptor are scanned. Each one contributes its
                                // current item if that item belongs to this list.
                                foreach (var obj in mProperties.Where(a => typeof(GridControlDescriptor) == a.PropertyType || typeof(ListViewControlDescriptor) == a.PropertyType).ToList().Select(a => a.GetValue(this, null)))
                                {
                                    currentSlaveItem = null;
                                    gridControlDescriptor = obj as GridControlDescriptor;
                                    listViewControlDescriptor = obj as ListViewControlDescriptor;

                                    if (gridControlDescriptor != null)
                                    {
                                        currentSlaveItem = gridControlDescriptor.CurrentItem;
                                    }
                                    if (listViewControlDescriptor != null)
                                    {
                                        currentSlaveItem = listViewControlDescriptor.CurrentItem;
                                    }
                                    if (currentSlaveItem != null)
                                    {
                                        if (list.Contains(currentSlaveItem))
                                        {
                                            var item = (IWidgetUsableEntity)currentSlaveItem;
                                            ManagerSlaveWidgetCache(item, map.EntityPropertyPath);
                                            SyncSlaveValueOnWidget(item as IFieldAccessor, map.EntityPropertyPath);
                                            if (!itemList.ContainsKey(item))
                                            {
                                                itemList.Add(item, map.EntityPropertyPath);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // A null path marks the entity itself, which is also resumed; rows are only
                // suspended here.
                if (itemList.Count > 0)
                {
                    foreach (var s in itemList)
                    {
                        SuspendWidgetsManagement(s.Key, s.Value);
                        if (string.IsNullOrEmpty(s.Value))
                        {
                            ResumeWidgetsManagement(s.Key);
                        }
                    }
                    itemList.Clear();
                }
                modelView.RaiseDataLoaded();
            }
        }

        /// <summary>
        /// A null item throws ArgumentNullException and an empty path throws NotSupportedException.
        /// Entity-level widgets are refreshed first. Then every row mapping whose path starts with
        /// propertyPath, a plain prefix comparison, receives values from this row.
        /// </summary>
        void SyncSlaveValueOnWidget(IFieldAccessor item, string propertyPath)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (string.IsNullOrEmpty(propertyPath))
            {
                throw new NotSupportedException();
            }
            var entityValueWidget = mWidgetsPropertyMap.GetWidgetMappingOnEntity().ToList();
            foreach (var entry in entityValueWidget)
            {
                SetSingleValueOnWidget(Entity, entry);
            }
            var tables = mWidgetsPropertyMap.Where(a => a.IsRowWidget).ToList();
            foreach (var entry in tables.Where(a => a.EntityPropertyPath.StartsWith(propertyPath)))
            {
                SetSingleValueOnWidget(item, entry);
            }
        }
        /// <summary>
        /// Reads by EntityPropertyName only, not by the full path, from the object given, so the
        /// same mapping serves both the entity and a row.
        /// </summary>
        static void SetSingleValueOnWidget(object entity, WidgetPropertyPathMapping map)
        {
            object value = TypeHelper.GetValue<object>(entity, map.EntityPropertyName);
            TypeHelper.SetValue(map.WidgetModelView.Entity, map.WidgetPropertyName, value);
        }
        /// <summary>
        /// Decides which active widgets to suspend. For updatable objects, Unchanged suspends a
        /// widget whose entity is not loaded, Added or Modified suspends when a mandatory mapped
        /// widget property holds a comparable default value, and Deleted always suspends. For other
        /// non-null objects, each widget's suspension is set to whether its entity is not loaded.
        /// Null does nothing.
        /// </summary>
        private void SuspendWidgetsManagement(object entity, string propertyPath = null)
        {
            if (entity is IUpdatableEntity)
            {
                IEnumerable<IUIWidgetController> mgms = null;
                if (string.IsNullOrEmpty(propertyPath))
                {
                    mgms = mWidgetsPropertyMap.GetWidgetController();
                }
                else
                {
                    mgms = mWidgetsPropertyMap.GetWidgetController(propertyPath);
                }
                foreach (var modelView in mgms)
                {
                    if (!modelView.IsSuspended)
                    {
                        switch (((IUpdatableEntity)entity).State)
                        {
                            case EntityState.Unchanged:
                                modelView.IsSuspended = modelView.Entity.IsLoaded == false;
                                break;
                            case EntityState.Added:
                            case EntityState.Modified:
                                foreach (var map in mWidgetsPropertyMap.GetProperties(modelView))
                                {
                                    object widgetValue = ReflectionHelper.EvaluatePropertyPath<object>(map.WidgetModelView, map.WidgetPropertyPath);
                                    // The widget is suspended as soon as one mandatory property
                                    // still holds its default value and the helper says that value
                                    // can be compared.
                                    if (PropertyInfoExt.CanCompareValueForWidgetState(ReflectionHelper.GetProperty(map.WidgetModelView.GetType(), map.WidgetPropertyPath, -1), widgetValue)
                                        && widgetValue.IsDefaultValues() && map.IsMandatory)
                                    {
                                        modelView.IsSuspended = true;
                                        break;
                                    }
                                }
                                break;
                            case EntityState.Deleted:
                                modelView.IsSuspended = true;
                                break;
                        }
                    }
                }
            }
            else if (entity != null)
            {
                IEnumerable<IUIWidgetController> mgms = null;
                if (string.IsNullOrEmpty(propertyPath))
                {
                    mgms = mWidgetsPropertyMap.GetWidgetController();
                }
                else
                {
                    mgms = mWidgetsPropertyMap.GetWidgetController(propertyPath);
                }
                foreach (var modelView in mgms)
                {
                    modelView.IsSuspended = modelView.Entity.IsLoaded == false;
                }
            }

        }
        /// <summary>
        /// Reverse pass over suspended widgets only. For updatable objects, Unchanged leaves them
        /// suspended. Added, Modified and Deleted keep a widget suspended only while a mandatory
        /// mapped property still holds a comparable default value, and resume it otherwise. Other
        /// non-null objects use the same default-value test.
        /// </summary>
        private void ResumeWidgetsManagement(object entity, string propertyPath = null)
        {
            if (entity is IUpdatableEntity)
            {
                IEnumerable<IUIWidgetController> mgms = null;
                if (string.IsNullOrEmpty(propertyPath))
                {
                    mgms = mWidgetsPropertyMap.GetWidgetController();
                }
                else
                {
                    mgms = mWidgetsPropertyMap.GetWidgetController(propertyPath);
                }
                foreach (IUIWidgetController modelView in mgms)
                {
                    if (modelView.IsSuspended)
                    {
                        switch (((IUpdatableEntity)entity).State)
                        {
                            case EntityState.Unchanged:
                                break;
                            case EntityState.Added:
                            case EntityState.Modified:
                            case EntityState.Deleted:
                                // canSuspend set to true leaves the widget suspended; false
                                // resumes it.
                                bool canSuspend = false;

                                foreach (var map in mWidgetsPropertyMap.GetProperties(modelView))
                                {
                                    object widgetValue = ReflectionHelper.EvaluatePropertyPath<object>(map.WidgetModelView, map.WidgetPropertyPath);
                                    if (PropertyInfoExt.CanCompareValueForWidgetState(ReflectionHelper.GetProperty(map.WidgetModelView.GetType(), map.WidgetPropertyPath, -1), widgetValue)
                                        && widgetValue.IsDefaultValues() && map.IsMandatory)
                                    {
                                        canSuspend = true;
                                        break;
                                    }
                                }
                                modelView.IsSuspended = canSuspend;
                                break;
                        }
                    }
                }
            }
            else if (entity != null)
            {
                IEnumerable<IUIWidgetController> mgms = null;
                if (string.IsNullOrEmpty(propertyPath))
                {
                    mgms = mWidgetsPropertyMap.GetWidgetController();
                }
                else
                {
                    mgms = mWidgetsPropertyMap.GetWidgetController(propertyPath);
                }
                foreach (var modelView in mgms)
                {
                    if (modelView.IsSuspended)
                    {
                        bool canSuspend = false;
                        foreach (var map in mWidgetsPropertyMap.GetProperties(modelView))
                        {
                            object widgetValue = ReflectionHelper.EvaluatePropertyPath<object>(map.WidgetModelView, map.WidgetPropertyPath);
                            if (PropertyInfoExt.CanCompareValueForWidgetState(ReflectionHelper.GetProperty(map.WidgetModelView.GetType(), map.WidgetPropertyPath, -1), widgetValue)
                                && widgetValue.IsDefaultValues() && map.IsMandatory)
                            {
                                canSuspend = true;
                                break;
                            }
                        }
                        modelView.IsSuspended = canSuspend;
                    }
                }
            }
        }

        /// <summary>
        /// One entry per widget property link, recording the widget model view, the entity or row
        /// path, the widget path and whether the link is mandatory. Both thread-pool work items and
        /// interface calls read and change it.
        /// </summary>
        List<WidgetPropertyPathMapping> mWidgetsPropertyMap = new List<WidgetPropertyPathMapping>();




        /// <summary>
        /// Only context widgets are mapped. Each property link becomes one mapping that copies its
        /// entity path, widget path and mandatory flag.
        /// </summary>
        private MessageList InitMapWidget(IWidget widgetInfo)
        {
            WidgetConfig widgetConfig = widgetInfo.ModelView.Config;
            var describErrors = new MessageList();
            if ((widgetConfig.WidgetType == WidgetType.Context))
            {
                var propertyLinks = widgetConfig.PropertyLinks;
                if ((propertyLinks != null) && propertyLinks.Count > 0)
                {
                    foreach (var propertyLink in propertyLinks)
                    {
                        WidgetPropertyPathMapping map = new WidgetPropertyPathMapping();
                        map.Definition = propertyLink;
                        map.WidgetModelView = widgetInfo.ModelView;
                        map.IsMandatory = propertyLink.IsMandatory;
                        map.EntityPropertyPath = propertyLink.EntityProperty;
                        map.WidgetPropertyPath = propertyLink.WidgetProperty;
                        mWidgetsPropertyMap.Add(map);
                    }
                }
            }
            return describErrors;
        }
        int IUIManager.UIThreadId { get; set; }
        /// <summary>
        /// Threads that currently have EnableWCF on. The presence of an entry is the flag itself,
        /// so each thread sees only its own setting.
        /// </summary>
        private List<ThreadWCFChannel> mEnableWCFChannels = new List<ThreadWCFChannel>();
        private object mSyncEnableWCFChannels = new object();
        /// <summary>
        /// Per-thread flag. Setting true adds an entry for the current thread if absent, and false
        /// removes it. Example: after thread 7 sets true, thread 7 reads true while thread 9 still
        /// reads false. There is no nesting count, so callers that must keep an outer setting save
        /// the old value and restore it.
        /// </summary>
        bool IUIManager.EnableWCF
        {
            get
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;
                bool mode = false;
                lock (mSyncEnableWCFChannels)
                {
                    mode = mEnableWCFChannels.FirstOrDefault(a => a.ThreadId == threadId) != null;
                }
                return mode;
            }
            set
            {
                int threadId = Thread.CurrentThread.ManagedThreadId;
                ThreadWCFChannel channel = null;
                lock (mSyncEnableWCFChannels)
                {
                    channel = mEnableWCFChannels.FirstOrDefault(a => a.ThreadId == threadId);
                }
                if (value == true)
                {
                    if (channel == null)
                    {
                        channel = new ThreadWCFChannel()
                        {
                            ThreadId = threadId,
                            EnableWCF = true
                        };
                        lock (mSyncEnableWCFChannels)
                        {
                            mEnableWCFChannels.Add(channel);
                        }
                    }
                }
                else
                {
                    if (channel != null)
                    {
                        lock (mSyncEnableWCFChannels)
                        {
                            mEnableWCFChannels.Remove(channel);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Casts this to IUIManager so the explicitly implemented members can be reached from
        /// inside the class.
        /// </summary>
        IUIManager iThis
        {
            get
            {
                return this;
            }
        }
        string _debug;
        bool mEnableNotification;
        UICommandInvoker mCommandInvoker;

        bool mIsRunningWithoutNotification;

        /// <summary>
        /// Raises a property change only when the value actually changes.
        /// </summary>
        bool IUIManager.IsRunningWithoutNotification
        {
            get
            {
                return mIsRunningWithoutNotification;
            }
            set
            {
                if (mIsRunningWithoutNotification != value)
                {
                    mIsRunningWithoutNotification = value;
                    RaiseNotifyPropertyChanged("IsRunningWithoutNotification");
                }
            }
        }

        /// <summary>
        /// Posts the delegate to the synchronization context. There it sets EnableWCF for the
        /// context thread to the requested value and restores that thread's previous value
        /// afterwards, even on failure. Exceptions are shown by the SafePost wrapper.
        /// </summary>
        void IUIManager.CallControlDescriptorDelegate(Action methodDelegate, bool enableWCF, CancellationToken token)
        {
            iThis.SafePost(() =>
            {
                bool enableWCFCurrent = iThis.EnableWCF;
                iThis.EnableWCF = enableWCF;
                try
                {
                    methodDelegate.Invoke();

                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    iThis.EnableWCF = enableWCFCurrent;
                }
            }, token);
        }

        /// <summary>
        /// Overload that runs the delegate with EnableWCF off.
        /// </summary>
        void IUIManager.CallControlDescriptorDelegate(Action methodDelegate, CancellationToken token)
        {
            iThis.CallControlDescriptorDelegate(methodDelegate, false, token);
        }

        /// <summary>
        /// State-passing overload. The state travels through SafePost, so a UserSelectArg state
        /// also flags the post to raise AllDelegateExecuted.
        /// </summary>
        void IUIManager.CallControlDescriptorDelegate(Action<object> methodDelegate, object state, bool enableWCF, CancellationToken token)
        {
            iThis.SafePost((object x) =>
            {
                bool enableWCFCurrent = iThis.EnableWCF;
                iThis.EnableWCF = enableWCF;
                try
                {
                    methodDelegate.Invoke(x);

                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    iThis.EnableWCF = enableWCFCurrent;
                }
            }, state, token);
        }

        /// <summary>
        /// Gives each widget controller under the path a list descriptor only if it has none yet;
        /// an existing one is kept.
        /// </summary>
        void IUIManager.SyncWidgetControlDescriptor(string propertyPath, IItemsControlDescriptor itemsControlDescriptor)
        {
            if (IsDisposed)
            {
                return;
            }
            if (mWidgetsPropertyMap != null)
            {
                foreach (var entry in mWidgetsPropertyMap.GetWidgetController(propertyPath))
                {
                    if (entry.ListControlDescriptor == null)
                    {
                        entry.ListControlDescriptor = itemsControlDescriptor;
                    }
                }

            }
        }

        /// <summary>
        /// True when nothing is queued on the synchronization context.
        /// </summary>
        bool IUIManager.IsDataChangedCompleted
        {
            get
            {
                return mDataChangedSynchronizationContext.QueueIsEmpty;
            }
        }

        /// <summary>
        /// Single callback slot. InvokeAfterDataChanged installs one-shot wrappers here, and
        /// Dispose clears it.
        /// </summary>
        Action IUIManager.AllDataChangedCompeted
        {
            get;
            set;
        }
        /// <summary>
        /// Runs the callback at once if the queue is empty. Otherwise it stores a wrapper that
        /// clears the slot before running the callback, so the callback runs once. A second call
        /// made before the queue drains replaces the first wrapper.
        /// </summary>
        void IUIManager.InvokeAfterDataChanged(Action callback)
        {
            if (IsDisposed)
            {
                return;
            }
            if (!iThis.IsDataChangedCompleted)
            {
                iThis.AllDataChangedCompeted = () =>
                {
                    iThis.AllDataChangedCompeted = null;
                    callback.Invoke();
                };
            }
            else
            {
                callback.Invoke();
            }
        }
        /// <summary>
        /// Called when the synchronization context reports all delegates executed. It schedules a
        /// permission batch, runs any pending one-shot callback and refreshes the report name for
        /// report entities with an active engine, then defers to the base.
        /// </summary>
        internal override void SyncContextDelegateCompleted()
        {
            ForceAllowAction();
            if (iThis.AllDataChangedCompeted != null)
            {
                iThis.AllDataChangedCompeted.Invoke();
            }
            if (mEntity is AbstractReportEntity && mScriptEngineWrapper.IsActive)
            {
                iThis.CallVBScriptFetchReportName();
            }
            base.SyncContextDelegateCompleted();
        }
        /// <summary>
        /// CopyTo copies references into a new array. The merged list can therefore gain or lose
        /// items without touching the window's list, while the OverrideControl objects themselves
        /// are shared.
        /// </summary>
        void IUIManager.CustomizeOverrideControls(List<OverrideControl> overrideControls)
        {
            OverrideControl[] clone = new OverrideControl[overrideControls.Count];
            overrideControls.CopyTo(clone);
            mMergedOverrideControls = new List<OverrideControl>(clone);
            OnCustomizeOverrideControls(mMergedOverrideControls);
        }

        IDataChangedInspector IUIManager.DataChangedInspector
        {
            get;
            set;
        }
        /// <summary>
        /// OnPaste runs with EnableWCF on. The prior value is restored before the grid after-action
        /// hook runs with action 'Paste' and a null row, and is restored again in finally.
        /// </summary>
        void IUIManager.Paste(string json)
        {
            if (IsDisposed)
            {
                return;
            }
            bool enableWCFCurrent = iThis.EnableWCF;
            try
            {
                iThis.EnableWCF = true;
                OnPaste(json);
                iThis.EnableWCF = enableWCFCurrent;
                OnAfterActionGridCore("Paste", null);
            }
            catch (Exception ex)
            {
                ex.AddInfo("Personalizzato", IsCustomized);
                throw;

            }
            finally
            {
                iThis.EnableWCF = enableWCFCurrent;
            }

        }
        protected virtual void OnPaste(string json)
        {

        }
        /// <summary>
        /// Adapter to the state-taking overload, passing a null state.
        /// </summary>
        void IUIManager.SafePost(Action action, CancellationToken token)
        {
            iThis.SafePost(x =>
            {
                action.Invoke();
            }, null, token);
        }

        /// <summary>
        /// Takes the control-descriptor snapshot on the calling thread, then posts. At run time the
        /// action is skipped after Dispose or cancellation, and its exceptions are shown rather
        /// than thrown. A UserSelectArg state flags the post to raise AllDelegateExecuted.
        /// </summary>
        void IUIManager.SafePost(Action<object> action, object state, CancellationToken token)
        {
            List<ControlDescriptorState> controlStates = GetControlDescriptorState();
            bool raiseAllDelegateExecuted = false;

            if (state is UserSelectArg)
            {
                raiseAllDelegateExecuted = true;
            }
            mDataChangedSynchronizationContext.SafePost(new DelegateExecutionArguments()
            {
                DelegateAction = (object x) =>
                {
                    try
                    {
                        if (!IsDisposed && !token.IsCancellationRequested)
                        {
                            action.Invoke(state);
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientCommand.ShowUserMessage(ex);
                    }
                },
                RaiseAllDelegateExecuted = raiseAllDelegateExecuted,
                State = controlStates
            });
        }

        /// <summary>
        /// Posts a slave change that carries no row, and always flags the post to raise
        /// AllDelegateExecuted. After a successful run, the context thread's previous EnableWCF
        /// value is restored.
        /// </summary>
        void IUIManager.InvokeDataSlaveChanged(string slave, string property, object oldValue, CancellationToken token)
        {
            List<ControlDescriptorState> state = GetControlDescriptorState();
            mDataChangedSynchronizationContext.SafePost(new DelegateExecutionArguments()
            {
                DelegateAction = (object x) =>
                {
                    try
                    {
                        if (!IsDisposed && !token.IsCancellationRequested)
                        {
                            bool enableWCF = iThis.EnableWCF;
                            iThis.EnableWCF = true;
                            HasDataChanged = true;
                            SetStepHasChangedOnWizardEntity(true);


                            var args = new DataSlaveChangedEventArgs() { CurrentItem = null, Property = property, DataSlave = slave, OldValue = oldValue };
                            iThis.DataChangedInspector?.BeforeDataSlaveChanged(args);
                            OnDataSlaveChangedCore(args);
                            iThis.EnableWCF = enableWCF;
                        }

                    }
                    catch (Exception ex)
                    {
                        iThis.DataChangedInspector?.BeforeDataSlaveChanged(null);
                        ex.AddInfo("Personalizzato", IsCustomized);
                        ex.AddInfo("Slave", slave);
                        ex.AddInfo("Property", property);
                        ex.AddInfo("CurrentItem", "null");
                        ClientCommand.ShowUserMessage(ex);

                    }
                },
                RaiseAllDelegateExecuted = true,
                State = state
            });
        }

        /// <summary>
        /// Loads the stored definition and substitutes the engine's template when its script is
        /// empty.
        /// </summary>
        ScriptEditorDefinition IUIManager.GetScriptEditorDefinition(string itemName)
        {
            var scriptInfo = ScriptEditorDefinition.LoadFromClient(itemName);
            if (string.IsNullOrEmpty(scriptInfo.ScriptContent))
            {
                scriptInfo.ScriptContent = VBScriptEngineWrapper.GetVBScriptTemplate();
            }
            return scriptInfo;
        }
        /// <summary>
        /// Prepares entity extensions for the editor. For a non-empty script, the engine first
        /// simulates slave setup; then extensions are read from the XAML panels. For report and
        /// modal entities, each ESCode element with Field and ViewName sets the DataType of the
        /// matching extension to the code view's unique-key type. Slave names match when they are
        /// equal or both empty.
        /// </summary>
        void IUIManager.UpdateScriptEntityExtensions(Pellarex.EstroAF.Core.ScriptEditorDefinition userDefinition)
        {
            if (mScriptEngineWrapper != null && !string.IsNullOrEmpty(userDefinition.ScriptContent))
            {
                var cardConfig = GetCardConfig();
                if (cardConfig != null)
                {
                    mScriptEngineWrapper.SimulateOnScriptInitSlave(cardConfig, userDefinition, this, ClientCommand);
                }
            }

            var scriptExtensions = XamlFieldHelper.ReadScriptEntityExtensions(userDefinition.XamlUserPanels);
            userDefinition.Config.ScriptEntityExtensions.AddRange(scriptExtensions);

            if (mEntity is AbstractReportEntity || mEntity is AbstractModalEntity)
            {
                foreach (var panel in userDefinition.XamlUserPanels.Where(a => !string.IsNullOrEmpty(a.Xaml)))
                {
                    foreach (var eselement in XDocument.Parse(panel.Xaml).Descendants().Where(a => a.Name.LocalName == "ESCode"))
                    {
                        string field = eselement.Attribute("Field")?.Value;
                        string slave = eselement.Attribute("Slave")?.Value;
                        string viewName = eselement.Attribute("ViewName")?.Value;

                        if (!string.IsNullOrEmpty(field) && !string.IsNullOrEmpty(viewName))
                        {
                            var sei = userDefinition.Config.ScriptEntityExtensions.FirstOrDefault(a => a.Property == field && (a.SlaveName == slave || (string.IsNullOrEmpty(a.SlaveName) && string.IsNullOrEmpty(slave))));
                            if (sei != null)
                            {
                                try
                                {
                                    // Failures from the window lookup are rethrown with the field,
                                    // the view and the slave attached.
                                    var mobCFG = GetCodeConfig(viewName);
                                    sei.DataType = mobCFG.UniqueKey.DataType;
                                }
                                catch (Exception ex)
                                {
                                    ex.AddInfo("Field", field);
                                    ex.AddInfo("ViewName", viewName);
                                    ex.AddInfo("Slave", slave ?? string.Empty);
                                    throw;
                                }
                            }
                        }

                    }
                }
            }




        }
        /// <summary>
        /// Without an engine, the call does nothing.
        /// </summary>
        void IUIManager.SaveScriptAndRefresh(Pellarex.EstroAF.Core.ScriptEditorDefinition userDefinition)
        {
            if (mScriptEngineWrapper != null)
            {
                mScriptEngineWrapper.UpdateScriptAndReload(userDefinition, this, ClientCommand);
            }
        }
        /// <summary>
        /// Builds warnings for the script editor: script evaluation errors, panel titles with
        /// invalid file-name characters, top-level recognized controls missing Field or
        /// ControlDescriptorName, descriptor names repeated across panels, and automatic filters
        /// whose ControlField matches no control. Without an engine it returns a single warning
        /// instead.
        /// </summary>
        ScriptCheckResult IUIManager.CheckScriptEditorResult(ScriptEditorDefinition userDefinition)
        {
            if (mScriptEngineWrapper != null)
            {
                MessageList messages = new MessageList();
                if (!(string.IsNullOrEmpty(userDefinition.ScriptContent)))
                {
                    MessageItem mi = mScriptEngineWrapper.Evaluate(userDefinition.ScriptContent, userDefinition.Config.Modules, this, ClientCommand);
                    if (mi != null)
                    {
                        messages.Add(mi);
                    }
                }

                var invalidChars = System.IO.Path.GetInvalidFileNameChars();
                foreach (var p in userDefinition.XamlUserPanels)
                {
                    // Join pairs each title character with equal invalid characters, and any pair
                    // produces a warning. 'A/B' yields one, since '/' is among the invalid
                    // characters.
                    if (p.Title.ToArray().Join(invalidChars.ToArray(), a => a, b => b, (c, d) => c == d).Count() > 0)
                    {
                        messages.Add(new MessageItem("Il titolo {0} contiene caratteri non validi", -1, messageType: MessageType.Warning));
                    }
                }






                Dictionary<string, List<ControlDescriptNameDuplicate>> duplicates = new Dictionary<string, List<ControlDescriptNameDuplicate>>();
                List<string> fields = new List<string>();
                foreach (var panel in userDefinition.XamlUserPanels)
                {
                    // Elements() reads only the direct children of each panel's root, so nested
                    // controls are not checked.
                    var elements = XElement.Parse(panel.Xaml).Elements();
                    foreach (XElement element in elements)
                    {
                        if (IsEstroAFWpfControl(element.Name.LocalName))
                        {
                            var name = element.Attribute("Name")?.Value;
                            var description = element.Attribute("Description")?.Value;
                            var field = element.Attribute("Field")?.Value;
                            var controldescriptorname = element.Attribute("ControlDescriptorName")?.Value;
                            // ESAction, ESHyperlink and ESGroupBox are exempt from both checks.
                            // ESGrid, ESListView and ESLabel need a ControlDescriptorName but no
                            // Field.
                            if (element.Name.LocalName != "ESAction" && element.Name.LocalName != "ESHyperlink" && element.Name.LocalName != "ESGroupBox")
                            {
                                if (string.IsNullOrEmpty(field) && element.Name.LocalName != "ESGrid" && element.Name.LocalName != "ESListView" && element.Name.LocalName != "ESLabel")
                                {
                                    messages.Add(new MessageItem("Pannello <{0}>: definire <Field> per il controllo {1}", -1, messageType: MessageType.Warning, args: new string[] { panel.Title, name ?? description }));
                                }
                                if (string.IsNullOrEmpty(controldescriptorname))
                                {
                                    messages.Add(new MessageItem("Pannello <{0}>: definire <ControlDescriptorName> per il controllo {1}", -1, messageType: MessageType.Warning, args: new string[] { panel.Title, name ?? description }));
                                }
                                else
                                {
                                    // Keyed by the lowercased name, so 'Price' and 'price' count
                                    // as the same name.
                                    if (!duplicates.ContainsKey(controldescriptorname.ToLower()))
                                    {
                                        duplicates.Add(controldescriptorname.ToLower(), new List<ControlDescriptNameDuplicate>());
                                    }
                                    duplicates[controldescriptorname.ToLower()].Add(new ControlDescriptNameDuplicate() { PanelTitle = panel.Title, ControlDescriptorName = controldescriptorname });

                                }
                            }
                            if (!string.IsNullOrEmpty(field))
                            {
                                fields.Add(field.ToLower());
                            }
                        }
                    }

                }
                // Example: 'Price' in panel 'A' and 'price' in panel 'B' produce one warning that
                // shows the first spelling and the panel list 'A, B'.
                messages.AddRange(duplicates.Where(a => a.Value.Count > 1).Select(a => new MessageItem("ControlDescriptorName <{0}> è utilizzazione nei pannelli {1}. I nomi dei control descriptor devono essere univoci", -1, messageType: MessageType.Warning, args: new string[] { a.Value.First().ControlDescriptorName, string.Join(", ", a.Value.Select(b => b.PanelTitle)) }
                )));
                duplicates.Clear();

                if (userDefinition.Config.ScriptFieldParameters?.Count > 0)
                {
                    foreach (var item in userDefinition.Config.ScriptFieldParameters)
                    {
                        // Field names were stored lowercased and ControlField is lowercased too,
                        // so the match ignores case.
                        if (!fields.Any(a => a == item.ControlField.ToLower()))
                        {
                            messages.Add(new MessageItem("Al filtro automatico per ControlField = {0} non corrisponde un controllo grafico", -1, messageType: MessageType.Warning, args: new string[] { item.ControlField }));
                        }
                    }
                }
                return new ScriptCheckResult()
                {
                    Messages = messages
                };
            }
            else
            {
                return new ScriptCheckResult()
                {
                    Messages = new MessageList(new MessageItem[] { new MessageItem("Script engine non disponibile", -1, messageType: MessageType.Warning) })
                };
            }
        }

        /// <summary>
        /// Asks the window for a code view's configuration through the shared invoker.
        /// </summary>
        private CodeConfig GetCodeConfig(string viewName)
        {
            return (CodeConfig)mCommandInvoker.Execute(new UICommand()
            {
                Key = "Script_GetCodeConfig",
                Params = new object[] { viewName }
            });
        }
        /// <summary>
        /// Any type with that name in the WpfEstro assembly (the controls' library) counts. Type.GetType returns null,
        /// and so false, when no such type is found.
        /// </summary>
        public bool IsEstroAFWpfControl(string controlTypeName)
        {
            return Type.GetType($"Pellarex.EstroAF.WPF.{controlTypeName}, WpfEstro") != null;
        }

        /// <summary>
        /// Returns a wrapper around the descriptor for a name. 'Entity.' paths are resolved through
        /// the path mapping. An unmapped path gets a descriptor created or reused under the path
        /// itself; the window may swap it for its own through 'Script_GetScriptControl', and the
        /// path is then mapped to itself. Any other name gets a descriptor created on demand under
        /// that exact name.
        /// </summary>
        internal ControlDescriptorWrapper GetScriptControl(string controlDescriptorNameOrPropertyName, ScriptControlDescriptorType descriptorType = ScriptControlDescriptorType.Control)
        {
            if (controlDescriptorNameOrPropertyName.StartsWith("Entity."))
            {
                ControlDescriptor retValue = null;
                var propName = controlDescriptorNameOrPropertyName;
                var registered = PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == propName.ToLower());
                if (registered == null)
                {
                    if (!AutoControlDescriptors.Contains(propName))
                    {
                        retValue = CreateScriptControlDescriptor(descriptorType, propName);
                        var defined = ClientCommand.CommandInvoker.Execute(new UICommand()
                        {
                            Key = "Script_GetScriptControl",
                            Params = new object[] { propName, retValue }
                        });
                        // Reference comparison: if the window answered with a different
                        // descriptor, that one replaces the descriptor just stored.
                        if (retValue != defined)
                        {
                            AutoControlDescriptors.Remove(propName);
                            AutoControlDescriptors.Add(propName, (ControlDescriptor)defined);
                            retValue = (ControlDescriptor)defined;
                        }
                    }
                    else
                    {
                        retValue = AutoControlDescriptors[propName];
                    }
                    PropertyPathToControlDescriptorName.Add(new PropertyPathToContorlDescriptNameItem()
                    {
                        PropertyPath = propName,
                        ControlDescriptorName = propName
                    });
                    return new ControlDescriptorWrapper(retValue, descriptorType, iThis);
                }
                else
                {
                    retValue = AutoControlDescriptors[registered.ControlDescriptorName];
                    return new ControlDescriptorWrapper(retValue, descriptorType, iThis);
                }
            }
            else
            {
                if (!AutoControlDescriptors.Contains(controlDescriptorNameOrPropertyName))
                {
                    var retvalue = CreateScriptControlDescriptor(descriptorType, controlDescriptorNameOrPropertyName);

                }
                return new ControlDescriptorWrapper(AutoControlDescriptors[controlDescriptorNameOrPropertyName], descriptorType, iThis);
            }
        }

        /// <summary>
        /// additionalProperty means ViewName for code columns, ItemName for modal, EnumName for
        /// combo box and an integer input format for time columns. For other types it names the
        /// format, defaulting to 'Valuta', 'Intero' or 'Numerico' for Decimal, Int and Double. A
        /// null time format converts to 0.
        /// </summary>
        internal ScriptColumnsInfo CreateScriptColumn(string colName, string controlDescriptorName, DataType dataType, string additionalProperty = null, ScriptControlDescriptorType descriptorType = ScriptControlDescriptorType.Control)
        {
            ScriptColumnsInfo columnInfo = new ScriptColumnsInfo() { ControlDescriptorName = controlDescriptorName, Property = colName, ControlType = descriptorType, DataType = dataType };

            switch (descriptorType)
            {
                case ScriptControlDescriptorType.ESCode:
                    columnInfo.ViewName = additionalProperty;
                    break;
                case ScriptControlDescriptorType.ESModal:
                    columnInfo.ItemName = additionalProperty;
                    break;
                case ScriptControlDescriptorType.ESComboBox:
                    columnInfo.EnumName = additionalProperty;
                    break;
                case ScriptControlDescriptorType.ESTime:
                    columnInfo.TimeInputFormat = Convert.ToInt32(additionalProperty);
                    break;
                default:
                    switch (dataType)
                    {
                        case DataType.Decimal:
                            columnInfo.FormatInfoName = additionalProperty ?? "Valuta";
                            break;
                        case DataType.Int:
                            columnInfo.FormatInfoName = additionalProperty ?? "Intero";
                            break;
                        case DataType.Double:
                            columnInfo.FormatInfoName = additionalProperty ?? "Numerico";
                            break;
                    }
                    break;
            }
            return columnInfo;
        }

        /// <summary>
        /// Column counterpart of GetScriptControl, with three cases. 'Entity.' paths use the
        /// property-path mapping, other dotted names such as 'Rows.Price' use the grid-column
        /// mapping, and undotted names are created on demand. A mapped name returns the descriptor
        /// stored under its registered name.
        /// </summary>
        internal ColumnControlDescriptorWrapper GetScriptColumnControl(string controlDescriptorNameOrPropertyName, ScriptControlDescriptorType descriptorType = ScriptControlDescriptorType.Control)
        {
            if (controlDescriptorNameOrPropertyName.Contains("."))
            {
                if (controlDescriptorNameOrPropertyName.StartsWith("Entity."))
                {
                    ControlDescriptor retValue = null;
                    var propName = controlDescriptorNameOrPropertyName;
                    var registered = PropertyPathToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == propName.ToLower());
                    if (registered == null)
                    {
                        if (!AutoControlDescriptors.Contains(propName))
                        {
                            retValue = CreateScriptControlDescriptor(descriptorType, propName);
                            var defined = ClientCommand.CommandInvoker.Execute(new UICommand()
                            {
                                Key = "Script_GetScriptColumn",
                                Params = new object[] { propName, retValue }
                            });
                            if (retValue != defined)
                            {
                                AutoControlDescriptors.Remove(propName);
                                AutoControlDescriptors.Add(propName, (ControlDescriptor)defined);
                                retValue = (ControlDescriptor)defined;
                            }
                        }
                        else
                        {
                            retValue = AutoControlDescriptors[propName];
                        }
                        PropertyPathToControlDescriptorName.Add(new PropertyPathToContorlDescriptNameItem()
                        {
                            PropertyPath = propName,
                            ControlDescriptorName = propName
                        });
                        return new ColumnControlDescriptorWrapper(retValue, descriptorType);
                    }
                    else
                    {
                        retValue = AutoControlDescriptors[registered.ControlDescriptorName];
                        return new ColumnControlDescriptorWrapper(retValue, descriptorType);
                    }
                }
                else
                {
                    ControlDescriptor retValue = null;
                    var propName = controlDescriptorNameOrPropertyName;
                    var registered = GridColumnToControlDescriptorName.FirstOrDefault(a => a.PropertyPath.ToLower() == propName.ToLower());
                    if (registered == null)
                    {
                        if (!AutoControlDescriptors.Contains(propName))
                        {
                            retValue = CreateScriptControlDescriptor(descriptorType, propName);
                            var defined = ClientCommand.CommandInvoker.Execute(new UICommand()
                            {
                                Key = "Script_GetScriptColumn",
                                Params = new object[] { propName, retValue }
                            });
                            if (retValue != defined)
                            {
                                AutoControlDescriptors.Remove(propName);
                                AutoControlDescriptors.Add(propName, (ControlDescriptor)defined);
                                retValue = (ControlDescriptor)defined;
                            }
                        }
                        else
                        {
                            retValue = AutoControlDescriptors[propName];
                        }
                        GridColumnToControlDescriptorName.Add(new PropertyPathToContorlDescriptNameItem()
                        {
                            PropertyPath = propName,
                            ControlDescriptorName = propName
                        });
                        return new ColumnControlDescriptorWrapper(retValue, descriptorType);
                    }
                    else
                    {
                        retValue = AutoControlDescriptors[registered.ControlDescriptorName];
                        return new ColumnControlDescriptorWrapper(retValue, descriptorType);
                    }
                }
            }
            else
            {
                if (!AutoControlDescriptors.Contains(controlDescriptorNameOrPropertyName))
                {
                    var retvalue = CreateScriptControlDescriptor(descriptorType, controlDescriptorNameOrPropertyName);
                }
                return new ColumnControlDescriptorWrapper(AutoControlDescriptors[controlDescriptorNameOrPropertyName], descriptorType);
            }
        }
        /// <summary>
        /// Maps the script descriptor type to a control type; Control and any unlisted value become
        /// ControlType.None.
        /// </summary>
        private ControlDescriptor CreateScriptControlDescriptor(ScriptControlDescriptorType descriptorType, string propName)
        {
            switch (descriptorType)
            {
                case ScriptControlDescriptorType.ESCode:
                    return CreateScriptControlDescriptor(propName, ControlType.ESCode);
                case ScriptControlDescriptorType.ESModal:
                    return CreateScriptControlDescriptor(propName, ControlType.ESModal);
                case ScriptControlDescriptorType.ESComboBox:
                    return CreateScriptControlDescriptor(propName, ControlType.ESComboBox);
                case ScriptControlDescriptorType.ESTime:
                    return CreateScriptControlDescriptor(propName, ControlType.ESTime);
                case ScriptControlDescriptorType.ESGrid:
                    return CreateScriptControlDescriptor(propName, ControlType.ESGrid);
                case ScriptControlDescriptorType.ESListView:
                    return CreateScriptControlDescriptor(propName, ControlType.ESListView);
                default:
                    return CreateScriptControlDescriptor(propName, ControlType.None);
            }
        }
        /// <summary>
        /// The storage creates and registers the descriptor under propName, which also becomes its
        /// ManagerPropertyName.
        /// </summary>
        private ControlDescriptor CreateScriptControlDescriptor(string propName, ControlType controlType)
        {
            var retValue = AutoControlDescriptors.Add(propName, controlType);
            retValue.ManagerPropertyName = propName;
            return retValue;
        }

        /// <summary>
        /// Runs the script function chosen by the caller with the filter argument, the entity and
        /// the row; without an engine it is skipped.
        /// </summary>
        void IUIManager.CallScriptCodeBrowserFilter(string vbFunctionName, BrowserFilterArg arg, object rowItem)
        {
            if (mScriptEngineWrapper != null)
            {
                mScriptEngineWrapper.Execute(vbFunctionName, arg, Entity, rowItem);
            }
        }
        void IUIManager.CallScriptCodeBrowserStart(string vbFunctionName, BrowserStartArg arg, object rowItem)
        {
            if (mScriptEngineWrapper != null)
            {
                mScriptEngineWrapper.Execute(vbFunctionName, arg, Entity, rowItem);
            }
        }
        /// <summary>
        /// Modal hook before opening; without an engine it is skipped.
        /// </summary>
        void IUIManager.CallScriptModalBeforeOpen(string vbFunctionName, BeforeOpenArg arg)
        {
            if (mScriptEngineWrapper != null)
            {
                mScriptEngineWrapper.Execute(vbFunctionName, arg, Entity);
            }
        }
        void IUIManager.CallScriptBeforeDataEdit(string vbFunctionName, BeforeDataEditArg arg)
        {
            mScriptEngineWrapper.Execute(vbFunctionName, arg, Entity);
        }
        /// <summary>
        /// Besides the script call, a selection change schedules a permission batch.
        /// </summary>
        void IUIManager.CallScriptCurrentPositionChanged(string vbFunctionName, CurrentPositionArg arg)
        {
            mScriptEngineWrapper?.Execute(vbFunctionName, arg, Entity);
            ForceAllowAction();
        }
        void IUIManager.CallScriptBeforeDelete(string vbFunctionName, BeforeDeleteArg arg)
        {
            mScriptEngineWrapper?.Execute(vbFunctionName, arg, Entity);
        }

        bool IUIManager.ScriptEnabled { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Dictionary<string, AutoDTItem> AutoDT { get; set; }

        /// <summary>
        /// Attaches a change notifier to a DataTable under a slave name. An older notifier with
        /// that name is disposed. The new one uses the first notifier as its source, shares the
        /// synchronization context, and takes the first notifier's enable flag after AddNotifier
        /// has switched it on. With an engine, the script's grid setup for that name replaces
        /// earlier entries whose SlaveName matches, ignoring case.
        /// </summary>
        public void RegisterDataTableNotifier(DataTable dt, string name)
        {
            var alreadyRegistered = mNotifierList.FirstOrDefault(a => a is DataTableChangedNotifier && a.SlaveName == name) as DataTableChangedNotifier;
            if (alreadyRegistered != null)
            {
                DisposeNotifier(alreadyRegistered);
            }
            var cnsource = mNotifierList[0];
            var notifer = new DataTableChangedNotifier(dt, new FakePropertyDescriptor(name), cnsource, mDataChangedSynchronizationContext);
            bool defaultValue = false;
            if (mNotifierList.Count > 0)
            {
                defaultValue = mNotifierList[0].EnableChangeNotification;
            }
            AddNotifier(notifer);
            notifer.EnableChangeNotification = defaultValue;
            if (mScriptEngineWrapper != null)
            {
                if (iThis.ScriptColumnsInfo == null)
                {
                    iThis.ScriptColumnsInfo = new List<ScriptColumnsInfo>();
                }
                if (iThis.ScriptGridActions == null)
                {
                    iThis.ScriptGridActions = new List<ScriptAction>();
                }
                if (iThis.ScriptRowActions == null)
                {
                    iThis.ScriptRowActions = new List<ScriptAction>();
                }
                List<ScriptColumnsInfo> columnsInfo1 = new List<ScriptColumnsInfo>();
                List<ScriptAction> gridActions1 = new List<ScriptAction>();
                List<ScriptAction> rowActions1 = new List<ScriptAction>();
                OnScriptInitSlave(name, columnsInfo1, rowActions1, gridActions1);
                iThis.ScriptColumnsInfo?.RemoveAll(a => a.SlaveName.ToLower() == name.ToLower());
                iThis.ScriptGridActions?.RemoveAll(a => a.SlaveName.ToLower() == name.ToLower());
                iThis.ScriptRowActions?.RemoveAll(a => a.SlaveName.ToLower() == name.ToLower());
                iThis.ScriptColumnsInfo?.AddRange(columnsInfo1);
                iThis.ScriptGridActions?.AddRange(gridActions1);
                iThis.ScriptRowActions?.AddRange(rowActions1);
            }
        }

        /// <summary>
        /// One DataTable per descriptor name, created only on the first request.
        /// </summary>
        void IUIManager.CreateAutoDT(string controlDescriptor)
        {
            if (!AutoDT.ContainsKey(controlDescriptor))
            {
                AutoDT[controlDescriptor] = new AutoDTItem() { Table = new DataTable() };
            }
        }

        /// <summary>
        /// Only wizard entities carry the flag, and a change reported for 'CurrentState' leaves it
        /// untouched.
        /// </summary>
        private void SetStepHasChangedOnWizardEntity(bool value, string propertyChanged =null)
        {
            if(propertyChanged != null)
            {
                if (propertyChanged == "CurrentState")
                {
                    return;
                }
            }
            var ewstep = Entity as AbstractWizardEntity;
            if (ewstep != null)
            {
                ewstep.StepDataChanged = value;
            }
        }
        /// <summary>
        /// Clears VBReportItem while the script runs, then stores a fresh item named after the
        /// selected report source and filled by FetchReportFeatures.
        /// </summary>
        void IUIManager.CallVBScriptFetchReportFeatures()
        {
            var areport = mEntity as AbstractReportEntity;
            if (areport != null && mScriptEngineWrapper != null && mScriptEngineWrapper.IsActive)
            {
                areport.VBReportItem = null;

                VBReportItem vbitem = new VBReportItem() { Name = areport.ReportSources.SelectedItem.Name };
                mScriptEngineWrapper.Execute("FetchReportFeatures", vbitem, areport);
                areport.VBReportItem = vbitem;
            }
        }
        /// <summary>
        /// Lets the script redirect the report file. Example: RelativePath 'Std' and RptFileName
        /// 'a.rpt' combine into 'Std', a separator and 'a.rpt'. If the script returns a path in
        /// directory 'Custom' with file 'b.rpt', the source whose RelativePath is 'Custom'
        /// (ignoring case) is selected, or created as 'VBSCRIPT#b.rpt'. A custom file 'b.rpt' in it
        /// is then selected or added. Errors are shown, not thrown.
        /// </summary>
        void IUIManager.CallVBScriptFetchReportName()
        {
            try
            {
                var areport = mEntity as AbstractReportEntity;
                if (areport != null && mScriptEngineWrapper != null && mScriptEngineWrapper.IsActive)
                {
                    var cName = System.IO.Path.Combine(areport.ReportSources.SelectedItem.RelativePath, areport.RptFileName);
                    var rName = (string)mScriptEngineWrapper.Execute("FetchReportName", cName, areport);
                    // Empty answers, and answers equal to the current path, leave the selection as
                    // it is.
                    if (!string.IsNullOrEmpty(rName) && rName != cName)
                    {
                        var dirName = System.IO.Path.GetDirectoryName(rName);
                        var fileName = System.IO.Path.GetFileName(rName);
                        if (areport.ReportSources.SelectedItem.RelativePath.ToLower() != dirName.ToLower())
                        {
                            var source = areport.ReportSources.FirstOrDefault(a => a.RelativePath.ToLower() == dirName.ToLower());
                            if (source == null)
                            {
                                source = new ReportSource() { Name = "VBSCRIPT#" + fileName, RelativePath = dirName };
                                source.Files.Add(new ReportFile() { Name = fileName, Description = fileName, IsCustom = true });
                                areport.ReportSources.Add(source);
                            }
                            areport.ReportSources.SelectedItem = source;
                        }
                        var file = areport.ReportSources.SelectedItem.Files.FirstOrDefault(a => a.IsCustom && a.Name.ToLower() == fileName.ToLower());
                        if (file == null)
                        {
                            file = new ReportFile() { Name = fileName, Description = fileName, IsCustom = true };
                            areport.ReportSources.SelectedItem.Files.Add(file);
                        }
                        areport.ReportSources.SelectedItem.Files.SelectedItem = file;

                        mCommandInvoker.Execute(new UICommand()
                        {
                            Key = "Script_ReportSourcesUpdated"
                        });

                    }

                }
            }
            catch (Exception ex)
            {
                ClientCommand.ShowUserMessage(ex);
            }
        }
        /// <summary>
        /// With an active engine its width is returned. Otherwise the stored script is parsed, and
        /// an empty script gives 0.
        /// </summary>
        int IUIManager.GetVBScriptWindowWidth(string itemName)
        {
            if (mScriptEngineWrapper != null && mScriptEngineWrapper.IsActive)
            {
                return mScriptEngineWrapper.WindowWidth;
            }
            else
            {
                var scriptInfo = ScriptEditorDefinition.LoadFromClient(itemName);
                if (string.IsNullOrEmpty(scriptInfo.ScriptContent))
                {
                    return 0;
                }
                return VBScriptEngineWrapper.GetWindowWidth(scriptInfo.ScriptContent);
            }
        }
        /// <summary>
        /// Builds a new ModalCommand on each call and returns its AlbeTor.
        /// </summary>
        Pellarex.EstroAF.Factories.ObreRaFactory IUIManager.getAlbeTor()
        {
            var modalCommand = CreateCommand<ModalCommand>();
            return modalCommand.AlbeTor;
        }

        /// <summary>
        /// If the card status is 1 and the database is configured as a mirror-table slave, sends
        /// status 3 with a message. Every exception is swallowed, so this check never interrupts
        /// loading.
        /// </summary>
        private void SafeCheckIsSlaveMirrorTables(UICommandInvoker UICommandInvoker, object cardStatus)
        {
            try
            {
                CardConfig cardConfig = GetCardConfig();
                if (cardConfig != null)
                {
                    if (cardConfig.MirrorTableConfig.IsSlave && Convert.ToInt32(cardStatus) == 1)
                    {
                        MessageList messages = new MessageList();
                        messages.Add(new MessageItem("Operazione non consentita in quanto il database è configurato come slave nella gestione \"Copia tabelle\"", -1));

                        UICommandInvoker.Execute(new UICommand()
                        {
                            Key = "Script_SetCardStatus",
                            Params = new object[] { 3, messages }
                        });
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// One occurrence of a descriptor name in a panel, used for the duplicate report in
        /// CheckScriptEditorResult.
        /// </summary>
        private class ControlDescriptNameDuplicate
        {
            public string ControlDescriptorName { get; set; }
            public string PanelTitle { get; set; }


        }
    }
}
