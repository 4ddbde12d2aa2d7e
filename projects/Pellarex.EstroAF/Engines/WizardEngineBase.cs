/*
 * Drives a multi-step wizard for one menu item: it builds the entity, validates and moves it
 * between an ordered list of named states, and saves named snapshots in SysWizardState. Each move
 * runs LoadPersistentObject, the private CheckEntity, a subclass hook (ToFirstState, ToNextState
 * and so on), adds the CurrentState and IsLastState keys to the result, and then runs
 * SavePersistentObject. Next and last moves usually run as a job, either in a child EstroAFWP.exe
 * process or on a pool thread. Those jobs report through a tempdb polling table and a companion
 * "_log" feedback table, which clients read with ExecuteCompletePolling and ReadFeedback. A
 * PersistentObject survives between calls as serialized text in a one-row tempdb table that is
 * found again through SysTempTables by item name and user.
 */
#region Using

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Jobs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
#endregion

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Subclasses supply the state-transition hooks and CheckEntity, and may override Read,
    /// SaveState, OpenState, DeleteState and Action. The caller must set Config and either call
    /// Read, ReadFromTemplate or SetEntity before any transition, because every move reads
    /// mEntity.EntityStates and mEntity.CurrentState.
    /// </summary>
    public abstract class WizardEngineBase : TempTableSupportBase
    {
        #region Const

        /// <summary>
        /// Key in ResultEntity.Data that carries the state the wizard lands on; a hook may set it
        /// itself, otherwise the base class fills it in after a successful move.
        /// </summary>
        protected const string CURRENT_STATE = "CurrentState";

        /// <summary>
        /// Key in ResultEntity.Data holding whether the resulting CURRENT_STATE is the last entry
        /// of EntityStates.
        /// </summary>
        private const string IS_LAST_STATE = "IsLastState";

        #endregion

        #region Fields

        /// <summary>
        /// Entity whose EntityStates list defines the legal order of states and whose CurrentState
        /// marks the position every operation starts from.
        /// </summary>
        protected AbstractWizardEntity mEntity;

        /// <summary>
        /// One-row temp table holding the PersistentObject; null when none exists for this item and
        /// user.
        /// </summary>
        private TempTable mPersistentObject;

        /// <summary>
        /// Last feedback id written; -1 outside a running hook, reset to 0 just before ToNextState
        /// or ToLastState so the first AddFeedback call writes id 1.
        /// </summary>
        private int mIdFeedback = -1;

        /// <summary>
        /// Polling table of the job now running; only non-null while ToNextState or ToLastState
        /// runs inside the Core methods, which is what enables AddFeedback.
        /// </summary>
        private string mPollingTableName;
        #endregion

        #region Constructors

        protected WizardEngineBase(string itemName) : base(itemName)
        {
        }
        #endregion

        #region Properties

        internal WizardConfig Config { get; set; }

        /// <summary>
        /// Gives subclasses the object kept across wizard calls; it is only populated after
        /// LoadPersistentObject has run at the start of a transition.
        /// </summary>
        protected PersistentObject PersistentObject
        {
            get
            {
                if (mPersistentObject == null)
                {
                    return null;
                }
                else
                {
                    // The temp table always holds a single row, so the first item is the whole
                    // object.
                    return ((IEnumerable)mPersistentObject).OfType<PersistentObjectItem>().ElementAt(0).Instance;
                }
              
            }
            set
            {
                if (mPersistentObject != null)
                {
                    if (value == null)
                    {
                        // Assigning null removes the tempdb table, so the object is gone for later
                        // calls too.
                        DropTempTable(mPersistentObject);
                        mPersistentObject = null;
                    }
                    else
                    {
                        ((IEnumerable)mPersistentObject).OfType<PersistentObjectItem>().ElementAt(0).DataObject = SerializeHelper.DataContractSerialize(value);
                        ((IEnumerable)mPersistentObject).OfType<PersistentObjectItem>().ElementAt(0).Instance = value;
                    }
                }
                else
                {
                    if (value != null)
                    {
                        // First assignment creates the tempdb table right away, already containing
                        // the serialized value.
                        mPersistentObject = CreatePersistentTable(value);
                     
                    }
                }
            }
        }

        /// <summary>
        /// When true, RunOutOfProcess runs the job on a pool thread even if the RunWizardInProcess
        /// setting is absent or false.
        /// </summary>
        internal bool ForceRunInProcess { get; set; }

        #endregion

        #region Method

        internal void SetEntity(AbstractWizardEntity entity)
        {
            mEntity = entity;
        }

        /// <summary>
        /// Esegue un azione 
        /// </summary>
        public ResultEntity ExecuteAction(string actionName)
        {
            // Delegates to the overridable Action, which returns null unless a subclass handles
            // the name.
            return Action(actionName);
        }

        protected virtual ResultEntity Action(string actionName)
        {
            return null;
        }

        public void ExecuteCheckEntity(MessageList messageList, WizardOperation operation)
        {
            // Validates CurrentState against EntityStates ignoring case before any subclass check,
            // so a bad state stops the operation with an exception rather than messages.
            if (string.IsNullOrEmpty(mEntity.CurrentState))
            {
                throw new Exception(new TextItem("Stato definito sull'entità non valido", -1).Text);
            }

            string currentState = mEntity.EntityStates.FirstOrDefault(a => a.ToLower() == mEntity.CurrentState.ToLower());
            if (currentState == null)
            {
                throw new Exception(new TextItem("Lo stato corrente {0} non è definito nell'elenco degli stati possibili", -1, mEntity.CurrentState).Text);
            }

            var currentPosition = mEntity.EntityStates.IndexOf(currentState);
            switch (operation)
            {
                // With states A, B, C, asking for FirstState while on A (position 0) or LastState
                // while on C (position 2 = Count - 1) throws; every other operation and position
                // reaches the subclass CheckEntity.
                case WizardOperation.FirstState when currentPosition == 0:
                    throw new Exception(new TextItem("Operazione non consentita, l'entità è già in stato {0}", -1, mEntity.CurrentState).Text);
                case WizardOperation.LastState when currentPosition == mEntity.EntityStates.Count - 1:
                    throw new Exception(new TextItem("Operazione non consentita, l'entità è già nell'ultimo stato ({0})", -1, mEntity.CurrentState).Text);
                default:
                    CheckEntity(messageList, operation);
                    break;
            }
        }

        protected abstract void CheckEntity(MessageList messageList, WizardOperation operation);

        protected abstract ResultEntity ToFirstState();

        protected abstract ResultEntity ToNextState();

        protected abstract ResultEntity ToPreviousState();

        protected abstract ResultEntity ToLastState();

        /// <summary>
        /// Builds a fresh entity, overlays template values when a Wizard template with this item
        /// name exists, and always restarts from the first state.
        /// </summary>
        protected virtual AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            InitEntity();

            TemplateEngine templateEngine = new TemplateEngine();
            TemplateEntity template = templateEngine.Read(TemplateType.Wizard, mItemName, templateName);
            if (template != null)
            {
                ((ITemplateEntity) mEntity).CopyFrom(template);
            }

            mEntity.CurrentState = mEntity.EntityStates.First();
            return mEntity;
        }

        public T ExecuteReadFromTemplate<T>(string templateName) where T : AbstractWizardEntity
        {
            return (T) ReadFromTemplate(templateName);
        }

        public AbstractWizardEntity ExecuteRead()
        {
            return Read();
        }
        public T ExecuteRead<T>() where T:AbstractWizardEntity
        {

            return (T)ExecuteRead();
        }

        protected virtual AbstractWizardEntity Read()
        {
            // A plain read discards any previous entity and starts at the first state.
            InitEntity();

            mEntity.CurrentState = mEntity.EntityStates.First();
            return mEntity;
        }

        private void InitEntity()
        {
            // The entity type comes from the menu item's qualified name when set, otherwise the
            // generic AutoWizardEntity is used.
            if (!string.IsNullOrEmpty(MenuItemInfo.EntityQualifiedName))
            {
                mEntity = TypeHelper.Create(MenuItemInfo.EntityQualifiedName) as AbstractWizardEntity;
            }
            else
            {
                mEntity = new AutoWizardEntity();
            }

            // Extension definitions from Config are applied only when there are some and the
            // entity was created.
            if (Config.Extension.Definitions != null
                && Config.Extension.Definitions.Count > 0
                && mEntity != null)
            {
                ((IEntityExtensions)mEntity).Create(Config.Extension.Definitions);
            }
        }

        /// <summary>
        /// Runs ExecuteCheckEntity and reduces its messages: any error returns the full list,
        /// otherwise only Info messages come back; a list with no errors and no infos gives null,
        /// which the Execute methods read as "continue".
        /// </summary>
        private ResultEntity CheckEntity(WizardOperation operation)
        {
            MessageList messageList = new MessageList();
            ExecuteCheckEntity(messageList, operation);
            if (messageList.HasErrors)
            {
                return new ResultEntity(messageList);
            }
            if (messageList.HasInfos)
            {
                return new ResultEntity(new MessageList(messageList.Where(a => a.Type == MessageType.Info)));
            }
            return null;
        }

        /// <summary>
        /// Writes the state row first (assigning an id when it is new), then lets the subclass save
        /// its data; if the subclass reports errors or throws, the row is marked Deleted and
        /// written again so no orphan state remains.
        /// </summary>
        public ResultEntity ExecuteSaveState(WizardState currentState)
        {

            if (UpdateWizardState(currentState))
            {
                try {
                    // SaveState must return a non-null result, since its MessageList is read right
                    // away.
                    ResultEntity resultEntity = SaveState(currentState);
                    if (resultEntity.MessageList.HasErrors)
                    {
                        currentState.State = EntityState.Deleted;
                        UpdateWizardState(currentState);
                        WizardConfig wizardConfig = AppConfig.GetWizardConfig(mItemName);

                        // Tells the caller, along with the errors, whether saved states are
                        // enabled for this wizard item.
                        resultEntity.Data.Add("HasSavedState", wizardConfig.HasSavedState);
                        return resultEntity;
                    }
                    return resultEntity; }
                
                catch(Exception)
                {
                    currentState.State = EntityState.Deleted;
                    UpdateWizardState(currentState);
                    throw;
                }
           
            }


            return null;
        }

        private bool UpdateWizardState(WizardState wizardState)
        {
            var db = DataDBFactory.DBCreate();
            // New rows get their id from the "SysWizardState" counter and creator stamps; creation
            // data is never set for existing rows.
            if (wizardState.State == EntityState.Added)
            {
                int counter = GetNextCounter("SysWizardState");
                wizardState.Id = counter;
                wizardState.CreatedBy = UserContext.Current.User;
                wizardState.CreationDate = DateTime.Now;
            }

            // Deleted rows keep their last modifier stamps; all others are stamped with the
            // current user and time.
            if (wizardState.State != EntityState.Deleted)
            {
                wizardState.ModifiedBy = UserContext.Current.User;
                wizardState.LastChangedDate = DateTime.Now;
            }

            // The select restricts the update to this item's SysWizardState rows; single quotes in
            // the item name are doubled, so O'Brien becomes O''Brien.
            db.ExecuteUpdate(wizardState, "select * from SysWizardState where ItemName='" + (mItemName ?? string.Empty).Replace("'", "''") + "'");

            return true;
        }

        protected virtual ResultEntity SaveState(WizardState state)
        {
            return new ResultEntity();
        }

        public ResultEntity ExecuteDeleteState(WizardState wizardState)
        {

            // The subclass hook runs first; the state row is written only when it reports no
            // errors, using whatever State the caller set on wizardState.
            var er = DeleteState(wizardState);


            if (er.MessageList.HasErrors)
            {
                return er; 
            }
            else
            {
                UpdateWizardState(wizardState);
            }

            return er;
        }

        public virtual ResultEntity DeleteState(WizardState wizardState)
        {
            return new ResultEntity();
        }

        public AbstractWizardEntity ExecuteOpenState(WizardState wizardState)
        {
            AbstractWizardEntity entity = OpenState(wizardState);
            ResultEntity resultEntity = new ResultEntity();
            // A saved state name restores the wizard position; without one the entity reopens at
            // the first state.
            if (!string.IsNullOrEmpty(wizardState.StateName))
            {
                entity.CurrentState = wizardState.StateName;
            }
            else
            {
                entity.CurrentState = entity.EntityStates.First();
            }
            
            return entity;
        }
        protected virtual AbstractWizardEntity OpenState(WizardState state)
        {
            return mEntity;
        }

        public ResultEntity ExecuteToFirstState()
        {
            // The persistent object must be loaded before CheckEntity and the hook, which may read
            // it through the PersistentObject property.
            LoadPersistentObject();
            ResultEntity resultEntity = CheckEntity(WizardOperation.FirstState);
            // Info-only check results do not stop the move; they are merged into the hook's result
            // further down.
            if (resultEntity != null && resultEntity.MessageList.HasErrors)
            {
                return resultEntity;
            }

            ResultEntity toFirstResult = ToFirstState();
            if (!toFirstResult.MessageList.HasErrors)
            {
                // A hook that chose its own target state keeps it; otherwise the first state is
                // assumed.
                if (!toFirstResult.Data.Contains(CURRENT_STATE))
                {
                    toFirstResult.Data.Add(CURRENT_STATE, mEntity.EntityStates.First());
                }

                toFirstResult.Data.Add(IS_LAST_STATE, IsLastState(toFirstResult.Data.Get<string>(CURRENT_STATE)));
            }

            MergeMessageList(resultEntity, toFirstResult);
            // Writes back any change the hook made to PersistentObject, even when the hook
            // returned errors.
            SavePersistentObject();

            return toFirstResult;
        }

        /// <summary>
        /// Info messages from the check go to the front of the hook's list, so the caller sees them
        /// before the hook's own messages.
        /// </summary>
        private void MergeMessageList(ResultEntity from, ResultEntity to)
        {
            if (from != null && from.MessageList.HasInfos)
            {
                to.MessageList.InsertRange(0, from.MessageList.Where(a => a.Type == MessageType.Info));
            }
        }

        public ResultEntity ExecuteToNextState()
        {
            ResultEntity result = new ResultEntity();
            // In the "Filtri" state the step runs synchronously here with no polling table, so
            // AddFeedback writes nothing during it.
            if (mEntity.CurrentState == "Filtri")
            { 
           
               return ExecuteToNextStateCore(null);
                   
            
            }
            else
            {
                // Every other state runs as a job that writes its result into a new polling table.
                string pollingTable = CreatePollingTable();
                ResultEntity executionResult = RunOutOfProcess(pollingTable, WizardOperation.NextState);
                // A job that finished within the wait, or that produced messages (for example a
                // launch error), is completed here: its stored result is read, the job's messages
                // are appended, and both tempdb tables are dropped.
                if (executionResult.HasMessages || executionResult.Data.Contains("#InTime#"))
                {
                    executionResult.Data.Remove("#InTime#");
                    result = ReadResultFromPollingTable(pollingTable);
                    if (result != null)
                    {
                        result.MessageList.Add(executionResult.MessageList);
                    }
                    else
                    {
                        result = executionResult;
                    }

                    DropTempTable(new TempTable(pollingTable, pollingTable));
                    DropFeedbackTable(pollingTable);
                }
                else
                {
                    // The job is still running; the caller keeps the table name and calls
                    // ExecuteCompletePolling and ReadFeedback with it later.
                    result.Data.Add("POLLING_TABLE", pollingTable);
                }
            }
            return result;
        }

        private static ResultEntity ReadResultFromPollingTable(string pollingTable)
        {
            DataDB db = DataDBFactory.DBCreate();
            // The polling table has a single result column holding a DataContract-serialized
            // ResultEntity written by the job.
            string xml = db.ExecuteScalar<string>("select result from " + pollingTable);
            return (ResultEntity)SerializeHelper.DataContractDeserialize(xml);
        }

        private string CreatePollingTable()
        {
            // Creates the polling table from a one-column select, then widens the column to
            // varchar(MAX) so a whole serialized result fits.
            TempTable tempTable = CreateTempTable<WizardPollingState>("Stato", "select convert(text, null, 0) as result into " + TempTablePlaceHolder + " from SysRelease");
          
            DataDB db = DataDBFactory.DBCreate();
            TempTableEngine.ExecuteCommandOnTempdb(db, "ALTER TABLE " +tempTable.TableName+ " ALTER COLUMN [result] varchar(MAX)");

            // The log table name is the bare temp table name plus "_log": "[tempdb].[dbo].[T1]"
            // becomes "T1_log"; DropFeedbackTable, AddFeedback and ReadFeedback derive the same
            // name the same way.
            string localTableName = tempTable.TableName.Replace("[tempdb].[dbo].[", "").Replace("]","")+"_log";

            // IdFeedback is the primary key, so each AddFeedback call needs the fresh id supplied
            // by mIdFeedback.
            TempTableEngine.ExecuteCommandOnTempdb(db, @"CREATE TABLE [" + localTableName + @"] (
                [IdFeedback] INT NOT NULL PRIMARY KEY,
                [FeedbackDate] DATETIME NULL, 
                [Message] VARCHAR(max) NULL,
                [Type] INT NOT NULL DEFAULT(0) 
            )");

            // Registers the log table in SysTempTables under this item, user and client.
            AddFeedbackTableToSysTempTables(db, "[tempdb].[dbo].[" + localTableName + "]");

            return tempTable.TableName;
        }

        private void AddFeedbackTableToSysTempTables(DataDB db, string tableName)
        {
            UserContext uContext = UserContext.Current;
            // The client name comes from the "Client" entry of the current user context and may be
            // null.
            string clientName = (string)uContext.GetData("Client");

            DataParameters dParams = new DataParameters();
            dParams.Add(new DataParameter("@TableName", DataType.String, tableName));
            dParams.Add(new DataParameter("@ItemName", DataType.String, this.mItemName));
            dParams.Add(new DataParameter("@CreatedUser", DataType.String, uContext.User));
            dParams.Add(new DataParameter("@CreatedDate", DataType.Date, DateTime.UtcNow.ToIt()));
            dParams.Add(new DataParameter("@Client", DataType.String, clientName)); 

            try
            {
                string sCommand =
                    " INSERT INTO SysTempTables (TableName, ItemName, CreatedUser, CreatedDate, Client) VALUES (@TableName, @ItemName, @CreatedUser, @CreatedDate, @Client) ";
                db.ExecuteCommand(sCommand, dParams);
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Drops the "_log" table only if it exists in tempdb, then removes its SysTempTables
        /// registration with the same fully qualified name used when it was added.
        /// </summary>
        private void DropFeedbackTable(string pollingTable)
        {
            DataDB db = DataDBFactory.DBCreate();
            string localTableName = pollingTable.Replace("[tempdb].[dbo].[", "").Replace("]", "") + "_log";
            TempTableEngine.ExecuteCommandOnTempdb(db, @"
                IF EXISTS(SELECT 1 FROM [sys].[objects] WHERE [type] = ''U'' AND [Name] = ''" + localTableName.Replace("'", "''''") + @"'') 
                BEGIN
                    DROP TABLE [" + localTableName + @"]
                END");
            RemoveFeedbackTableFromSysTempTables(db, "[tempdb].[dbo].[" + localTableName + "]");
        }

        private void RemoveFeedbackTableFromSysTempTables(DataDB db, string tableName)
        {
            DataParameter dParam = new DataParameter("@TableName", DataType.String, tableName);

            string sCommand =
                "DELETE FROM SysTempTables WHERE TableName = @TableName";
            db.ExecuteCommand(sCommand, dParam);
        }
        
        /// <summary>
        /// Does nothing unless a polling job is running in this instance; otherwise it appends an
        /// Info row with the next id and a UTC time converted with ToIt.
        /// </summary>
        protected void AddFeedback(string message)
        {
            if (!string.IsNullOrEmpty(mPollingTableName))
            {
                DataDB db = DataDBFactory.DBCreate();
                string localTableName = "[tempdb].[dbo].[" + mPollingTableName.Replace("[tempdb].[dbo].[", "").Replace("]", "") + "_log]";
                WizardFeedback feedback = new WizardFeedback
                {
                    IDFeedback = ++mIdFeedback,
                    Message = message,
                    Type = MessageType.Info,
                    FeedbackDate = DateTime.UtcNow.ToIt(),
                    State = EntityState.Added
                };
                db.ExecuteUpdate(feedback, "SELECT * FROM "+ localTableName);
            }
        }

        /// <summary>
        /// Returns all feedback rows written so far, then deletes every row older than the newest;
        /// with ids 1 to 5 it returns all five and keeps only 5, so the next poll sees 5 again plus
        /// anything newer.
        /// </summary>
        public List<WizardFeedback> ReadFeedback(string pollingTableName)
        {
            if (!string.IsNullOrEmpty(pollingTableName))
            {
                DataDB db = DataDBFactory.DBCreate();
                string localTableName = "[tempdb].[dbo].[" + pollingTableName.Replace("[tempdb].[dbo].[", "").Replace("]", "") + "_log]";
                List<WizardFeedback> result = new List<WizardFeedback>();
                // A missing log table or another SQL error leaves the list empty, so nothing is
                // deleted and an empty list is returned.
                try
                {
                    result = db.ExecuteRead<List<WizardFeedback>>("SELECT * FROM " + localTableName);
                    
                }
                catch (SqlException)
                {
                }
                if (result.Count > 0)
                {
                    int max = result.Max(a => a.IDFeedback);
                    db.ExecuteCommand(
                        $"DELETE FROM {localTableName} WHERE IdFeedback < @max",
                        new DataParameter("max", DataType.Int, max));
                }

                return result;
            }
            return new List<WizardFeedback>();
        }

        /// <summary>
        /// Runs the next-state transition itself; mPollingTableName and mIdFeedback are set only
        /// around ToNextState, so AddFeedback calls from the hook reach the log table and no others
        /// do.
        /// </summary>
        private ResultEntity ExecuteToNextStateCore(string pollingTable)
        {
            LoadPersistentObject();
            ResultEntity resultEntity = CheckEntity(WizardOperation.NextState);
            if (resultEntity != null && resultEntity.MessageList.HasErrors)
            {
                return resultEntity;
            }

            DataDB db = DataDBFactory.DBCreate();

            mPollingTableName = pollingTable;
            mIdFeedback = 0;
            ResultEntity toNextResult = ToNextState();
            mPollingTableName = null;
            mIdFeedback = -1;

            if (!toNextResult.MessageList.HasErrors)
            {
                // GetNextState works from the entity's CurrentState, not from any state the hook
                // put in the result.
                string nextState = GetNextState();
                if (!toNextResult.Data.Contains(CURRENT_STATE))
                {
                    toNextResult.Data.Add(CURRENT_STATE, nextState);
                }

                toNextResult.Data.Add(IS_LAST_STATE, IsLastState(toNextResult.Data.Get<string>(CURRENT_STATE)));
            }

            MergeMessageList(resultEntity, toNextResult);

            SavePersistentObject();
            return toNextResult;
        }

        /// <summary>
        /// Chooses how the job runs: the RunWizardInProcess setting "true" in any case, or
        /// ForceRunInProcess, keeps it on a pool thread; otherwise a child process is started. Both
        /// wait at most 50000 ms.
        /// </summary>
        private ResultEntity RunOutOfProcess(string pollingTable, WizardOperation operation)
        {
            bool runInProcess = false;
            string temp = ConfigurationManager.AppSettings["RunWizardInProcess"];
            if (!string.IsNullOrEmpty(temp))
            {
                runInProcess = temp.ToLower() == "true";
            }

            string qnJob = "Pellarex.EstroAF.Engines.Jobs.WizardJob, CoreEngines";
            int timeout = 50000; 

            // The serialized parameters carry the entity, item name, operation, polling table and
            // the current paged-type extensions.
            WizardJobParams wizardJobParams = new WizardJobParams
            {
                Entity = mEntity,
                ItemName = mItemName,
                Operation = operation,
                PollingTable = pollingTable,
                PagedTypeExtensionList = PagedTypeExtensionsStore.Current.Extensions
            };

            string parameters = SerializeParametersForWizardJob(wizardJobParams);

            ResultEntity result = null;

            if (runInProcess || ForceRunInProcess)
            {
                result = SimulateRunOutProcess(qnJob, parameters, timeout);
            }
            else
            {
                result = RunOutOfProcessCore(qnJob, parameters, timeout);
            }

            return result;
        }

        /// <summary>
        /// Runs the job on a pool thread by calling the Go method of EstroAFWP.RunInSync through
        /// reflection, passing the job type name and only the JobXmlCommand entry of the
        /// parameters.
        /// </summary>
        private ResultEntity SimulateRunOutProcess(string qnJob, string jsonWizardJobParams, int msWaitForExit)
        {
            ManualResetEvent ew = new ManualResetEvent(false);
            ResultEntity simulationResult = new ResultEntity();

            bool runCompleted = false;

            Pellarex.EstroAF.Core.ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    Dictionary<string, string> parameter =
                        JsonHelper.Deserialize<Dictionary<string, string>>(jsonWizardJobParams);

                    object toCall = TypeHelper.Create("EstroAFWP.RunInSync, EstroAFWP.exe");
                    MessageList executionMessages = (MessageList)
                        toCall.GetType().GetMethod("Go").Invoke(toCall, new object[] { qnJob, parameter["JobXmlCommand"] });
                    simulationResult.MessageList.AddRange(executionMessages);
                    // Set only when Go returns normally; an exception is turned into messages
                    // instead.
                    runCompleted = true;
                }
                catch (Exception ex)
                {
                    OutOfProcessHelper.AddException(ex, simulationResult.MessageList);
                }
                finally
                {
                    ew.Set();
                }
            });

            // After the wait the method returns even if the work item is still running; without
            // "#InTime#" and messages the caller then hands the polling table to the client.
            ew.WaitOne(TimeSpan.FromMilliseconds(msWaitForExit));
            
            if (runCompleted)
            {
                simulationResult.Data.Add("#InTime#", true);
            }

            return simulationResult;
        }

        /// <summary>
        /// Starts EstroAFWP.exe from the SearchEstroDllPath folder with the job type name as its
        /// argument and the serialized parameters written to its standard input.
        /// </summary>
        private static ResultEntity RunOutOfProcessCore(string qnJob, string xmlCommand, int msWaitForExit)
        {
            ResultEntity executionResult = new ResultEntity();

            string searchEstroDllPath = ConfigurationManager.AppSettings["SearchEstroDllPath"];
            string localCommandExe = Path.Combine(searchEstroDllPath, "EstroAFWP.exe");

            ProcessStartInfo psi = new ProcessStartInfo
            {
                CreateNoWindow = true,
                FileName = localCommandExe,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardError = true,
                Arguments = qnJob
            };
            Process process = Process.Start(psi);
            process.StandardInput.Write(xmlCommand);
            process.StandardInput.Flush();
            // Closing standard input marks the end of the parameters for the child process.
            process.StandardInput.Close();
            // If the process does not exit within the wait, an empty result without "#InTime#" is
            // returned and the process keeps running on its own.
            if (process.WaitForExit(msWaitForExit))
            {
                if (process.ExitCode != 0)
                {
                    // A non-zero exit code is reported from standard error: each line becomes one
                    // error message, and when the first line is empty a single generic error is
                    // added instead.
                    string errors = process.StandardError.ReadLine();
                    System.Text.Encoding enc = System.Text.Encoding.GetEncoding(850);
                    if (string.IsNullOrEmpty(errors))
                    {
                        executionResult.MessageList.Add(new MessageItem("Esecuzione terminata con errore", -1, MessageType.Error));
                    }
                    else
                    {
                        while (!string.IsNullOrEmpty(errors))
                        {
                            // Each error line is re-encoded to bytes with the reader's encoding
                            // and decoded again as code page 850 before it is stored.
                            byte[] bytes = process.StandardError.CurrentEncoding.GetBytes(errors);
                            errors = enc.GetString(bytes);
                            executionResult.MessageList.Add(new MessageItem(errors, -1, MessageType.Error));
                            errors = process.StandardError.ReadLine();
                        }
                    }

                    return executionResult;
                }

                // Exit code 0 within the wait marks the job as finished, so the caller reads the
                // result from the polling table.
                executionResult.Data.Add("#InTime#", true);
            }



            return executionResult;
        }

        /// <summary>
        /// Packs everything the job needs into a JSON dictionary: paths and flags from app
        /// settings, the serialized user context, the database password encrypted with
        /// Base64Helper, the DataContract XML of the job parameters and the AppConfig connection
        /// string.
        /// </summary>
        private string SerializeParametersForWizardJob(WizardJobParams wizardJobParams)
        {
            string xmlJobParams = SerializeHelper.DataContractSerialize(wizardJobParams);

            Dictionary<string, string> parameter = new Dictionary<string, string>
            {
                { "ContextProviderAssembly", ConfigurationManager.AppSettings["ContextProviderAssembly"]},
                { "SearchEstroDllPath", ConfigurationManager.AppSettings["SearchEstroDllPath"]},
                { "SearchAppDllPath", ConfigurationManager.AppSettings["SearchAppDllPath"]},
                { "ServerFilesPath", ConfigurationManager.AppSettings["ServerFilesPath"]},
                { "ExtensionPath", ConfigurationManager.AppSettings["ExtensionPath"]},
                { "IsMultiTenant", ConfigurationManager.AppSettings["IsMultiTenant"]},
                { "SerializedUserContext", SerializeHelper.DataContractSerialize(UserContextCore.Current)},
                { "CryptedDBSourcePassword", Base64Helper.Encrypt(UserContextCore.Current.DatabaseInfo.Password)},
                { "JobXmlCommand", xmlJobParams },
                { "AppConfig", (string)ConfigurationManager.ConnectionStrings["AppConfig"]}
            };

            return JsonHelper.Serialize(parameter);
        }

        private XElement PrepareInputForBatchExecution(ResultEntity result, TempTable tempTable, WizardOperation operation)
        {
            XElement root = new XElement("Root");

            XElement config = new XElement("ConfigFileElement", AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            root.Add(config);
            XElement commandElement = new XElement("JobXmlCommand",
                new XCData(new XElement("EngineParameters",
                    new XElement("UserContext", new XCData(SerializeHelper.DataContractSerialize(UserContext.Current))),
                    new XElement("Entity", new XCData(SerializeHelper.DataContractSerialize(mEntity))),
                    new XElement("ItemName", mItemName),
                    new XElement("CheckEntityResult", new XCData(SerializeHelper.DataContractSerialize(result ?? new ResultEntity()))),
                    new XElement("StatoTempTableName", tempTable.TableName),
                    new XElement("WizardOperation", (int)operation)
                    ).ToString()));
            root.Add(commandElement);

            return root;
        }

        private void DoOperation(WizardOperation operation, ResultEntity result, string tempTableName)
        {
            switch (operation)
            {
                case WizardOperation.NextState:
                    DoNextState(result, tempTableName);
                    break;
                case WizardOperation.FirstState:
                case WizardOperation.PreviousState:
                case WizardOperation.LastState:
                    break;
                default:
                    throw new NotSupportedException("Operation non supported");
            }
        }

        private void DoNextState(ResultEntity result, string tempTableName)
        {
            ResultEntity toNextResult = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                toNextResult = ToNextState();

                if (!toNextResult.MessageList.HasErrors)
                {
                    string nextState = GetNextState();
                    if (!toNextResult.Data.Contains(CURRENT_STATE))
                    {
                        toNextResult.Data.Add(CURRENT_STATE, nextState);
                    }

                    toNextResult.Data.Add(IS_LAST_STATE, IsLastState(toNextResult.Data.Get<string>(CURRENT_STATE)));
                }

                MergeMessageList(result, toNextResult);

                db.ExecuteCommand("update " + tempTableName + " set result = @value", new DataParameter("value", DataType.String, SerializeHelper.DataContractSerialize(toNextResult)));
            }
            catch (Exception e)
            {
                ResultEntity exceptionResult = new ResultEntity();
                exceptionResult.Data.Add("ExecutionMessageException", e.Message);
                exceptionResult.Data.Add("ExecutionException", ExceptionHelper.ToString(e));
                db.ExecuteCommand("update " + tempTableName + " set result = @value", new DataParameter("value", DataType.String, SerializeHelper.DataContractSerialize(exceptionResult)));
                throw;
            }
        }

        /// <summary>
        /// Normalizes a bare or fully qualified name to the tempdb form: both "T1" and
        /// "[tempdb].[dbo].[T1]" become "[tempdb].[dbo].[T1]"; null stays null.
        /// </summary>
        private static string QuotePollingTableName(string pollingTable)
        {
            if (pollingTable == null)
            {
                return null;
            }

            return "[tempdb].[dbo].[" + pollingTable.Replace("[tempdb].[dbo].[", "").Replace("]", "") + "]";
        }

        /// <summary>
        /// Called by clients with the name received as POLLING_TABLE; it returns the job's result
        /// once the result column is filled and drops both tempdb tables, otherwise it returns the
        /// table name again to signal that the job is still running.
        /// </summary>
        public ResultEntity ExecuteCompletePolling(string pollingTable)
        {
            pollingTable = QuotePollingTableName(pollingTable);
            try
            {
                string xmlResult = null;
                DataDB db = DataDBFactory.DBCreate();
                DateTime timeout = DateTime.Now;
                try
                {
                    xmlResult = db.ExecuteScalar<string>("select result from " + pollingTable);
                }
                catch (SqlException ex)
                {
                    // SQL Server error 208 (invalid object name) means the polling table no longer
                    // exists, which is reported as a PollingTableNotFoundException.
                    SqlError tableNotFound = ex.Errors.Cast<SqlError>().FirstOrDefault(a => a.Number == 208);
                    if (tableNotFound != null)
                    {
                        throw new PollingTableNotFoundException("La tabella " + pollingTable + " non esiste", ex);
                    }
                }

                if (string.IsNullOrEmpty(xmlResult))
                {
                    return new ResultEntity() { Data = { { "POLLING_TABLE", pollingTable } } };
                }

                DropTempTable(new TempTable(pollingTable, pollingTable));
                DropFeedbackTable(pollingTable);
                return ((ResultEntity)(SerializeHelper.DataContractDeserialize(xmlResult)));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Moves back one state synchronously, with the same load, check, hook, state keys and save
        /// sequence as ExecuteToFirstState.
        /// </summary>
        public ResultEntity ExecuteToPreviousState()
        {
            LoadPersistentObject();
            ResultEntity resultEntity = CheckEntity(WizardOperation.PreviousState);
            if (resultEntity != null && resultEntity.MessageList.HasErrors)
            {
                return resultEntity;
            }

            ResultEntity toPreviousResult = ToPreviousState();
            if (!toPreviousResult.MessageList.HasErrors)
            {
                string state = GetPreviousState();
                if (!toPreviousResult.Data.Contains(CURRENT_STATE))
                {
                    toPreviousResult.Data.Add(CURRENT_STATE, state);
                }

                toPreviousResult.Data.Add(IS_LAST_STATE, IsLastState(toPreviousResult.Data.Get<string>(CURRENT_STATE)));
            }

            MergeMessageList(resultEntity, toPreviousResult);
            SavePersistentObject();
            return toPreviousResult;
        }

        /// <summary>
        /// Same job-and-polling flow as ExecuteToNextState, but always run as a job and with no
        /// in-process shortcut for any state.
        /// </summary>
        public ResultEntity ExecuteToLastState()
        {
            ResultEntity result = new ResultEntity();

            string pollingTable = CreatePollingTable();

            ResultEntity executionResult = RunOutOfProcess(pollingTable, WizardOperation.LastState);
            if (executionResult.HasMessages || executionResult.Data.Contains("#InTime#"))
            {
                executionResult.Data.Remove("#InTime#");
                result = ReadResultFromPollingTable(pollingTable);
                if (result != null)
                {
                    result.MessageList.Add(executionResult.MessageList);
                }
                else
                {
                    result = executionResult;
                }

                DropTempTable(new TempTable(pollingTable, pollingTable));
                DropFeedbackTable(pollingTable);
            }
            else
            {
                result.Data.Add("POLLING_TABLE", pollingTable);
            }

            return result;
        }

        /// <summary>
        /// Runs the last-state transition; feedback is enabled only around ToLastState, and the
        /// target defaults to the last entry of EntityStates.
        /// </summary>
        public ResultEntity ExecuteToLastStateCore(string pollingTable)
        {
            LoadPersistentObject();
            ResultEntity resultEntity = CheckEntity(WizardOperation.LastState);
            if (resultEntity != null && resultEntity.MessageList.HasErrors)
            {
                return resultEntity;
            }

            mPollingTableName = pollingTable;
            mIdFeedback = 0;
            ResultEntity toLastResult = ToLastState();
            mPollingTableName = null;
            mIdFeedback = -1;

            if (!toLastResult.MessageList.HasErrors)
            {
                if (!toLastResult.Data.Contains(CURRENT_STATE))
                {
                    toLastResult.Data.Add(CURRENT_STATE, mEntity.EntityStates.Last());
                }

                toLastResult.Data.Add(IS_LAST_STATE, IsLastState(toLastResult.Data.Get<string>(CURRENT_STATE)));
            }

            MergeMessageList(resultEntity, toLastResult);
            SavePersistentObject();
            return toLastResult;
        }

        /// <summary>
        /// Lists every saved state row for this wizard item, whoever created it.
        /// </summary>
        public List<WizardState> GetSavedStates()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dParams = new DataParameters();
            dParams.Add(new DataParameter("ItemName", DataType.String, mItemName));
            return db.ExecuteRead<List<WizardState>>("select * from SysWizardState where ItemName=@ItemName", dParams);
        }

        /// <summary>
        /// Case-insensitive comparison with the last entry of EntityStates.
        /// </summary>
        private bool IsLastState(string state)
        {
            return mEntity.EntityStates.Last().ToLower() == state.ToLower();
        }

        /// <summary>
        /// With states A, B, C and CurrentState "b": B is found at index 1, so C is returned; on C
        /// the index 3 is out of range and C, the last state, is returned.
        /// </summary>
        private string GetNextState()
        {
            string currentState = mEntity.EntityStates.First(a => a.ToLower() == mEntity.CurrentState.ToLower());
            int nextIndex = mEntity.EntityStates.IndexOf(currentState) + 1;
            if (nextIndex < mEntity.EntityStates.Count)
            {
                return mEntity.EntityStates[nextIndex];
            }

            return mEntity.EntityStates.Last();
        }

        /// <summary>
        /// With states A, B, C: on C this returns B; on B or A the computed index is 0 or -1, and
        /// both fall back to A, the first state.
        /// </summary>
        private string GetPreviousState()
        {
            string currentState = mEntity.EntityStates.First(a => a.ToLower() == mEntity.CurrentState.ToLower());
            int previousIndex = mEntity.EntityStates.IndexOf(currentState) - 1;
            if (previousIndex > 0)
            {
                return mEntity.EntityStates[previousIndex];
            }

            return mEntity.EntityStates.First();
        }

        /// <summary>
        /// Finds this item's and user's tables in SysTempTables, then picks one that has a
        /// DataObject column in tempdb (TOP 1, so only one is used) and loads its single row as the
        /// persistent object.
        /// </summary>
        private void LoadPersistentObject()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dParams = new DataParameters();
            dParams.Add(new DataParameter("ItemName", DataType.String, mItemName));
            dParams.Add(new DataParameter("User", DataType.String, UserContext.Current.User));
            DataTable tableWithResultsTable = new DataTable();
            db.ExecuteRead(tableWithResultsTable, "SELECT * FROM [SysTempTables] WHERE [ItemName] = @ItemName AND [CreatedUser] = @User", dParams);
            if (tableWithResultsTable.Rows.Count > 0)
            {
                // The registered names are reduced to bare table names and quoted for the IN list;
                // "[tempdb].[dbo].[T1]" becomes 'T1'.
                string concTables = string.Join(", ", tableWithResultsTable.AsEnumerable().Select(a => "'" + a.GetField<string>("TableName").Replace("[tempdb].[dbo].[", "").Replace("[", "").Replace("]", "") + "'").ToArray());
                tableWithResultsTable = new DataTable();
                db.ExecuteRead(tableWithResultsTable, string.Format("select TOP 1 TABLE_NAME from [tempdb].[INFORMATION_SCHEMA].[COLUMNS] WHERE COLUMN_NAME = 'DataObject' AND TABLE_NAME IN ({0})", concTables));
                if (tableWithResultsTable.Rows.Count == 1)
                {
                    // The table is wrapped with a one-row pager before Refresh, and the row's
                    // DataObject text is deserialized into Instance and marked Unchanged.
                    TempTable result = new TempTable("[tempdb].[dbo].[" + tableWithResultsTable.Rows[0].GetField<string>("TABLE_NAME") + "]", "PersistentObject");
                    ((IPagedData)result).SetPagerResult(new PagerResult()
                    {
                        Data = new ObservableList<PersistentObjectItem>(),
                        Page = 1,
                        Records = 1
                    });
                    this.Refresh(result);
                    PersistentObjectItem po = result.OfType<PersistentObjectItem>().ElementAt(0);
                    po.Instance = (PersistentObject)SerializeHelper.DataContractDeserialize(po.DataObject);
                    po.State = EntityState.Unchanged;
                    mPersistentObject = result;
                    return;
                }

                // No registered table or none with a DataObject column means there is no
                // persistent object for this call.
                mPersistentObject = null;
                return;
            }

            mPersistentObject = null;
        }

        /// <summary>
        /// Serializes the current Instance and writes it to the table; the update has no filter
        /// because the table holds one row.
        /// </summary>
        private void SavePersistentObject()
        {
            if (mPersistentObject != null)
            {
                string xml = SerializeHelper.DataContractSerialize(mPersistentObject.OfType<PersistentObjectItem>().ElementAt(0).Instance);
                DataDB db = DataDBFactory.DBCreate();
                db.ExecuteCommand(string.Format("UPDATE {0} SET DataObject = @Data", mPersistentObject.TableName), new DataParameter("Data", DataType.String, xml));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TempTable CreatePersistentTable(PersistentObject dataObject)
        {
            string xml = SerializeHelper.DataContractSerialize(dataObject);

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("DataObject", DataType.String, xml));

            // Creates a one-row temp table whose only column, DataObject, holds the serialized
            // object, and sets the row's Instance to the live object so no deserialization is
            // needed.
            TempTable result = CreateTempTable<PersistentObjectItem>("PersistentObject", string.Format("SELECT cast(@DataObject as text) as DataObject INTO {0}", TempTableEngine.TablePlaceHolder), dataParameters);
            PersistentObjectItem po = result.OfType<PersistentObjectItem>().ElementAt(0);
            po.Instance = dataObject;
            po.State = EntityState.Unchanged;

            return result;
        }

        #endregion
    }
}
