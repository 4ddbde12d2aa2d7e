/*
 * Runs a UI manager with no visible UI. The manager is created from a type name and given a
 * simulated command receiver that auto-answers dialogs and forwards data requests. The manager
 * also receives this object as its data-changed inspector. The constructor runs Init on the
 * manager's context and waits for it. It then collects code and list control descriptors by
 * reflection, sets the entity and waits again. Only after that does it enable notification and
 * hook AllDelegateExecuted to signal ewhFinish. Inspector callbacks signal the caller's wait
 * handles, store each change on every code descriptor's RestLastBrowserResult and move grid
 * current items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class ManagerSymulator : IDataChangedInspector
    {
        IUIManager mUIManager;
        ILogHelper mLog;
        /// <summary>
        /// Filled by SetRESTControlDescriptor with the manager's code-descriptor properties. It
        /// stays null until that method runs, and both Before... callbacks iterate it.
        /// </summary>
        List<CodeControlDescriptor> mManagerCodeCD;
        /// <summary>
        /// List descriptors keyed by the manager property name. Incoming slave names are matched
        /// against these keys.
        /// </summary>
        Dictionary<string, ListControlDescriptorBase> mManagerGridCD;
        /// <summary>
        /// Caller-owned handles. They are set at the start of every data change and every slave
        /// change.
        /// </summary>
        EventWaitHandle mEwhDataChanged;
        EventWaitHandle mEwhDataSlaveChanged;
        Action<Exception> mSetLastException;
        MenuItemConfig mMenuConfig;
        public ManagerSymulator(string qn, AbstractBindableEntity entity, Factories.EDIAbstractFactoryBase albeTor, EventWaitHandle ewhFinish, EventWaitHandle ewhDataChanged, EventWaitHandle ewhDataSlaveChanged, MenuItemConfig menuConfig, Action<Exception> setLastException, ILogHelper log)
        {
            // If the created object does not implement IUIManager, this cast throws
            // InvalidCastException.
            mUIManager = (IUIManager)TypeHelper.Create(qn);
            mUIManager.CommandReceiver = new CommandReceiverSimulator(mUIManager, albeTor, menuConfig, setLastException, log);
            mUIManager.DataChangedInspector = this;
            // Scripting is enabled only for Card and Report menu items.
            mUIManager.ScriptEnabled = menuConfig.Type == ItemType.Card || menuConfig.Type == ItemType.Report;
            mUIManager.SetFormatInfoList((FormatInfoList)UserContext.Current.FormatInfoList.Clone());
            mMenuConfig = menuConfig;
            // One manual-reset handle serves two waits, first for Init and then for
            // SetEntityAsync. The Reset below is what makes the second WaitOne actually block.
            var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
            mUIManager.SafePost(x => {
                mUIManager.Init();
                mUIManager.CustomizeControlDescriptor();
                ewh.Set();
            }, null, System.Threading.CancellationToken.None);
            ewh.WaitOne();
            ewh.Reset();
            System.Threading.Thread.Sleep(100);
            // Descriptors are read only after CustomizeControlDescriptor has finished on the
            // manager's context.
            SetRESTControlDescriptor();
            // mLog is assigned only below, so any WriteLog call made before this point writes
            // nothing.
            mEwhDataChanged = ewhDataChanged;
            mEwhDataSlaveChanged = ewhDataSlaveChanged;
            mSetLastException = setLastException;
            mLog = log;
            // SetEntityAsync is started from a thread-pool thread. Its completion callback sets
            // ewh, and the WaitOne below blocks until that happens.
            ThreadPoolHelper.QueueUserWorkItem(() => {
                mUIManager.SetEntityAsync(entity, () => { WriteLog("Set entity"); ewh.Set(); });
            }, System.Threading.CancellationToken.None);
            ewh.WaitOne();
            // Change notification is switched on only after the entity has been set.
            mUIManager.EnableNotification = true;
            var synCtx = GetSingleThreadSynchronizationContext(mUIManager);
            synCtx.ChangeAllDataChangedTimerInterval(2);
            synCtx.Log = mLog;
            // For report entities the report name is fetched before ewhFinish is set, so a thread
            // waiting on ewhFinish resumes after that call.
            synCtx.AllDelegateExecuted = () =>
            {
                WriteLog("AllDataChangedCompeted");
                if (mUIManager?.Entity is AbstractReportEntity)
                {
                    mUIManager.CallVBScriptFetchReportName();
                }
                ewhFinish.Set();
            };
        }

        public MenuItemConfig GetMenuItemConfig()
        {
            return mMenuConfig;
        }


        /// <summary>
        /// ExecuteAction commands invoke the engine by reflection, so the engine must be set before
        /// an action command arrives.
        /// </summary>
        public void SetEngine(object engine)
        {
            var commandReceiver = (CommandReceiverSimulator)mUIManager.CommandReceiver;
            commandReceiver.SetEngine(engine);
        }

        private void WriteLog(string msg)
        {
            if (mLog != null)
                mLog.Write($"(ManagerSymulator Tid:{Thread.CurrentThread.ManagedThreadId}) {msg}");
        }

        
        /// <summary>
        /// Answers the manager's commands by key. Prompts get fixed answers and exceptions are
        /// logged and forwarded. Entity-data requests go through the factory, wrapped in
        /// BeforeCustomizeGetEntityDataInfo, and script data calls go through ScriptDecoupleProxy.
        /// Unknown keys return null.
        /// </summary>
        class CommandReceiverSimulator : CommandPattern.IUICommandReceiver, IDisposable
        {
            Factories.EDIAbstractFactoryBase mAlbeTor;
            ILogHelper mLog;
            MenuItemConfig mMenuConfig;
            Action<Exception> mSetLastException;
            IUIManager mUIManager;
            object mEngine = null;

            void WriteLog(string msg)
            {
                if (mLog != null)
                    mLog.Write($"(CommandReceiverSimulator Tid:{Thread.CurrentThread.ManagedThreadId}) {msg}");
            }


            internal CommandReceiverSimulator(IUIManager manager, Factories.EDIAbstractFactoryBase albeTor, MenuItemConfig menuConfig, Action<Exception> setLastException, ILogHelper log)
            {
                mUIManager = manager;
                mAlbeTor = albeTor;
                mLog = log;
                mMenuConfig = menuConfig;
                mSetLastException = setLastException;
            }

            internal void SetEngine(object engine) {
                mEngine = engine;
            }

            public object Execute(CommandPattern.IUICommand command)
            {
                // Every command is marked processed up front, including keys that fall through to
                // default.
                command.Processed = true;
                DateTime dtStart = DateTime.Now;
                switch (command.Key)
                {
                    case "ExecuteAction":
                        // The engine's result is cast to ResultEntity, so any other return type
                        // throws InvalidCastException.
                        return (ResultEntity)TypeHelper.InvokeMethod(mEngine, "ExecuteAction", new object[] { (string)command.Params[0] });

                    // DataPortal
                    case "GetEntityDataInfo":
                        EntityDataInfoBase edi = null;
                        // The factory call runs inside the callback given to
                        // BeforeCustomizeGetEntityDataInfo. If that callback has not run by the
                        // time the method returns, null is returned.
                        mUIManager.BeforeCustomizeGetEntityDataInfo((string)command.Params[0], new CustomGetEdiOptions((DataParameters)command.Params[1], null), () =>
                        {
                            edi = mAlbeTor.GetEntityDataInfo<EntityDataInfoBase>((string)command.Params[0], (DataParameters)command.Params[1]);
                            // The elapsed time is measured from dtStart, taken at command entry,
                            // so it includes the customization step.
                            WriteLog($"EDI {(string)command.Params[0]} - elapsed: {DateTime.Now.Subtract(dtStart).TotalMilliseconds} ms ");
                        });
                        return edi;

                    // The _Entity variants pass a GenericParamEntity instead of DataParameters,
                    // both to the options and to the factory.
                    case "GetEntityDataInfo_Entity":
                        EntityDataInfoBase ediEntity = null;
                        mUIManager.BeforeCustomizeGetEntityDataInfo((string)command.Params[0], new CustomGetEdiOptions(null, (GenericParamEntity)command.Params[1]), () =>
                        {
                            ediEntity = mAlbeTor.GetEntityDataInfo<EntityDataInfoBase>((string)command.Params[0], (GenericParamEntity)command.Params[1]);
                            WriteLog($"EDI {(string)command.Params[0]} - elapsed: {DateTime.Now.Subtract(dtStart).TotalMilliseconds} ms ");
                        });
                        return ediEntity;

                    case "GetEntityDataInfoArray":
                        EntityDataInfoBase[] ediArray = null;
                        mUIManager.BeforeCustomizeGetEntityDataInfo((string)command.Params[0], new CustomGetEdiOptions((DataParameters)command.Params[1], null), () =>
                        {
                            ediArray = mAlbeTor.GetEntityDataInfoArray<EntityDataInfoBase>((string)command.Params[0], (DataParameters)command.Params[1]);
                            WriteLog($"EDIArray {(string)command.Params[0]} - elapsed: {DateTime.Now.Subtract(dtStart).TotalMilliseconds} ms ");
                        });
                        return ediArray;

                    case "GetEntityDataInfoArray_Entity":
                        EntityDataInfoBase[] ediArrayEntity = null;
                        mUIManager.BeforeCustomizeGetEntityDataInfo((string)command.Params[0], new CustomGetEdiOptions(null, (GenericParamEntity)command.Params[1]), () =>
                        {
                            ediArrayEntity = mAlbeTor.GetEntityDataInfoArray<EntityDataInfoBase>((string)command.Params[0], (GenericParamEntity)command.Params[1]);
                            WriteLog($"EDIArray {(string)command.Params[0]} - elapsed: {DateTime.Now.Subtract(dtStart).TotalMilliseconds} ms ");
                        });
                        return ediArrayEntity;
                    case "ShowUserMessage5":
                        // Confirmation prompts are always answered Yes and are only logged.
                        WriteLog($"ShowUserMessage5 '{((TextItem)command.Params[0]).Text}' = Yes");
                        return UserMessageResult.Yes;
                    case "ShowUserMessage1":
                        // If Params[0] is not an Exception, the "as" cast yields null, and null is
                        // what gets logged and forwarded.
                        Exception ex = command.Params[0] as Exception;
                        WriteLog("ShowUserException " + ExceptionHelper.ToString(ex));
                        if (mSetLastException != null)
                            mSetLastException?.Invoke(ex);
                        return UserMessageResult.OK;
                    case "ShowUserMessage7":
                        Exception ex2 = command.Params[0] as Exception;
                        WriteLog("ShowUserException " + ExceptionHelper.ToString(ex2));
                        if (mSetLastException != null)
                            mSetLastException?.Invoke(ex2);
                        return UserMessageResult.OK;
                    case "Script_GetMenuItemConfig":
                        return mMenuConfig;
                    // Script lookups for controls and columns return the descriptor that was
                    // passed in.
                    case "Script_GetScriptControl":
                        var menuName = (string)command.Params[0];
                        var cntDescr = (ControlDescriptor)command.Params[1];
                        command.Processed = true;
                        return cntDescr;
                    case "Script_GetScriptColumn":
                        var menuName2 = (string)command.Params[0];
                        var cntDescr2 = (ControlDescriptor)command.Params[1];
                        command.Processed = true;
                        return cntDescr2;
                    case "Script_OnInitGrid":
                        command.Processed = true;
                        return null;
                    case "Script_GetDataTable":
                        ScriptDecoupleProxy proxyGet = new ScriptDecoupleProxy();
                        var dtGet = proxyGet.GetDataTable((string)command.Params[0], 900);
                        command.Processed = true;
                        return dtGet;
                    case "Script_UpdateDataTable":
                        ScriptDecoupleProxy proxyUpdate = new ScriptDecoupleProxy();
                        var resultUpdate = proxyUpdate.UpdateDataTable((System.Data.DataTable)command.Params[0], (string)command.Params[1], 900);
                        command.Processed = true;
                        return resultUpdate;
                    case "Script_ExecuteSP":
                        ScriptDecoupleProxy proxySP = new ScriptDecoupleProxy();
                        var resultSP = proxySP.ExecuteSP((string)command.Params[0], (DataParameters)command.Params[1], 900);
                        command.Processed = true;
                        // The SPResult table is returned only when the result data contains that
                        // key; otherwise the result is null.
                        if (resultSP.Data.Contains("SPResult"))
                            return resultSP.Data.Get<System.Data.DataTable>("SPResult");
                        return null;
                    case "Script_ExecuteCommand":
                        ScriptDecoupleProxy dp = new ScriptDecoupleProxy();
                        dp.ExecuteCommand((string)command.Params[0], (DataParameters)command.Params[1], 900);
                        command.Processed = true;
                        return null;
                    default:
                        return null;
                }
            }

            public void Dispose()
            {
                // Only the factory and log references are released. The manager reference is kept.
                mAlbeTor = null;
                mLog = null;
            }
        }



        #region IDataChangedInspector Members
        /// <summary>
        /// Signals the data change and passes the event to every code control descriptor
        /// </summary>
        /// <param name="e"></param>
        public void BeforeDataChanged(DataChangedEventArgs e)
        {
            mEwhDataChanged.Set();
            string sPropertyName = e?.Property;
            WriteLog($"OnDataChanged('{sPropertyName}')");
            // Stores the event on each descriptor's RestLastBrowserResult, the object created in
            // SetRESTControlDescriptor. The cast throws if LastBrowserResult holds any other type.
            foreach (var cd in mManagerCodeCD)
            {
                ((RestLastBrowserResult)cd.LastBrowserResult).DataChanged = e;
            }
        }
        /// <summary>
        /// This event is called just AFTER changes in column entity property AND before Manager notification
        /// </summary>
        /// <param name="e"></param>
        public void BeforeDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            mEwhDataSlaveChanged.Set();
            string sSlaveName = e?.DataSlave;
            string sPropertyName = e?.Property;
            WriteLog($"OnDataSlaveChanged('{sSlaveName}', '{sPropertyName}')");
            foreach (var cd in mManagerCodeCD)
            {
                ((RestLastBrowserResult)cd.LastBrowserResult).DataChanged = e;
            }
            // Change Selecteditem in grid controldescriptor (not reactive)
            SetCurrentItemOnGridControlDescriptor(e);
        }
        // Set UI CurrentItem on GridControlDescriptor
        void SetCurrentItemOnGridControlDescriptor(DataSlaveChangedEventArgs e)
        {
            // Slave names with no matching list-descriptor property are ignored.
            if (mManagerGridCD.ContainsKey(e.DataSlave))
            {
                ITrustedSetterDescriptor targetCD = (ITrustedSetterDescriptor)mManagerGridCD[e.DataSlave];
                // The item is set through the trusted setter and CurrentPositionChanged is raised
                // only when the grid's current item differs from the event's item.
                if (targetCD != null && mManagerGridCD[e.DataSlave].CurrentItem != e.CurrentItem)
                {
                    WriteLog($"CurrentItem Slave {e.DataSlave}");
                    targetCD.Set("UICurrentItem", e.CurrentItem);
                    mManagerGridCD[e.DataSlave].CurrentPositionChanged?.Invoke(new CurrentPositionArg() { CurrentItem = e.CurrentItem, DataSlave = e.DataSlave });
                }
            }
        }
        /// <summary>
        /// Only GridControlDescriptors that have an AfterDelete handler are notified. The handler
        /// is passed as the post state and runs on the manager's context. The call is not awaited.
        /// </summary>
        public void AfterDelete(string slaveName, AbstractBindableEntity item)
        {
            if (mManagerGridCD.ContainsKey(slaveName))
            {
                var gridCD = mManagerGridCD[slaveName] as GridControlDescriptor;
                if (gridCD != null && gridCD.AfterDelete != null)
                {
                    var arg = new AfterDeleteArg() { CurrentItem = item, DataSlave = slaveName };
                    mUIManager.SafePost(x => {
                        WriteLog($"AfterDelete Slave {slaveName}");
                        ((Action<AfterDeleteArg>)x)(arg); 
                    }, gridCD.AfterDelete, System.Threading.CancellationToken.None);
                }
            }
        }
        #endregion IDataChangedInspector Members

        public void CallVBScriptFetchReportFeatures()
        {
            mUIManager.CallVBScriptFetchReportFeatures();
        }

        /// <summary>
        /// Blocks the caller until ActionAsync invokes its completion callback.
        /// </summary>
        public void ExecuteAction(string action)
        {
            EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
            mUIManager.ActionAsync(action, () => { waitHandle.Set(); });
            waitHandle.WaitOne();
        }

        public AbstractBindableEntity GetEntity()
        {
            return mUIManager.Entity;
        }

        public void Dispose()
        {
            WriteLog("ManagerSymulator Dispose");
            // The log is cleared first, so WriteLog calls made later, including the one inside the
            // posted dispose, write nothing.
            mLog = null;
            ((IDisposable)mUIManager.CommandReceiver).Dispose();
            mManagerCodeCD.Clear();
            mManagerGridCD.Clear();
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
            // The manager is disposed on its own context, and this method waits until that has
            // finished.
            mUIManager.SafePost(() => {
                mUIManager.Dispose();
                ewh.Set();
            }, System.Threading.CancellationToken.None);
            ewh.WaitOne();
            ewh.Dispose();
        }

        SingleThreadSynchronizationContext GetSingleThreadSynchronizationContext(IUIManager manager)
        {
            // GetField with NonPublic on the runtime type does not return private fields declared
            // on base classes. The field must therefore be declared on the manager's own type, or
            // GetValue is called on null.
            var mDataChangedSynchronizationContextInfo = manager.GetType().GetField("mDataChangedSynchronizationContext", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return (SingleThreadSynchronizationContext)mDataChangedSynchronizationContextInfo.GetValue(manager);
        }

        /// <summary>
        /// Rebuilds both collections from the manager's public properties. A property whose type
        /// fits both descriptor kinds is added to both. Each code descriptor receives a
        /// RestLastBrowserResult whose callback decodes the changed value.
        /// </summary>
        public void SetRESTControlDescriptor()
        {
            mManagerCodeCD = new List<CodeControlDescriptor>();
            mManagerGridCD = new Dictionary<string, ListControlDescriptorBase>();
            var managerType = this.mUIManager.GetType();
            var managerProperties = managerType.GetProperties();
            foreach (var p in managerProperties)
            {
                if (typeof(CodeControlDescriptor).IsAssignableFrom(p.PropertyType))
                {
                    // Assegna la CodeControlDescriptor
                    ITrustedSetterDescriptor codeCDInstance = p.GetValue(mUIManager) as ITrustedSetterDescriptor;
                    // The callback reads the changed property from the manager's entity. For a
                    // slave change it reads from the row item instead and first notifies a grid
                    // with the same name. The value is passed with the view name to
                    // CodeEngine.DaManager. The first value of the returned dictionary must match
                    // the input as a string: for example, 42 in and "42" out passes, while
                    // anything other than "42" throws.
                    codeCDInstance.Set("LastBrowserResult", new RestLastBrowserResult((dataChangedEventArgs) => {
                        var cd = codeCDInstance as CodeControlDescriptor;
                        AbstractBindableEntity entity = mUIManager.Entity;
                        string sSlave = "";
                        if (dataChangedEventArgs is DataSlaveChangedEventArgs dataSlaveArgs)
                        {
                            // Agisce sulla griglia se viene passata. (Notifica di CurrentPositionChange su GridControlDescriptor)
                            sSlave = dataSlaveArgs.DataSlave;
                            // The grid is notified only when a property named like the slave
                            // holds a GridControlDescriptor with CurrentPositionChanged set.
                            var gridCD = managerProperties.FirstOrDefault(a => a.Name == dataSlaveArgs.DataSlave)?.GetValue(mUIManager) as GridControlDescriptor;
                            gridCD?.CurrentPositionChanged?.Invoke(new CurrentPositionArg() {CurrentItem = dataSlaveArgs.CurrentItem, DataSlave = dataSlaveArgs.DataSlave });
                            // If the current item is not an AbstractBindableEntity, entity becomes
                            // null here.
                            entity = dataSlaveArgs.CurrentItem as AbstractBindableEntity;
                        }
                        WriteLog($"LastBrowserResult Property={dataChangedEventArgs.Property}, Slave={sSlave}, ViewName={cd.ViewName}");
                        // The type is resolved by assembly-qualified name. Type.GetType returns
                        // null when the CoreEngines assembly or the type cannot be found.
                        var codeEngineType = Type.GetType("Pellarex.EstroAF.Engines.CodeEngine, CoreEngines");
                        object value = ReflectionHelper.GetProperty(entity.GetType(), dataChangedEventArgs.Property).GetValue(entity);
                        var leb = (Dictionary<string, object>)TypeHelper.InvokeStaticMethod(codeEngineType, "DaManager", new object[] {
                            cd.ViewName,
                            value
                        });
                        if (Convert.ToString(leb.Values.First()) != Convert.ToString(value))
                            throw new Exception("Unespected Error on decode");
                        return leb;
                    }));
                    mManagerCodeCD.Add((CodeControlDescriptor)codeCDInstance);
                }
                if (typeof(ListControlDescriptorBase).IsAssignableFrom(p.PropertyType))
                {
                    var listCD = p.GetValue(mUIManager) as ListControlDescriptorBase;
                    mManagerGridCD.Add(p.Name, listCD);
                }
            }
        }
    }
}
