/*
 * Exposes a card entity over REST by menu item name: reading it, updating it from JSON, deleting
 * it, recalculating its totals and checking whether an action is allowed. Each public method calls
 * Login and CheckRESTSecurityOnItem, loads the card and menu configuration, creates a card engine
 * through EngineFactory and returns a JSON string. Update and CalcolaTotali first reorder the
 * incoming JSON with SortJsonProperties. They then stream it into the entity with
 * ApplyChangesWithManager, which drives a manager simulator created by reflection and shares three
 * EventWaitHandles with every working object it creates. One-to-many slave arrays are merged by
 * row key: rows missing from the JSON are removed and reported to the simulator's AfterDelete.
 * Update, CalcolaTotali and CheckAllowAction write their RestLog to a file in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Linq;
using System.IO;
using System.Threading;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Card-level REST entry point built on RestEngineBase, which supplies Login, WriteLog,
    /// WriteElapsedToLog, ProcessResultEntity, the ic member and the exception callbacks used
    /// below.
    /// </summary>
    public class RestCardEngine : RestEngineBase
    {
        /// <summary>
        /// When false, CheckRESTSecurityOnItem returns without any check; it is set only by the
        /// constructors and defaults to true in both.
        /// </summary>
        private bool mCheckSecurity = true;

        /// <summary>
        /// Opens the engine from tenant id, database source and credentials, which go to the base
        /// class; checkSecurity only sets mCheckSecurity.
        /// </summary>
        public RestCardEngine(int idTenant, string dbSource, string user, string password, bool checkSecurity = true, ILogHelper log = null) : base(idTenant, dbSource, user, password, log)
        {
            this.mCheckSecurity = checkSecurity;
        }

        /// <summary>
        /// Opens the engine on an existing UserContext; checkSecurity has the same meaning as in
        /// the other constructor.
        /// </summary>
        public RestCardEngine(UserContext context, bool checkSecurity = true, ILogHelper log = null) : base(context, log)
        {
            this.mCheckSecurity = checkSecurity;
        }

        /// <summary>
        /// Read Entity and return json serialized Entity
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="pk">Chiave. Se vuota viene letta una nuova entità</param>
        /// <returns></returns>
        public string Read(string itemName, string pk = "")
        {
            // Any exception is logged with ExceptionHelper and rethrown with a bare throw, so
            // callers see the original stack; the other public methods follow the same pattern.
            try
            {
                AbstractCardEntity entity = null;
                // Login runs before the security check and before any engine is created, the same
                // order used by every public method here.
                Login();
                this.CheckRESTSecurityOnItem(itemName);
                // non usiamo il Manager perchè gestiamo dati che prevedono chiavi nulle o blank
                var engine = EngineFactory.CreateCardEngine(itemName);
                // A null or empty pk reads a blank entity through the parameterless ExecuteRead;
                // any other text is passed as the key with the false flag, so "0" is treated as a
                // real key here, unlike in CalcolaTotali.
                if (!string.IsNullOrEmpty(pk))
                {
                    entity = engine.ExecuteRead(pk, false);
                }
                else
                {
                    entity = engine.ExecuteRead();
                }
                // The entity is serialized with JsonHelper's default options, without the
                // ForceRestResolver option used for logging elsewhere.
                return JsonHelper.Serialize(entity);
            }
            catch (Exception ex)
            {
                WriteLog(ExceptionHelper.ToString(ex), LogLevel.Error);
                throw;
            }
        }

        /// <summary>
        /// Throws RestServiceSecurityException only when all four conditions hold: mCheckSecurity
        /// is true, IsRestSecurityEnabled returns true, the current UserContext has no
        /// "X-VisionSource" data, and AppConfig does not enable this item for the current DBSource.
        /// </summary>
        private void CheckRESTSecurityOnItem(string itemName)
        {
            //TAT-36 disabilito misurazione REST da Cockpit pertanto rendo ammesso il passaggio di VisionSource
            if (mCheckSecurity)
                if (IsRestSecurityEnabled() && !UserContext.Current.ExistData("X-VisionSource"))
                    if (!AppConfig.IsRestCardServiceEnable(UserContext.Current.DatabaseInfo.DBSource, itemName))
                    {
                        throw new RestServiceSecurityException("Chiamata REST non abilitata. (E' possibile abilitarla da configuratore)");
                    }
        }

        /// <summary>
        /// Update an entity
        /// </summary>
        /// <param name="itemName">MenuItem Name</param>
        /// <param name="json">Json serialized entity</param>
        public string Update(string itemName, string json, CardEntityState state)
        {
            // Holds the time of the last timing entry; each phase passes it to WriteElapsedToLog
            // and stores the returned value, chaining the timings phase by phase.
            var lastWriteElapsed = DateTime.Now;
            try
            {
                WriteLog("Inizio", LogLevel.Info);
                // prepara l'engine necessario per comporre la query
                WriteLog("lettura config", LogLevel.Error);
                // Login and the security check must come first, because the configuration and
                // timeout lines below use UserContext.Current.
                Login();
                CheckRESTSecurityOnItem(itemName);
                // The engine config gives the menu item name; the menu item supplies the entity
                // type name, the manager names and the command timeout.
                var engineConfig = AppConfig.GetCardEngineConfig(itemName);
                var menuConfig = AppConfig.GetMenuItem(engineConfig.ItemName);
                // Only a positive CommandTimeout overrides the connection timeout of the current
                // context; zero or a negative value keeps the existing one.
                if (menuConfig.CommandTimeout > 0)
                {
                    UserContext.Current.DatabaseInfo.CommandTimeOut = menuConfig.CommandTimeout;
                }
                lastWriteElapsed = WriteElapsedToLog(lastWriteElapsed);

                WriteLog("json ordinato", LogLevel.Info);
                // ordina le proprietà
                var jsonObject = JObject.Parse(json);
                // ApplyChangesWithManager writes properties in the order they appear in the JSON,
                // so this reordering decides which values reach the entity, and which manager
                // reactions fire, first.
                jsonObject = SortJsonProperties(itemName, jsonObject, engineConfig, menuConfig.EntityQualifiedName);

                this.WriteLog(JsonHelper.Serialize(jsonObject), LogLevel.Detail);
                lastWriteElapsed = WriteElapsedToLog(lastWriteElapsed);

                WriteLog("CreateCardEngine", LogLevel.Info);
                var engine = EngineFactory.CreateCardEngine(itemName);
                // The engine and, through the thread below, UIContext.Current both get this.ic;
                // the thread handle t is kept so the thread can be aborted once the update
                // finishes.
                engine.SetLog(this.ic);
                Thread t = new Thread(() =>
                {
                    UIContext.Current.Log = this.ic;
                });
                t.Start();
                lastWriteElapsed = WriteElapsedToLog(lastWriteElapsed);
                WriteLog("ExecuteRead", LogLevel.Info);
                AbstractCardEntity entity = null;
                ResultEntity result;
                // An Added request starts from a blank entity; any other state needs the primary
                // key in the JSON, which ReadPkFromJson extracts from the sorted object.
                if (state == CardEntityState.Added)
                {
                    entity = engine.ExecuteRead();
                }
                else
                {
                    JsonCardState jsonState = ReadPkFromJson(jsonObject, engineConfig, menuConfig);
                    entity = engine.ExecuteRead(jsonState.PkValue, false);
                }

                lastWriteElapsed = WriteElapsedToLog(lastWriteElapsed);
                WriteLog("Write properties", LogLevel.Info);
                // Applies the sorted JSON onto the entity through the manager simulator, including
                // the 1:n slaves listed in engineConfig.
                ApplyChangesWithManager(entity, jsonObject, menuConfig, engineConfig);

                //Forzo stato per controlli
                entity.EntityState = state;

                lastWriteElapsed = WriteElapsedToLog(lastWriteElapsed);
                WriteLog("ExecuteCheckEntity", LogLevel.Info);
                // The result first holds only the check messages; ExecuteUpdate replaces it only
                // when the entity is validated, so a failed check is returned without writing.
                result = new ResultEntity(engine.ExecuteCheckEntity());
                lastWriteElapsed = WriteElapsedToLog(lastWriteElapsed);
                if (entity.IsValidated)
                {
                    WriteLog("ExecuteUpdate", LogLevel.Info);
                    result = engine.ExecuteUpdate();
                    lastWriteElapsed = WriteElapsedToLog(lastWriteElapsed);
                }
                // ForceSync is read from the original json string, not from the sorted object, so
                // a property-order configuration that would drop it has no effect here.
                ForceSyncOnlineJob(json);
                t.Abort();
                // The result is passed to ProcessResultEntity together with the entity before it
                // is serialized for the caller.
                ProcessResultEntity(result, entity);
                return JsonHelper.Serialize(result);
            }
            catch (Exception ex)
            {
                WriteLog(ExceptionHelper.ToString(ex), LogLevel.Error);
                throw;
            }
            finally
            {
                // When ic is a RestLog, the log is saved under the RestLogLocation setting as item
                // name plus a new Guid; invalid file-name characters become "_", so "A/B" gives
                // "A_B_<guid>.txt" and a null name gives "_<guid>.txt".
                RestLog myIc = ic as RestLog;
                if (myIc != null)
                {
                    myIc.SaveToFile(Path.Combine(ConfigurationManager.AppSettings["RestLogLocation"], String.Format("{0}_{1}.txt", string.Join("_", (itemName ?? string.Empty).Split(Path.GetInvalidFileNameChars())), Guid.NewGuid())));
                }
            }
        }

        /// <summary>
        /// Deletes by reading the entity, marking it Deleted, running the check and then
        /// ExecuteUpdate when validated; unlike Update, it calls ForceSyncOnlineJobCore with no
        /// ForceSync flag.
        /// </summary>
        public string Delete(string itemName, string pkValue)
        {
            try
            {
                Login();
                CheckRESTSecurityOnItem(itemName);
                // Uses GetCardConfig, not GetCardEngineConfig, because the key-type flags
                // IsPrimaryKeyNumeric and IsPrimaryKeySmallInt are read from it.
                var cardConfig = AppConfig.GetCardConfig(itemName);
                var menuConfig = AppConfig.GetMenuItem(cardConfig.ItemName);
                if (menuConfig.CommandTimeout > 0)
                {
                    UserContext.Current.DatabaseInfo.CommandTimeOut = menuConfig.CommandTimeout;
                }

                // non usiamo il manager perchè in questo flusso bypassiamo i controlli
                var engine = EngineFactory.CreateCardEngine(itemName);
                WriteLog("---------------------------------- Entity read ----------------------------------", LogLevel.Error);
                WriteLog(String.Format("Pk: {0}", pkValue), LogLevel.Error);
                var pkObject = (object)pkValue;
                // The text key is converted to match the column type: "42" becomes Int32 42, or
                // Int16 42 for a small-int key. Convert throws FormatException on non-numeric text
                // and OverflowException above range, for example "40000" for Int16. A null pkValue
                // converts to 0. Non-numeric keys stay strings.
                if (cardConfig.IsPrimaryKeyNumeric)
                {
                    if (cardConfig.IsPrimaryKeySmallInt)
                    {
                        pkObject = Convert.ToInt16(pkValue);
                    }
                    else
                    {
                        pkObject = Convert.ToInt32(pkValue);
                    }
                }

                AbstractCardEntity entity = engine.ExecuteRead(pkObject, false);
                // The Deleted state set before the check makes ExecuteCheckEntity and
                // ExecuteUpdate treat the call as a deletion.
                entity.EntityState = CardEntityState.Deleted;
                ResultEntity result;

                WriteLog("---------------------------------- Check Entity ----------------------------------", LogLevel.Error);
                result = new ResultEntity(engine.ExecuteCheckEntity());

                if (entity.IsValidated)
                {
                    WriteLog("---------------------------------- Exec Delete ----------------------------------", LogLevel.Error);
                    result = engine.ExecuteUpdate();
                }

                // The sync job is forced whatever the validation outcome, before the result is
                // processed.
                ForceSyncOnlineJobCore();
                ProcessResultEntity(result, entity);
                WriteLog("-------------------------------------- End --------------------------------------", LogLevel.Error);
                return JsonHelper.Serialize(result);
            }
            catch (Exception ex)
            {
                this.WriteLog(ExceptionHelper.ToString(ex), LogLevel.Error);
                throw;
            }
        }

        /// <summary>
        /// Parses the request body again and forces the sync job only when a top-level "ForceSync"
        /// value converts to true, for example {"ForceSync":true}; a missing property or false does
        /// nothing.
        /// </summary>
        private static void ForceSyncOnlineJob(string json)
        {
            var javaB = JObject.Parse(json)["ForceSync"];
            if (javaB != null && javaB.ToObject<bool>())
            {
                ForceSyncOnlineJobCore();
            }
        }

        /// <summary>
        /// Looks up the job whose Id is 10 among AppConfig.ReadJobs; if it exists it is set to
        /// ForceRunning and saved with UpdateJob, and if it does not exist nothing happens.
        /// </summary>
        private static void ForceSyncOnlineJobCore()
        {
            var onlinejob = AppConfig.ReadJobs().FirstOrDefault(a => a.Id == 10);
            if (onlinejob != null)
            {
                onlinejob.JobState = Agent.Schedule.JobState.ForceRunning;
                AppConfig.UpdateJob(onlinejob);
            }
        }

        /// <summary>
        /// Applies the posted JSON to an entity without saving it, runs the entity's RicalcolaRighe
        /// method and returns the recalculated entity as JSON.
        /// </summary>
        public string CalcolaTotali(string itemName, string json)
        {
            try
            {
                // prepara l'engine necessario per comporre la query
                Login();
                CheckRESTSecurityOnItem(itemName);
                var engineConfig = AppConfig.GetCardEngineConfig(itemName);
                var menuConfig = AppConfig.GetMenuItem(engineConfig.ItemName);
                if (menuConfig.CommandTimeout > 0)
                {
                    UserContext.Current.DatabaseInfo.CommandTimeOut = menuConfig.CommandTimeout;
                }
                // ordina le proprietà
                var jsonObject = JObject.Parse(json);
                // The key is read from the unsorted JSON. A null or empty key, or the text "0",
                // means a new record, so {"Id":0} reads a blank entity while {"Id":15} reads
                // record 15.
                var jsonState = ReadPkFromJson(jsonObject, engineConfig, menuConfig);
                // nel caso di nuovo record viene letta una nuova entità invece di quella indicata dalla chiave
                bool isNewRecord = string.IsNullOrEmpty(Convert.ToString(jsonState.PkValue)) || Convert.ToString(jsonState.PkValue) == "0";
                // Sorting happens after the key is read; the sorted object is what gets applied to
                // the entity.
                jsonObject = SortJsonProperties(itemName, jsonObject, engineConfig, menuConfig.EntityQualifiedName);
                WriteLog("============ json ordinato ============", LogLevel.Error);
                WriteLog(JsonHelper.Serialize(jsonObject, new JsonHelperOptions() { ForceRestResolver = true }), LogLevel.Error);
                WriteLog("============ json ordinato fine =======", LogLevel.Error);

                var engine = EngineFactory.CreateCardEngine(itemName);
                // As in Update, a separate thread assigns ic to UIContext.Current.Log and logs its
                // managed thread id; it is aborted before the result is returned.
                Thread t = new Thread(() =>
                {
                    this.WriteLog(String.Format("(UIContext.Current Tid:{0}) {1}", System.Threading.Thread.CurrentThread.ManagedThreadId, "ctor"), LogLevel.Error);
                    UIContext.Current.Log = ic;
                });
                t.Start();

                this.WriteLog("---------------------------------- Entity read ----------------------------------", LogLevel.Error);
                AbstractCardEntity entity = null;
                if (isNewRecord)
                {
                    entity = engine.ExecuteRead();
                }
                else
                {
                    entity = engine.ExecuteRead(jsonState.PkValue, false);
                }

                this.WriteLog("---------------------------------- Call SetRestSource ----------------------------------", LogLevel.Error);
                // SetRestSource runs before the changes are applied, so the entity is already
                // marked with the "calcolatotali" source while properties are written.
                CallSetRestSource(entity);

                this.WriteLog("---------------------------------- Apply Changes ----------------------------------", LogLevel.Error);
                ApplyChangesWithManager(entity, jsonObject, menuConfig, engineConfig);

                this.WriteLog("---------------------------------- RicalcolaRighe ----------------------------------", LogLevel.Error);
                // The entity type must expose a parameterless RicalcolaRighe method, since it is
                // invoked with an empty argument array after all changes are in place.
                ReflectionHelper.GetMethod(entity.GetType(), "RicalcolaRighe").Invoke(entity, new object[] { });
                this.WriteLog("-------------------------------------- End --------------------------------------", LogLevel.Error);
                t.Abort();
                // The whole entity is returned, not a ResultEntity, so the caller receives the
                // recalculated values directly.
                return JsonHelper.Serialize(entity);
            }
            catch (Exception ex)
            {
                this.WriteLog(ExceptionHelper.ToString(ex), LogLevel.Error);
                throw;
            }
            finally
            {
                RestLog myIc = ic as RestLog;
                if (myIc != null)
                {
                    myIc.SaveToFile(Path.Combine(ConfigurationManager.AppSettings["RestLogLocation"], String.Format("{0}_{1}.txt", string.Join("_", (itemName ?? string.Empty).Split(Path.GetInvalidFileNameChars())), Guid.NewGuid())));
                }
            }
        }

        /// <summary>
        /// SetRestSource is optional: if the entity type has no such method nothing happens, and
        /// any exception from the lookup or the call is swallowed.
        /// </summary>
        private static void CallSetRestSource(AbstractCardEntity entity)
        {
            try
            {
                var method = ReflectionHelper.GetMethod(entity.GetType(), "SetRestSource");
                if (method != null)
                {
                    method.Invoke(entity, new object[] { "calcolatotali" });
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Asks the engine whether cardEntityState is allowed for pkValue without reading the
        /// entity; DBHelper.NullDateValue is passed as the date argument and the messages collected
        /// in messageList are returned.
        /// </summary>
        public string CheckAllowAction(string itemName, CardEntityState cardEntityState, string pkValue)
        {
            try
            {
                // prepara l'engine necessario per comporre la query
                Login();
                CheckRESTSecurityOnItem(itemName);
                var engineConfig = AppConfig.GetCardEngineConfig(itemName);
                var menuConfig = AppConfig.GetMenuItem(engineConfig.ItemName);
                if (menuConfig.CommandTimeout > 0)
                {
                    UserContext.Current.DatabaseInfo.CommandTimeOut = menuConfig.CommandTimeout;
                }
                var engine = EngineFactory.CreateCardEngine(itemName);
                this.WriteLog("---------------------------------- Chiamata CheckAllowAction ----------------------------------", LogLevel.Error);
                MessageList messageList = new MessageList();
                engine.CheckAllowAction(cardEntityState, pkValue, messageList, DBHelper.NullDateValue);
                this.WriteLog("--------------------------------------------- End ---------------------------------------------", LogLevel.Error);

                //Costruisco un oggetto di output Result del solo MessageList per ottimizzare risultato
                JsonHelperOptions options = new JsonHelperOptions() { ForceRestResolver = true };
                // Property, LinkedSource and IdMessage of each MessageItem are excluded, so the
                // output holds only the remaining message fields inside an otherwise empty
                // ResultEntity.
                options.IgnoreProperties.AddRange(new[] {
                    new JsonHelperPropertyIgnore() { PropertyName ="Property",TypeName ="MessageItem"},
                    new JsonHelperPropertyIgnore() { PropertyName ="LinkedSource",TypeName ="MessageItem"},
                    new JsonHelperPropertyIgnore() { PropertyName ="IdMessage",TypeName ="MessageItem"}
                });
                ResultEntity ret = new ResultEntity();
                ret.MessageList.AddRange(messageList);
                return JsonHelper.Serialize(ret, options);
            }
            catch (Exception ex)
            {
                this.WriteLog(ExceptionHelper.ToString(ex), LogLevel.Error);
                throw;
            }
            finally
            {
                RestLog myIc = ic as RestLog;
                if (myIc != null)
                {
                    myIc.SaveToFile(Path.Combine(ConfigurationManager.AppSettings["RestLogLocation"], String.Format("{0}_{1}.txt", string.Join("_", (itemName ?? string.Empty).Split(Path.GetInvalidFileNameChars())), Guid.NewGuid())));
                }
            }
        }

        /// <summary>
        /// Resolves the manager type name in this order: an override with an explicit
        /// ManagerQualifiedName, then SetManagerWindowSDK, then a name derived from
        /// UIQualifiedName. That last step appends "Manager" to both the type and assembly parts,
        /// so "Ns.OrderUI, OrderAsm" gives "Ns.OrderUIManager, OrderAsmManager". UIQualifiedName
        /// must contain a comma for uiQNs[1] to exist.
        /// </summary>
        private string ReadManagerQN(MenuItemConfig menuConfig)
        {
            if (menuConfig.IsOverride && !string.IsNullOrEmpty(menuConfig.ManagerQualifiedName))
            {
                return menuConfig.ManagerQualifiedName;
            }
            var uiQN = menuConfig.UIQualifiedName;
            var managerQN = SetManagerWindowSDK(menuConfig);
            if (String.IsNullOrEmpty(managerQN))
            {
                var uiQNs = uiQN.Split(',');
                managerQN = uiQNs[0] + "Manager," + uiQNs[1] + "Manager";
                // Only when the derived name does not resolve: an "ExtensionUI." prefix is
                // rewritten to "ExtensionManager" in both parts, and for an auto menu item the
                // generic UIManagerBase replaces either result, since it is checked last.
                // Otherwise the unresolved name is returned as is.
                if (Type.GetType(managerQN) == null)
                {
                    if (uiQNs[0].StartsWith("ExtensionUI."))
                    {
                        managerQN = uiQNs[0].Replace("ExtensionUI", "ExtensionManager") + "Manager, " + uiQNs[1].Replace("ExtensionUI", "ExtensionManager");
                    }
                    if (menuConfig.IsAuto)
                    {
                        managerQN = "Pellarex.EstroAF.UIManagerBase, UIComponentModel";
                    }
                }
            }
            return managerQN;
        }

        /// <summary>
        /// Applica le proprietà ad una entità usando il manager simulator per simulare un comportamento tipo ui
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="restEntity">Json Object che definisce la struttura usata per l'applicazione delle proprietà</param>
        /// <param name="menuConfig"></param>
        /// <param name="cardConfig">se null non vengono preparate le dataslave 1:n</param>
        private void ApplyChangesWithManager(AbstractCardEntity entity, JObject restEntity, MenuItemConfig menuConfig, CardEngineConfig cardConfig)
        {
            // Works in two phases: first it edits restEntity so every 1:n slave row exists in
            // memory with a row key, then it serializes the result and streams it token by token
            // into the entity through the manager simulator.
            string json;

            // prepara le righe delle dataslave 1:n presenti nel json
            if (cardConfig != null)
            {
                // Phase one runs only when cardConfig is given, and only for slaves marked
                // OneToMany whose property in the JSON is an array.
                foreach (KeyValuePair<string, CardEngineSlaveConfig> card in cardConfig.SlavesConfig)
                {
                    if (card.Value.OneToMany)
                    {
                        var auto1n = restEntity.Property(card.Key);

                        if (auto1n != null)
                        {

                            if (auto1n.Value is JArray slave1N)
                            {
                                var slaveProperty = ReflectionHelper.GetProperty(entity.GetType(), card.Value.SlaveName);

                                if (slaveProperty != null)
                                {
                                    // The property on the entity must hold an IObservableSlave1N;
                                    // any other value or a null leaves this slave to phase two
                                    // untouched.
                                    if (slaveProperty.GetValue(entity, null) is IObservableSlave1N slave)
                                    {
                                        var rowType = TypeHelper.GetRowType((IList)slave);
                                        var rowKeyName = GetRowKeyName(slave, rowType);
                                        // Without a row key the rows cannot be matched, so this
                                        // slave is only logged and skipped here.
                                        if (string.IsNullOrEmpty(rowKeyName))
                                        {
                                            if (this.ic != null)
                                                this.ic.Write(string.Format("(ApplyChangesWithManager Tid:{0}) Type {1} has NO ROWKEY defined", System.Threading.Thread.CurrentThread.ManagedThreadId, rowType.Name));
                                            continue;
                                        }
                                        else
                                        {
                                            for (int i = 0; i < slave1N.Count; i++)
                                            {
                                                var newRow = slave.CreateRow();
                                                // A row with no key property reads as 0, because
                                                // Convert.ToInt32 of a null object returns 0, and it
                                                // is then treated as a new row.
                                                var jsonIdRiga = Convert.ToInt32(slave1N[i][rowKeyName]);
                                                var slaveJsonItem = (JObject)slave1N[i];
                                                // A JSON row whose key matches no row in memory gets
                                                // IgnoreDefaultData true, and a matching one gets
                                                // false, unless the JSON already sets it. AddFirst
                                                // puts it before the other properties so the later
                                                // per-row loop reads it first.
                                                if (((IList)slave).OfType<AbstractBindableEntity>().FirstOrDefault(a => Convert.ToString(a.Field<object>(rowKeyName)) == jsonIdRiga.ToString()) == null)
                                                {
                                                    if (slaveJsonItem.Property("IgnoreDefaultData") == null)
                                                    {
                                                        slaveJsonItem.AddFirst(new JProperty("IgnoreDefaultData", true));
                                                    }
                                                }
                                                else
                                                {
                                                    if (slaveJsonItem.Property("IgnoreDefaultData") == null)
                                                    {
                                                        slaveJsonItem.AddFirst(new JProperty("IgnoreDefaultData", false));
                                                    }
                                                }
                                                // The row is added under the JSON key even when a
                                                // row with that key is already in memory.
                                                slave.AddWithRowKey(newRow, jsonIdRiga);
                                                // For key 0 the key the new row holds after
                                                // AddWithRowKey is written back into the JSON row,
                                                // for example 0 becoming 3, so phase two finds this
                                                // same row by key instead of creating another.
                                                if (jsonIdRiga == 0)
                                                {
                                                    // nel caso di rowid = 0 la chiave della nuova riga viene riportata sull'elemento del json
                                                    var newRowKey = Convert.ToInt32(((IFieldAccessor)newRow).Fields[rowKeyName]);
                                                    var jSonRow = slave1N[i] as JObject;
                                                    if (jSonRow != null && jSonRow.Property(rowKeyName) == null)
                                                    {
                                                        jSonRow.Add(new JProperty(rowKeyName, newRowKey));
                                                    }
                                                    else
                                                    {
                                                        slave1N[i][rowKeyName] = newRowKey;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Auto slaves are seeded from the "AutoSlaves1N" object of the JSON, keyed by
                    // slave name, where each row keeps its key inside an "Extensions" object.
                    if (card.Value.IsAuto && card.Value.OneToMany)
                    {
                        var auto1n = restEntity.Property("AutoSlaves1N");
                        if (auto1n != null)
                        {
                            var auto1nObj = auto1n.Value as JObject;
                            if (auto1nObj != null)
                            {
                                // gli autoslaves1N sono già istanziati, basta ciclare sul json con gli slave
                                JToken slave;
                                if (auto1nObj.TryGetValue(card.Key, out slave) && slave.Type == JTokenType.Array)
                                {
                                    JArray autoslave = (JArray)slave;
                                    var rowKeyName = GetRowKeyName(entity.AutoSlaves1N[card.Key], typeof(AutoCardRowEntity));
                                    // Each JSON row must carry Extensions with an integer row key;
                                    // a key not yet in memory gets a new Added row with that key,
                                    // while existing keys are left to DefineAutoSlave1NOnEntity.
                                    foreach (JObject jsonItem in autoslave)
                                    {
                                        JObject jsonExtensions = (JObject)jsonItem.Property("Extensions").Value;
                                        var jsonRowKey = jsonExtensions.Property(rowKeyName).Value.Value<int>();
                                        if (!entity.AutoSlaves1N[card.Key].Any(a => a.Extension<int>(rowKeyName) == jsonRowKey))
                                        {
                                            var newRow = entity.AutoSlaves1N[card.Key].CreateRow();
                                            newRow.State = EntityState.Added;
                                            newRow.Extensions[rowKeyName] = jsonRowKey;
                                            entity.AutoSlaves1N[card.Key].AddWithRowKey(newRow, jsonRowKey);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Serialization happens after seeding, so the streamed text contains the injected
            // IgnoreDefaultData flags and written-back row keys.
            json = JsonHelper.Serialize(restEntity);

            // imposta i wait handle necessari per la sincronizzazione dei thread dei dataset child
            EventWaitHandle ewhDataChangedOnSlaveChanged = new EventWaitHandle(false, EventResetMode.ManualReset);
            // Three manual-reset handles are shared with the simulator and every working object:
            // master properties use the entity and slave-changed pair, sub-entities and rows use
            // the entity and data-slave pair.
            EventWaitHandle ewhDataChangedOnEntityChanged = new EventWaitHandle(false, EventResetMode.ManualReset);
            EventWaitHandle ewhDataSlaveChanged = new EventWaitHandle(false, EventResetMode.ManualReset);

            // crea un'istanza del manager simulator
            var manager = TypeHelper.Create("Pellarex.EstroAF.Core.ManagerSymulator, UIComponentModel", new object[]
            {
                ReadManagerQN(menuConfig), entity, new MinoTroFactory(), ewhDataChangedOnEntityChanged, ewhDataChangedOnSlaveChanged, ewhDataSlaveChanged, menuConfig, new Action<Exception>(this.SetLastException),this.ic
            });
            // Checked right after the simulator is created, before any property is written, so an
            // exception reported through the SetLastException callback stops the method here.
            ThrowLastExceptionIfAny();

            var reader = new JsonTextReader(new StringReader(json));
            var workingObject = this.CreateWorkingObjectWithManager(entity, ewhDataChangedOnEntityChanged);
            // The root working object ignores default data only when the entity is in the Added
            // state at this point.
            workingObject.IgnoreDefaultData = entity.EntityState == CardEntityState.Added;

            // Set at every property name; when SetCurrentProperty rejects a name, the scalar value
            // that follows is skipped.
            bool isEmptyProperty = false;
            try
            {
                // The working object tracks the current entity and property: SetSubEntity descends
                // into a nested object and each EndObject calls RestoreParentEntity to climb back.
                while (reader.Read())
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.StartObject:
                            var workingObjectValue = workingObject.GetPropertyValue();
                            // A null nested property of a concrete type with a parameterless
                            // constructor is created, assigned and, if it is an IUpdatableEntity,
                            // marked Added before being descended into.
                            if (workingObjectValue == null && workingObject.CurrentPropertyType != null && !workingObject.CurrentPropertyType.IsAbstract)
                            {
                                // proprietà nulla e non astratta, proviamo a creare l'istanza
                                if (workingObject.CurrentPropertyType.GetConstructors().Any(a => a.GetParameters().Length == 0))
                                {
                                    this.WriteLog("Creazione istanza di tipo " + workingObject.CurrentPropertyType.Name, LogLevel.Error);
                                    workingObjectValue = TypeHelper.Create(workingObject.CurrentPropertyType);
                                    workingObject.SetCurrentProperty(workingObject.CurrentPropertyName);
                                    workingObject.AssignInstance(workingObjectValue);
                                    if (workingObjectValue is IUpdatableEntity comp)
                                    {
                                        comp.State = EntityState.Added;
                                    }
                                }
                            }

                            if (workingObjectValue != null)
                            {
                                // controlla se è una proprietà di sola lettura, in questo caso salta il json
                                if (workingObjectValue is IEntityDataInfo)
                                {
                                    // SkipSubObject consumes up to the matching EndObject, so no
                                    // RestoreParentEntity is triggered, which matches not having
                                    // called SetSubEntity.
                                    this.SkipSubObject(reader);
                                }
                                else if (workingObjectValue is ExtensionsStorage)
                                {
                                    // le extension hanno bisogno del manager per poter caricare le property editor
                                    if (workingObject.IsSubEntity)
                                    {
                                        // Extensions use the data-slave handle inside a sub-entity
                                        // and the slave-changed handle on the master, mirroring
                                        // SetSlaveProperty and SetMasterProperty.
                                        this.DefineExtensionOnEntity(workingObjectValue as ExtensionsStorage, reader,
                                            ewhDataSlaveChanged, ewhDataChangedOnEntityChanged);
                                    }
                                    else
                                    {
                                        this.DefineExtensionOnEntity(workingObjectValue as ExtensionsStorage, reader,
                                            ewhDataChangedOnSlaveChanged, ewhDataChangedOnEntityChanged);
                                    }
                                }
                                else
                                {
                                    // nel caso in cui la proprietà corrente è AutoSlaves1N
                                    // leggiamo il solo json che riguarda l'auto1N
                                    if (workingObject.CurrentPropertyName == "AutoSlaves1N")
                                    {
                                        // The AutoSlaves1N object is read whole by JObject.Load,
                                        // including its closing token; the break skips
                                        // SetSubEntity so the working object stays on the master.
                                        if (workingObjectValue is Dictionary<string, ObservableSlave1N<AutoCardRowEntity>> slave1N)
                                        {
                                            DefineAutoSlave1NOnEntity(slave1N, reader, manager, ewhDataSlaveChanged, ewhDataChangedOnEntityChanged);
                                            break;
                                        }
                                    }

                                    // altrimenti un set per un sottoelemento
                                    workingObject.SetSubEntity(workingObjectValue);
                                }
                            }
                            break;

                        case JsonToken.EndObject:
                            workingObject.RestoreParentEntity();
                            break;

                        // The value token that follows is routed to the property chosen here, as
                        // long as SetCurrentProperty accepted the name.
                        case JsonToken.PropertyName:
                            // se vuota la proprietà salta tutto
                            isEmptyProperty = !workingObject.SetCurrentProperty(reader.Value);
                            break;

                        case JsonToken.String:
                        case JsonToken.Integer:
                        case JsonToken.Boolean:
                        case JsonToken.Date:
                        case JsonToken.Float:
                        case JsonToken.Null:
                            if (isEmptyProperty)
                            {
                                break;
                            }

                            // IgnoreDefaultData and ForceDefaultDataList are matched
                            // case-insensitively and change the working object's behavior instead
                            // of setting an entity property.
                            if (workingObject.CurrentPropertyName.ToLower() == "ignoredefaultdata")
                            {
                                workingObject.IgnoreDefaultData = Convert.ToBoolean(reader.Value);
                            }
                            else if (workingObject.CurrentPropertyName.ToLower() == "forcedefaultdatalist")
                            {
                                workingObject.ForceDefaultDataList = SplitForceDefaultDataList(Convert.ToString(reader.Value));
                            }
                            else if (reader.TokenType == JsonToken.Null && workingObject.CurrentPropertyType.IsClass)
                            {
                                // il token è Null e il tipo di proprietà è un object, non facciamo nulla
                            }
                            else
                            {
                                // Master properties go through SetMasterProperty and sub-entity
                                // properties through SetSlaveProperty, each with its own pair of
                                // wait handles.
                                if (!workingObject.IsSubEntity)
                                {
                                    this.SetMasterProperty(ewhDataChangedOnEntityChanged, ewhDataChangedOnSlaveChanged, reader, workingObject);
                                }
                                else
                                {
                                    this.SetSlaveProperty(ewhDataChangedOnEntityChanged, ewhDataSlaveChanged, reader, workingObject);
                                }
                            }
                            break;

                        case JsonToken.StartArray:
                            var workingObjectList = workingObject.GetList();
                            // A 1:n slave list is merged by row key, so rows are updated in place
                            // rather than rebuilt.
                            if (workingObjectList is IObservableSlave1N acList)
                            {
                                var cardSlaveConfig = cardConfig.SlavesConfig.FirstOrDefault(a => a.Key == workingObject.CurrentPropertyName);
                                var rowType = TypeHelper.GetRowType((IList)acList);
                                var rowKeyName = GetRowKeyName(acList, rowType);
                                var rowNumberName = GetRowNumberName(acList, rowType);
                                // With no row key on the list, the key comes from the table
                                // schema: the first of the first two columns whose name differs
                                // from the foreign key. Columns (IdOrdine, IdRiga) with foreign
                                // key IdOrdine give IdRiga, while a one-column table holding only
                                // the foreign key throws.
                                if (string.IsNullOrEmpty(rowKeyName))
                                {
                                    var db = DataDBFactory.DBCreate();
                                    var dt = new DataTable();
                                    db.FillSchema(dt, "SELECT * FROM [" + cardSlaveConfig.Value.TableName + "]");
                                    var keyCol = dt.Columns.OfType<DataColumn>().Take(2).FirstOrDefault(a => a.ColumnName.ToLower() != cardSlaveConfig.Value.ForeignKey.ToLower());
                                    if (keyCol == null)
                                    {
                                        throw new Exception("Colonna RowKey non trovata per lo slave " + cardSlaveConfig.Value.SlaveName);
                                    }
                                    rowKeyName = keyCol.ColumnName;
                                }
                                // siamo all'interno di una slave 1:n, aggiungiamo un set di righe con manager
                                this.ApplyChangesToListWithManager(reader, acList, workingObject.CurrentPropertyName, manager, ewhDataChangedOnEntityChanged, ewhDataSlaveChanged, rowKeyName, rowNumberName);
                            }
                            else
                            {
                                // A plain list that is null is created from the property type when
                                // that type implements IList; other types have their array skipped
                                // and the loop goes on.
                                if (workingObjectList == null)
                                {
                                    this.WriteLog("Creazione lista di tipo " + workingObject.CurrentPropertyType.Name, LogLevel.Error);
                                    PropertyInfo propDef = workingObject.Properties.FirstOrDefault(a => a.Name == Convert.ToString(workingObject.CurrentPropertyName));
                                    if (!typeof(IList).IsAssignableFrom(workingObject.CurrentPropertyType))
                                    {
                                        // tipo non ammesso, saltiamo questo elemento
                                        this.WriteLog("proprietà " + workingObject.CurrentPropertyName + ": Lista di tipo " + workingObject.CurrentPropertyType.Name + " non supporta IList e verrà ignorata", LogLevel.Error);
                                        this.SkipArray(reader);
                                        break;
                                    }
                                    workingObjectList = (IList)Activator.CreateInstance(workingObject.CurrentPropertyType);
                                    propDef.SetValue(workingObject.Entity, workingObjectList);
                                }
                                // Plain lists go to the overload that clears and rebuilds the
                                // list, not the key-merging one.
                                this.ApplyChangesToListWithManager(reader, workingObjectList, ewhDataChangedOnEntityChanged, ewhDataSlaveChanged);
                            }
                            break;
                        case JsonToken.EndArray:
                            break;

                        case JsonToken.Undefined:
                        case JsonToken.None:
                        case JsonToken.Comment:
                        case JsonToken.Bytes:
                        case JsonToken.Raw:
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The current property, entity type and sub-entity flag are attached to the
                // exception before it is rethrown, to locate the failing value.
                ex.AddInfo("Proprietà", workingObject.CurrentPropertyName);
                if (workingObject.Entity != null)
                {
                    ex.AddInfo("Entità", workingObject.Entity?.GetType().Name);
                }
                ex.AddInfo("IsSubEntity", workingObject.IsSubEntity);
                throw;
            }

            // post processing: dispose del manager
            manager.GetType().GetMethod("Dispose").Invoke(manager, null);
        }

        /// <summary>
        /// Rebuilds a plain list from a JSON array: the list is cleared, each object becomes a new
        /// row of the list's row type marked Added, and the method returns at the array's EndArray.
        /// </summary>
        private void ApplyChangesToListWithManager(JsonTextReader reader, IList list, EventWaitHandle ewAllDataChangedCompeted, EventWaitHandle ewhDataSlaveChanged)
        {
            Type rowType = null;
            WorkingObjectWithManager itemWorkingObject = null;
            if (list != null)
            {
                list.Clear();
            }

            try
            {
                while (reader.Read())
                {
                    object item = null;
                    switch (reader.TokenType)
                    {
                        case JsonToken.StartObject:
                            // create from json to read all values at once
                            JObject jsonItem = JObject.Load(reader);
                            if (rowType == null)
                            {
                                // il tipo della riga viene dedotto dalla lista
                                rowType = TypeHelper.GetRowType(list);
                            }

                            // creazione item nella lista, leggiamo le proprietà in secondo momento
                            item = TypeHelper.Create(rowType.AssemblyQualifiedName);
                            // Rows whose type is not an AbstractBindableEntity are created but not
                            // added, and their properties are not read.
                            if (item is AbstractBindableEntity itemEntity)
                            {
                                list.Add(itemEntity);

                                // imposta lo stato nuovo per default
                                if (item is IUpdatableEntity updatableItem)
                                {
                                    updatableItem.State = EntityState.Added;
                                }

                                itemWorkingObject = this.CreateWorkingObjectWithManager(item, ewAllDataChangedCompeted);

                                // State is held back here and applied after every other property,
                                // so the JSON state is the value the row keeps.
                                foreach (JProperty jsonProp in jsonItem.Properties().Where(a => a.Name != "State"))
                                {
                                    // In this overload the mere presence of IgnoreDefaultData sets
                                    // it to true, whatever its value.
                                    if (jsonProp.Name.ToLower() == "ignoredefaultdata")
                                    {
                                        itemWorkingObject.IgnoreDefaultData = true;
                                    }
                                    else if (jsonProp.Name.ToLower() == "forcedefaultdatalist")
                                    {
                                        itemWorkingObject.ForceDefaultDataList = SplitForceDefaultDataList(jsonProp.Value.ToObject<string>());
                                    }
                                    else if (itemWorkingObject.SetCurrentProperty(jsonProp.Name))
                                    {
                                        if (jsonProp.Type == JTokenType.Property && jsonProp.Value.Type == JTokenType.Null && itemWorkingObject.CurrentPropertyType.IsClass)
                                        {
                                            // il token è Null e il tipo di proprietà è un object, non facciamo nulla
                                        }
                                        else
                                        {
                                            itemWorkingObject.SetPropertyValue(jsonProp.Value.ToObject<object>());
                                        }
                                    }
                                }
                                JProperty jsonState = jsonItem.Properties().FirstOrDefault(a => a.Name == "State");
                                if (jsonState != null && itemWorkingObject.SetCurrentProperty(jsonState.Name))
                                {
                                    itemWorkingObject.SetPropertyValue(jsonState.Value.ToObject<object>());
                                }
                                // Reset after each row so the flag does not carry over to the next
                                // one.
                                itemWorkingObject.IgnoreDefaultData = false;
                            }
                            break;
                        case JsonToken.EndObject:
                            item = null;
                            itemWorkingObject = null;
                            break;
                        case JsonToken.StartArray:
                            throw new NotSupportedException();
                        // Nested arrays inside a row are not supported; EndArray returns with the
                        // reader just past the array, so the caller's loop continues from there.
                        case JsonToken.EndArray:
                            // end if document items detail
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                if (itemWorkingObject != null)
                {
                    ex.AddInfo("Proprietà", itemWorkingObject.CurrentPropertyName);
                    if (itemWorkingObject.Entity != null)
                    {
                        ex.AddInfo("Entità", itemWorkingObject.Entity.GetType().Name);
                    }
                    ex.AddInfo("IsSubEntity", itemWorkingObject.IsSubEntity);
                }
                else
                {
                    ex.AddInfo("itemWorkingObject", "null");
                }
                throw;
            }
        }

        /// <summary>
        /// La differenza rispetto al collegamento vecchia maniera twoway
        /// è che dobbiamo eliminare anche le righe non consegnate e lavorare sulla lista nativa
        /// </summary>
        private void ApplyChangesToListWithManager(JsonTextReader reader, IObservableSlave1N list, string slaveName, object managerSymulator, EventWaitHandle ewhDataChangedFinished, EventWaitHandle ewhDataSlaveChanged, string rowKeyName, string rowNumberName)
        {
            // non chiamare clear, perchè rompe il collegamento con il manager
            List<AbstractBindableEntity> itemSaved = new List<AbstractBindableEntity>();

            // Rows already in the list are matched and updated, never cleared, and at EndArray
            // rows not delivered are removed; rowType decides whether new rows are spared.
            var rowType = TypeHelper.GetRowType((IList)list);
            WorkingObjectWithManager itemWorkingObject = null;

            var db = DataDBFactory.DBCreate();
            try
            {
                object item;
                while (reader.Read())
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.StartObject:
                            // create from json to read all values at once
                            JObject jsonItem = JObject.Load(reader);

                            // get RowKey value
                            string rowId = (string)jsonItem[rowKeyName];

                            // la ricerca di esistenza avviene sulla colonna di rowkey
                            item = ((IList)list).OfType<AbstractBindableEntity>().FirstOrDefault(a => Convert.ToString(a.Field<object>(rowKeyName)) == rowId);

                            // Matching compares keys as text: JSON 5 and field 5 both give "5". A
                            // row with no key property gives a null rowId, which never equals the
                            // "" Convert.ToString returns for a null field, so it becomes a new
                            // row.
                            if (item == null)
                            {
                                // new item for list
                                item = list.CreateRow();
                                ((IList)list).Add(item);
                            }
                            // Every matched or created row is recorded so the EndArray step can
                            // tell which rows the JSON delivered.
                            itemSaved.Add(item as AbstractBindableEntity);

                            // imposta il workingobject sull'item corrente
                            itemWorkingObject = this.CreateWorkingObjectWithManager(item, ewhDataChangedFinished);

                            // assegna proprietà item
                            foreach (JProperty jsonProp in jsonItem.Properties().Where(a => a.Name != "State" && a.Name != rowNumberName))
                            {
                                // State and the row-number property are not copied;
                                // IgnoreDefaultData takes the JSON boolean, which phase one placed
                                // first so it governs the properties that follow.
                                if (jsonProp.Name.ToLower() == "ignoredefaultdata")
                                {
                                    itemWorkingObject.IgnoreDefaultData = jsonProp.Value.ToObject<bool>();
                                }
                                else if (jsonProp.Name.ToLower() == "forcedefaultdatalist")
                                {
                                    itemWorkingObject.ForceDefaultDataList = SplitForceDefaultDataList(jsonProp.Value.ToObject<string>());
                                }    
                                else if (jsonProp.Name == "Extensions")
                                {
                                    // Row extensions go through DefineExtensionOnEntity; a JSON
                                    // null leaves them unchanged.
                                    if (item is IEntityExtensions items && jsonProp.Value.Type != JTokenType.Null)
                                    {
                                        this.DefineExtensionOnEntity(items.Extensions, jsonProp.Value.ToObject<JObject>(), ewhDataSlaveChanged, ewhDataChangedFinished);
                                    }
                                }
                                else if (itemWorkingObject.SetCurrentProperty(jsonProp.Name))
                                {
                                    object value = jsonProp.Value.ToObject<object>();
                                    // Class-typed properties other than string are deserialized
                                    // whole into their declared type and assigned as an instance;
                                    // scalars and strings use SetSlaveProperty with the wait
                                    // handles.
                                    if (itemWorkingObject.CurrentPropertyType.IsClass && itemWorkingObject.CurrentPropertyType != typeof(string))
                                    {
                                        value = this.DeserializeType(itemWorkingObject.CurrentPropertyType, jsonProp.Value.ToString());
                                        itemWorkingObject.AssignInstance(value);
                                    }
                                    else
                                    {
                                        SetSlaveProperty(ewhDataChangedFinished, ewhDataSlaveChanged, value, itemWorkingObject);
                                    }
                                }
                            }
                            itemWorkingObject.IgnoreDefaultData = false;
                            break;

                        case JsonToken.EndObject:
                            item = null;
                            itemWorkingObject = null;
                            break;
                        case JsonToken.StartArray:
                            throw new NotSupportedException();
                        // Rows not delivered are removed. For updatable rows, Added ones survive
                        // even if missing, so with rows 1, 2 (Added) and 3 and a JSON holding only
                        // 1, only row 3 is removed.
                        case JsonToken.EndArray:
                            // tutte le righe non consegnate vengono eliminate
                            List<AbstractBindableEntity> itemsToRemove = null;
                            if (typeof(AbstractUpdatableEntity).IsAssignableFrom(rowType))
                            {
                                // per le righe aggiornabili escludiamo quelle nuove
                                itemsToRemove = ((IList)list).OfType<AbstractUpdatableEntity>().Where(a => a.State != EntityState.Added).Except(itemSaved).ToList();
                            }
                            else
                            {
                                itemsToRemove = ((IList)list).OfType<AbstractBindableEntity>().Except(itemSaved).ToList();
                            }

                            foreach (AbstractBindableEntity itemToRemove in itemsToRemove)
                            {
                                // nel caso manager, utilizziamo l'after delete dello slave
                                ((IList)list).Remove(itemToRemove);
                                // Each removal happens on the list first, then AfterDelete is sent
                                // to the simulator with the slave name and the removed row.
                                this.SlaveItemDeleted(managerSymulator, slaveName, itemToRemove);
                            }
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                if (itemWorkingObject != null)
                {
                    ex.AddInfo("Proprietà", itemWorkingObject.CurrentPropertyName);
                    if (itemWorkingObject.Entity != null)
                    {
                        ex.AddInfo("Entità", itemWorkingObject.Entity.GetType().Name);
                    }
                    ex.AddInfo("IsSubEntity", itemWorkingObject.IsSubEntity);
                }
                else
                {
                    ex.AddInfo("itemWorkingObject", "null");
                }
                throw;
            }
        }

        /// <summary>
        /// Calls the generic JsonHelper.Deserialize for a type known only at run time, passing json
        /// and null as its two arguments.
        /// </summary>
        private object DeserializeType(Type objectType, string json)
        {
            return typeof(JsonHelper)
                .GetMethod("Deserialize", BindingFlags.Static | BindingFlags.Public)
                .MakeGenericMethod(objectType)
                .Invoke(null, new object[] { json, null });
        }

        /// <summary>
        /// Invokes the simulator's public AfterDelete with the slave name and the removed row,
        /// found by reflection because the simulator is created only by type name.
        /// </summary>
        private void SlaveItemDeleted(object managerSymulator, string slaveName, AbstractBindableEntity item)
        {
            managerSymulator.GetType().GetMethod("AfterDelete").Invoke(managerSymulator, new object[] { slaveName, item });
        }

        /// <summary>
        /// Called just after a StartObject was read, so depth starts at 1; only objects are
        /// counted. For {"a":{"b":1}} depth goes 1, 2, 1, 0 and stops at the outer EndObject.
        /// </summary>
        private void SkipSubObject(JsonTextReader reader)
        {
            int depth = 1;
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.StartObject)
                {
                    depth++;
                }
                else if (reader.TokenType == JsonToken.EndObject && --depth == 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Crea il workingobject con event handler per il link dei dataset
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="ewhDataChangedFinished"></param>
        /// <returns></returns>
        private WorkingObjectWithManager CreateWorkingObjectWithManager(object entity, EventWaitHandle ewhDataChangedFinished)
        {
            // Each working object holds the target, its public properties, the handle that ends
            // data-changed waits, and this.ic.
            var workingObject = new WorkingObjectWithManager()
            {
                Entity = entity,
                Properties = entity.GetType().GetProperties(),
                ewhDataChangedFinished = ewhDataChangedFinished,
                Log = this.ic
            };
            return workingObject;
        }

        /// <summary>
        /// Reads the list's private mRowKey field, a column name, and maps it to the property whose
        /// ColumnAttribute has that name: "ID_RIGA" with [Column(Name="ID_RIGA")] on IdRiga gives
        /// "IdRiga". With no such property the column name is returned unchanged.
        /// </summary>
        private string GetRowKeyName(IObservableSlave1N list, Type rowType)
        {
            var fi = list.GetType().GetField("mRowKey", BindingFlags.Instance | BindingFlags.NonPublic);
            var rowKeyName = (string)fi.GetValue(list);
            var pkCol = ReflectionHelper.GetPropertiesByAttribute<ColumnAttribute>(rowType).FirstOrDefault(a => a.GetCustomAttribute<ColumnAttribute>().Name == rowKeyName);
            if (pkCol != null)
            {
                return pkCol.Name;
            }
            return rowKeyName;
        }
        /// <summary>
        /// Same mapping as GetRowKeyName, applied to the private mRowNumber field.
        /// </summary>
        private string GetRowNumberName(IObservableSlave1N list, Type rowType)
        {
            var fi = list.GetType().GetField("mRowNumber", BindingFlags.Instance | BindingFlags.NonPublic);
            var rowNumberName = (string)fi.GetValue(list);
            var rowNumberCol = ReflectionHelper.GetPropertiesByAttribute<ColumnAttribute>(rowType).FirstOrDefault(a => a.GetCustomAttribute<ColumnAttribute>().Name == rowNumberName);
            if (rowNumberCol != null)
            {
                return rowNumberCol.Name;
            }
            return rowNumberName;
        }

        /// <summary>
        /// Legge i parametri di identificazione della riga
        /// </summary>
        /// <param name="jObject"></param>
        /// <param name="config"></param>
        /// <param name="menuConfig"></param>
        /// <returns></returns>
        private JsonCardState ReadPkFromJson(JObject jObject, CardEngineConfig config, MenuItemConfig menuConfig)
        {
            // The configured key is a column name, but the JSON may use property names, so the
            // first property whose ColumnAttribute matches is used instead: column "ID_ORD" on
            // IdOrdine reads jObject["IdOrdine"]. For auto menu items the key is read from the
            // "Extensions" object.
            string pk = config.PrimaryKeyName;
            // prendiamo il tipo reale dell'entity per risolvere i nomi corretti delle proprietà
            var props = ReflectionHelper.GetProperties(Type.GetType(menuConfig.EntityQualifiedName));
            // il json potrebbe riportare il nome della proprietà invece del nome della colonna
            var deducePk = pk;
            foreach (var prop in props)
            {

                var attrCol = ReflectionHelper.GetAttribute<ColumnAttribute>(prop);
                if (attrCol != null && attrCol.Name == pk)
                {
                    // deduciamo un primary key 
                    deducePk = prop.Name;
                    break;
                }
            }
            JsonCardState jsonState = new JsonCardState();
            if (menuConfig.IsAuto)
            {
                jsonState.PkValue = jObject["Extensions"][deducePk].ToObject<object>();
            }
            else
            {
                jsonState.PkValue = jObject[deducePk].ToObject<object>();
            }
            return jsonState;
        }

        private JObject SortJsonProperties(string itemName, JObject json, CardEngineConfig cardConfig, string entityQualifiedName)
        {
            // Builds a new JObject in configured order: master properties, then properties not in
            // the configuration, then configured slaves, then "!" properties, with
            // IgnoreDefaultData and ForceDefaultDataList moved to the front.
            var entityType = Type.GetType(entityQualifiedName);
            var entityProps = entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);

            var props = AppConfig.GetRestCardPropertyOrder(itemName);
            var excludeProps = AppConfig.GetRestCardPropertyExcluded(itemName);

            // With no configured order the input object itself is edited and returned: exclusions
            // are removed and the two control properties are moved to the front.
            if (props.Count == 0)
            {
                this.RemovePropertyToExclude(excludeProps, json);
                SetIgnoreDefaultDataAtFistPosition(json);
                SetForceDefaultDataListAtFirstPosition(json);
                return json;
            };
            // lista delle proprietà del json con indicazione di inclusione nel risultato
            var propsInclusion = json.Properties().Select(a => new PropInfoInclusion() { Included = false, PropName = a.Name }).ToList();
            JObject ret = new JObject();
            Dictionary<string, JContainer> ordinaSlaveAuto1N = new Dictionary<string, JContainer>();
            // cardProps are master entries without a slave name and without a "!" prefix;
            // configProps keeps everything else, slave entries and "!" entries.
            var cardProps = props.Where(a => string.IsNullOrEmpty(a.SlaveName) && !a.PropertyName.StartsWith("!")).ToList();
            // list copy of original config props
            var configProps = props.Except(cardProps).ToList();
            cardProps = ApplyUserPropertyOrder(json, cardProps);
            foreach (var cardProp in cardProps)
            {
                // Configured names match JSON names case-insensitively, but the JSON's own casing
                // is kept in the result.
                var propsInclusionSetting = propsInclusion.FirstOrDefault(a => a.PropName.ToLower() == cardProp.PropertyName.ToLower());
                if (propsInclusionSetting != null)
                {
                    ret.Add(propsInclusionSetting.PropName, json[propsInclusionSetting.PropName]);
                    propsInclusionSetting.Included = true;
                }
            }

            // A "!Name" entry means the property Name is moved to the very end; these entries are
            // dropped from the slave processing.
            var forceDefaultData = props.Where(a => a.PropertyName.StartsWith("!")).ToList();
            foreach (RestUserPropertyOrder restUserPropertyOrder in forceDefaultData)
            {
                configProps.Remove(restUserPropertyOrder);
            }

            configProps = configProps.OrderBy(a => a.NrRiga).ToList();
            // slave ordinate, da riportare in fondo
            List<string> orderedSlaveName = new List<string>();
            foreach (var cardProp in configProps)
            {
                // Each configured slave is handled once, when the first of its entries is met in
                // NrRiga order. 1:n arrays are reordered row by row by SortSlave1N, 1:1 objects by
                // SortSlave11, and anything else is left to the unconfigured pass.
                var slaveConfig = cardConfig.SlavesConfig.Keys.FirstOrDefault(a => a.ToLower() == cardProp.SlaveName.ToLower());
                if (slaveConfig != null)
                {
                    //gestiamo prima le slave from config
                    var slaveConfigObject = cardConfig.SlavesConfig[slaveConfig];
                    if (ret[cardProp.SlaveName] == null)
                    {
                        if (slaveConfigObject.OneToMany)
                        {
                            var propJson = json[cardProp.SlaveName] as JArray;
                            if (propJson != null)
                            {
                                var ordered = SortSlave1N(configProps, cardProp, propJson);
                                ret.Add(cardProp.SlaveName, ordered);
                                propsInclusion.FirstOrDefault(a => a.PropName.ToLower() == cardProp.SlaveName.ToLower()).Included = true;
                                orderedSlaveName.Add(cardProp.SlaveName);
                            }
                        }
                        else if (json[cardProp.SlaveName] is JObject)
                        {
                            var ordered = SortSlave11(json, configProps, cardProp);
                            ret.Add(cardProp.SlaveName, ordered);
                            propsInclusion.FirstOrDefault(a => a.PropName.ToLower() == cardProp.SlaveName.ToLower()).Included = true;
                            orderedSlaveName.Add(cardProp.SlaveName);
                        }
                    }
                }
            }
            // procediamo con le proprietà non presenti in configurazione ma presenti in json
            foreach (var propsundefinedinconfig in propsInclusion.Where(a => a.Included == false))
            {
                // Properties no configuration entry claimed are appended in their original JSON
                // order.
                ret.Add(propsundefinedinconfig.PropName, json[propsundefinedinconfig.PropName]);
                propsundefinedinconfig.Included = true;
            }

            //Togliamo property preconfigurate prima di impostare il default
            RemovePropertyToExclude(excludeProps, ret);
            // Exclusions are removed before the control properties are moved, so excluded names
            // never reach the output.
            SetIgnoreDefaultDataAtFistPosition(ret);
            SetForceDefaultDataListAtFirstPosition(ret);

            // comunque rimuoviamo lo state ...
            var stateJson = ret.Property("EntityState");
            // In this branch EntityState is always dropped from the JSON; the entity's state is
            // set by the caller instead.
            if (stateJson != null)
            {
                stateJson.Remove();
            }
            //TAT-153 Le slave vengono accodate in questa maniera perchè devono seguire la Master.
            foreach (var slaveName in orderedSlaveName)
            {
                // Ordered slaves are moved behind all master properties, so the master's values
                // are applied before any slave row.
                var slaveJson = ret.Property(slaveName);
                if (slaveJson != null)
                {
                    slaveJson.Remove();
                    ret.Add(slaveJson);
                }
            }

            // "!" properties are moved last, after the slaves: with entry "!Sconto" the Sconto
            // value is the final one applied.
            foreach (RestUserPropertyOrder forceDefaultDataItem in forceDefaultData)
            {
                var propName = forceDefaultDataItem.PropertyName.Substring(1);
                var prop = ret.Property(propName);
                if (prop != null)
                {
                    prop.Remove();
                    ret.Add(prop);
                }
            }

            return ret;
        }

        #region Dataslave 1:n automatiche e non

        /// <summary>
        /// Applica le proprietà di tipo Autoslave1N
        /// </summary>
        /// <param name="autoSlaves1N"></param>
        /// <param name="reader"></param>
        protected void DefineAutoSlave1NOnEntity(
            Dictionary<string, ObservableSlave1N<AutoCardRowEntity>> autoSlaves1N, JsonTextReader reader,
            object managerSymulator,
            EventWaitHandle ewhDataSlaveChanged, EventWaitHandle ewhDataChangedFinished)
        {
            // Loads the whole AutoSlaves1N JSON object, then for each in-memory auto slave that
            // appears in it, updates rows matched by their integer row key in Extensions. JSON
            // rows with no in-memory match are ignored here; phase one of ApplyChangesWithManager
            // already created them. A slave absent from the JSON is left untouched.
            this.WriteLog("Gestione AutoSlaves1N", LogLevel.Error);
            var AutoSlaves1N = JObject.Load(reader);
            foreach (string autoSlaveName in autoSlaves1N.Keys)
            {
                var autoSlaveJson = AutoSlaves1N.Property(autoSlaveName);
                if (autoSlaveJson == null)
                {
                    continue;
                }

                ObservableSlave1N<AutoCardRowEntity> autoSlave1N = autoSlaves1N[autoSlaveName];

                // estraiamo la key column delle automatiche per il rowkey
                var rowKeyName = this.GetRowKeyName(autoSlave1N, typeof(AutoCardRowEntity));
                var rowNumberName = this.GetRowNumberName(autoSlave1N, typeof(AutoCardRowEntity));
                this.WriteLog("AutoSlave: " + autoSlaveName + ", rowKey: " + rowKeyName, LogLevel.Error);

                var itemValues = autoSlaveJson.Value as JArray;
                if (itemValues != null)
                {
                    List<AutoCardRowEntity> itemSaved = new List<AutoCardRowEntity>();
                    foreach (JObject jsonItem in itemValues)
                    {

                        var jsonExtensions = jsonItem.Property("Extensions").Value as JObject;
                        if (jsonExtensions != null)
                        {
                            var jsonRowKey = jsonExtensions.Property(rowKeyName);
                            if (jsonRowKey != null)
                            {
                                // Keys are compared as integers, both on the in-memory Extension
                                // and on the JSON value.
                                var autoInMemoryItemChanged1N = autoSlave1N.FirstOrDefault(a => a.Extension<int>(rowKeyName) == jsonRowKey.Value.Value<int>());
                                if (autoInMemoryItemChanged1N != null)
                                {
                                    this.DefineExtensionOnEntity(
                                        autoInMemoryItemChanged1N.Extensions, jsonExtensions,
                                        ewhDataSlaveChanged, ewhDataChangedFinished);

                                    itemSaved.Add(autoInMemoryItemChanged1N);
                                }
                            }
                        }
                    }

                    // le righe non consegnate vengono eliminate
                    var itemsToRemove = autoSlave1N.Except(itemSaved).ToList();
                    foreach (AutoCardRowEntity itemToRemove in itemsToRemove)
                    {
                        autoSlave1N.Remove(itemToRemove);
                        this.SlaveItemDeleted(managerSymulator, autoSlaveName, itemToRemove);
                    }
                }
                else
                {
                    // A slave value that is not an array stops the whole apply with
                    // NotSupportedException.
                    this.WriteLog("AutoSlave non valido, non è un Array: " + autoSlaveJson.Type.ToString(), LogLevel.Error);
                    throw new NotSupportedException($"Slave automatico {autoSlaveName} non valido");
                }
            }
        }

        #endregion
    }
}
