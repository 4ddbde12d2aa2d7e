/*
 * Exposes two REST entry points on top of RestEngineBase: Read turns an optional JSON parameter
 * into a typed GenericParamEntity and returns the serialized result of ReadCore, and Execute
 * replays a JSON document onto an entity before running the item's operation. Both start with
 * Login and the REST security check, log failures and rethrow them. Execute reorders the JSON by
 * the card's configured property order, reads the entity through the engine from CreateEngine, and
 * then walks the JSON tokens with a WorkingObjectWithManager. A manager simulator, built by
 * reflection, shares three wait handles with that walk. CallActions chains named actions and
 * copies each result back into the parameter entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Pellarex.EstroAF.Engines;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Subclasses supply the six abstract members; the public Read and Execute methods fix the
    /// order in which they are called.
    /// </summary>
    public abstract class RestParamEngineBase : RestEngineBase
    {
        /// <summary>
        /// paramEntity is null when the input string is empty or has no non-empty
        /// ParamQualifiedName key.
        /// </summary>
        protected abstract AbstractParamEntity ReadCore(string itemName, GenericParamEntity paramEntity);

        /// <summary>
        /// Called once per Execute; the same engine is passed to ExecuteRead and Execute, and
        /// CallActions takes one as a parameter.
        /// </summary>
        protected abstract CommonBusinessBase CreateEngine(string itemName);

        /// <summary>
        /// The entity returned here is the object that ApplyChangesWithManager writes the JSON
        /// values onto.
        /// </summary>
        protected abstract AbstractParamEntity ExecuteRead(CommonBusinessBase engine);

        /// <summary>
        /// Receives the entity after the JSON changes have been applied, together with the json
        /// string passed to Execute.
        /// </summary>
        protected abstract ResultEntity Execute(CommonBusinessBase engine, AbstractParamEntity entity, string json);

        /// <summary>
        /// Holds the concrete subclass's type name and prefixes each message written through
        /// WriteLog(string).
        /// </summary>
        private string mLogLabel;

        /// <summary>
        /// Consulted only when REST security is enabled and the X-VisionSource data is absent;
        /// returning false makes CheckRESTSecurityOnItem throw RestServiceSecurityException.
        /// </summary>
        protected abstract bool CheckRESTSecurityOnItemCore(string itemName);

        public RestParamEngineBase(int idTenant, string dbSource, string user, string password, ILogHelper log = null)
            : base(idTenant, dbSource, user, password, null)
        {
            // GetType gives the runtime type, so the log label names the derived class, not this
            // base class.
            mLogLabel = GetType().Name;
        }

        public RestParamEngineBase(UserContext context, ILogHelper log = null)
            : base(context, null)
        {
            mLogLabel = GetType().Name;
        }

        #region Read

        /// <summary>
        /// Example: {"ParamQualifiedName":"Ns.MyParam, MyAsm","Year":2} resolves Ns.MyParam, checks
        /// that it derives from GenericParamEntity and deserializes the whole string as that type.
        /// </summary>
        public string Read(string itemName, string paramEntity)
        {
            try
            {
                // Login and the security check run before the payload is parsed, in the same order
                // as in Execute.
                Login();
                CheckRESTSecurityOnItem(itemName);
                GenericParamEntity pentity = null;

                if (!string.IsNullOrEmpty(paramEntity))
                {
                    JObject jParamEntity = JObject.Parse(paramEntity);
                    if (jParamEntity.ContainsKey("ParamQualifiedName"))
                    {
                        string paramQN = jParamEntity["ParamQualifiedName"].Value<string>();
                        if (paramQN != null && !string.IsNullOrEmpty(paramQN))
                        {
                            // Type.GetType returns null for a name it cannot resolve, so an
                            // unknown name and a type outside GenericParamEntity both end in the
                            // same exception.
                            Type paramType = Type.GetType(paramQN);
                            if (paramType == null || !typeof(GenericParamEntity).IsAssignableFrom(paramType))
                            {
                                throw new Exception("L'entità fornita in input deve ereditare da GenericParamEntity");
                            }

                            JsonHelperOptions options = new JsonHelperOptions() { ForceRestResolver = true, };
                            // Deserialize is generic, so it is invoked through reflection with the
                            // resolved type as its type argument; the cast gives null when the
                            // result is not a GenericParamEntity.
                            GenericParamEntity tmp = TypeHelper.InvokeStaticGenericMethod(typeof(JsonHelper), "Deserialize", paramType, new object[] { paramEntity, options }) as GenericParamEntity;
                            if (tmp != null)
                            {
                                pentity = tmp;
                            }
                            else
                            {
                                throw new Exception("L'entità fornita in input deve ereditare da GenericParamEntity");
                            }
                        }
                    }
                }

                // Any exception from parsing, ReadCore or serialization is logged in full and
                // rethrown with its original stack trace.
                return JsonHelper.Serialize(ReadCore(itemName, pentity));
            }
            catch (Exception ex)
            {
                WriteLog(ExceptionHelper.ToString(ex));
                throw;
            }
        }

        #endregion Read

        #region Execute

        public string Execute(string itemName, string json)
        {
            DateTime start = DateTime.Now;
            try
            {
                WriteLog("Inizio", LogLevel.Info);
                Login();
                CheckRESTSecurityOnItem(itemName);

                // The menu item config supplies the command timeout, the entity type used for
                // sorting and the manager type used during ApplyChangesWithManager.
                var menuConfig = AppConfig.GetMenuItem(itemName);
                SetCommandTimeout(menuConfig);

                // start is replaced by what WriteElapsedToLog returns after each stage.
                start = WriteElapsedToLog(start);

                WriteLog("json ordinato", LogLevel.Info);
                JObject jsonObj = JObject.Parse(json);
                // With no card order for the item the object keeps its property order and only
                // excluded properties are removed.
                jsonObj = SortJsonProperties(itemName, jsonObj, menuConfig.EntityQualifiedName);
                WriteLog(JsonHelper.Serialize(jsonObj), LogLevel.Detail);

                start = WriteElapsedToLog(start);

                var engine = this.CreateEngine(itemName);

                // Execute does not wait for this thread, so it can still be running while the
                // entity is read.
                StartUIContextThread();

                WriteLog("---------------------------------- Entity read ----------------------------------");
                // Order matters: the entity must be read before the JSON changes are applied to
                // it, and both must finish before Execute runs.
                var entity = ExecuteRead(engine);
                WriteLog("---------------------------------- Apply Changes ----------------------------------");
                ApplyChangesWithManager(entity, json, menuConfig);
                WriteLog("---------------------------------- Execute ----------------------------------");

                var result = Execute(engine, entity, json);
                // ProcessResultEntity receives both the result and the modified entity before the
                // result is serialized.
                ProcessResultEntity(result, entity);

                WriteLog("-------------------------------------- End --------------------------------------");

                return SerializeResultEntity(result);
            }
            catch (Exception ex)
            {
                WriteLog(ExceptionHelper.ToString(ex));
                throw;
            }
            finally
            {
                // Runs on success and on failure; the file name is the item name with invalid
                // file-name characters turned into underscores plus a GUID, e.g. "a/b" gives
                // "a_b_<guid>.txt", and a null item name gives "_<guid>.txt".
                if (ic is Engines.RestLog)
                {
                    ((Engines.RestLog)ic).SaveToFile(Path.Combine(ConfigurationManager.AppSettings["RestLogLocation"], string.Format("{0}_{1}.txt", string.Join("_", (itemName ?? string.Empty).Split(Path.GetInvalidFileNameChars())), Guid.NewGuid())));
                }
            }
        }

        /// <summary>
        /// Overridable so a subclass can change how the ResultEntity is written back to the caller.
        /// </summary>
        protected virtual string SerializeResultEntity(ResultEntity result)
        {
            return JsonHelper.Serialize(result);
        }

        #endregion Execute

        #region Helper

        protected void CheckRESTSecurityOnItem(string itemName)
        {
            // Controllo se esiste l'XVisionSource nell'intestazione,
            // se si son dentro nell'ExecutePipeline nativo di Vision
            if (UserContext.Current.ExistData("X-VisionSource"))
                return;

            // When REST security is disabled no item-level check is made.
            if (IsRestSecurityEnabled() && !CheckRESTSecurityOnItemCore(itemName))
                throw new RestServiceSecurityException();
        }

        protected void SetCommandTimeout(MenuItemConfig menuConfig)
        {
            // A zero or negative CommandTimeout leaves the current database command timeout
            // unchanged.
            if (menuConfig.CommandTimeout > 0)
                UserContext.Current.DatabaseInfo.CommandTimeOut = menuConfig.CommandTimeout;
        }

        protected void WriteLog(string msg)
        {
            // Does nothing when there is no log helper; a message "Inizio" from MyEngine on thread
            // 7 becomes "(MyEngine Tid:7 Inizio".
            if (ic != null)
                ic.Write(string.Format("({0} Tid:{1} {2}", mLogLabel, Thread.CurrentThread.ManagedThreadId, msg));
        }

        /// <summary>
        /// The thread only logs its id and hands the current log helper to UIContext.Current;
        /// Execute ignores the returned thread.
        /// </summary>
        protected Thread StartUIContextThread()
        {
            Thread curThread;
            var thread = curThread = new Thread(() =>
            {
                WriteLog(string.Format("(UIContext.Current Tid:{0}) {1}", Thread.CurrentThread.ManagedThreadId, "ctor"));
                UIContext.Current.Log = ic;
            });
            thread.Start();

            return curThread;
        }

        /// <summary>
        /// Walks the raw JSON token by token instead of deserializing it, so each value is set on
        /// the live entity. StartObject descends into a nested object and EndObject returns to its
        /// parent. The three manual-reset handles are shared between the manager simulator and the
        /// property setters.
        /// </summary>
        protected void ApplyChangesWithManager(AbstractParamEntity entity, string json, MenuItemConfig menuConfig)
        {
            EventWaitHandle ewAllDataCompeted = new EventWaitHandle(false, EventResetMode.ManualReset);
            EventWaitHandle ewMasterDataChanged = new EventWaitHandle(false, EventResetMode.ManualReset);
            EventWaitHandle ewhDataSlaveChanged = new EventWaitHandle(false, EventResetMode.ManualReset);

            // Gives the manager simulator a way to report an exception back to this engine.
            Action<Exception> seltLastException = SetLastException;

            var managerQN = ReadManagerQN(menuConfig);
            // Created from an assembly-qualified name string through TypeHelper, so this code has
            // no compile-time reference to the simulator type; its Dispose is also invoked by
            // reflection once the walk ends.
            var managerSymulator = TypeHelper.Create("Pellarex.EstroAF.Core.ManagerSymulator, UIComponentModel",
                managerQN, entity, new MinoTroFactory(), ewAllDataCompeted, ewMasterDataChanged,
                ewhDataSlaveChanged, menuConfig, seltLastException, ic);

            var reader = new JsonTextReader(new StringReader(json));

            // The walk starts on the root entity; deeper levels are entered through SetSubEntity.
            WorkingObjectWithManager workingObject = CreateWorkingObjectWithManager(entity, ewAllDataCompeted);
            // Set at every PropertyName token, so the values of a property the working object does
            // not accept are dropped until the next property name.
            bool skipProperty = false;

            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        #region StartObject
                        object objInstance = workingObject.GetPropertyValue();
                        if (objInstance == null)
                        {
                            // An instance is created only for a concrete type with a public
                            // parameterless constructor; otherwise a null property stays null and
                            // the object is not entered.
                            if (workingObject.CurrentPropertyType != null
                                && !workingObject.CurrentPropertyType.IsAbstract
                                && workingObject.CurrentPropertyType.GetConstructors().Any(a => a.GetParameters().Length == 0))
                            {
                                WriteLog("Creazione istanza di tipo " + workingObject.CurrentPropertyType.Name);
                                objInstance = TypeHelper.Create(workingObject.CurrentPropertyType);
                                workingObject.SetCurrentProperty(workingObject.CurrentPropertyName);
                                workingObject.AssignInstance(objInstance);

                                // A freshly created nested entity is marked Modified so that it is
                                // treated as changed.
                                if (objInstance is IUpdatableEntity)
                                    ((IUpdatableEntity)objInstance).State = EntityState.Modified;
                            }
                        }

                        if (objInstance != null)
                        {
                            if (objInstance is IEntityDataInfo)
                            {
                                // A skipped object never reaches SetSubEntity, so its closing
                                // brace must be consumed here and not reach the EndObject case.
                                // Reading stops at the EndObject that closes it.
                                SkipSubObject(reader);
                            }
                            else if (objInstance is ExtensionsStorage)
                            {
                                // Extension data goes through DefineExtensionOnEntity, with the
                                // slave handle inside a sub-entity and the master handle at root
                                // level.
                                var extensionEntity = objInstance as ExtensionsStorage;
                                if (workingObject.IsSubEntity)
                                {
                                    DefineExtensionOnEntity(extensionEntity, reader, ewhDataSlaveChanged, ewAllDataCompeted);
                                }
                                else
                                {
                                    DefineExtensionOnEntity(extensionEntity, reader, ewMasterDataChanged, ewAllDataCompeted);
                                }
                            }
                            else
                                workingObject.SetSubEntity(objInstance);
                        }
                        #endregion
                        break;
                    case JsonToken.EndObject:
                        #region EndObject
                        workingObject.RestoreParentEntity();
                        #endregion
                        break;
                    case JsonToken.PropertyName:
                        #region PropertyName
                        // reader.Value is the JSON property name; SetCurrentProperty returns false
                        // when the name is not accepted.
                        skipProperty = !workingObject.SetCurrentProperty(reader.Value);
                        #endregion
                        break;
                    case JsonToken.Null:
                    case JsonToken.Boolean:
                    case JsonToken.Integer:
                    case JsonToken.Float:
                    case JsonToken.String:
                    case JsonToken.Date:
                        #region value
                        if (!skipProperty)
                        {
                            // A JSON null for a reference-type property is ignored, leaving the
                            // current value in place.
                            if (reader.TokenType == JsonToken.Null && workingObject.CurrentPropertyType.IsClass)
                                continue;

                            // These two keys are matched case-insensitively and configure the
                            // working object rather than being written to the entity.
                            if (workingObject.CurrentPropertyName.ToLower() == "ignoredefaultdata")
                            {
                                workingObject.IgnoreDefaultData = Convert.ToBoolean(reader.Value);
                            }
                            else if (workingObject.CurrentPropertyName.ToLower() == "forcedefaultdatalist")
                            {
                                workingObject.ForceDefaultDataList = SplitForceDefaultDataList(Convert.ToString(reader.Value));
                            }
                            else if (!workingObject.IsSubEntity)
                            {
                                SetMasterProperty(ewAllDataCompeted, ewMasterDataChanged, reader, workingObject);
                            }
                            else
                            {
                                SetSlaveProperty(ewAllDataCompeted, ewhDataSlaveChanged, reader, workingObject);
                            }
                        }
                        #endregion
                        break;
                    case JsonToken.StartArray:
                        #region Start Array
                        // Subclasses get the array first; when the hook returns true the default
                        // list handling below is skipped.
                        if (!ApplyChangesWithManagerOnStartArray(reader, workingObject, ewAllDataCompeted, ewhDataSlaveChanged))
                        {
                            var list = workingObject.GetList();
                            if (list == null)
                            {
                                WriteLog("Creazione lista di tipo " + workingObject.CurrentPropertyType.Name);
                                var info = workingObject.Properties.FirstOrDefault(a => a.Name == Convert.ToString(workingObject.CurrentPropertyName));
                                // A property type that does not implement IList cannot be filled,
                                // so the whole array is consumed and discarded.
                                if (!typeof(IList).IsAssignableFrom(workingObject.CurrentPropertyType))
                                {
                                    WriteLog("proprietà " + workingObject.CurrentPropertyName + ": Lista di tipo " + workingObject.CurrentPropertyType.Name + " non supporta " +
                                             "IList e verrà ignorata");
                                    SkipArray(reader);
                                    break;
                                }

                                // The new list is stored on the entity through its PropertyInfo,
                                // found by an exact name match.
                                list = (IList)Activator.CreateInstance(workingObject.CurrentPropertyType);
                                info.SetValue(workingObject.Entity, list);
                            }

                            // The list is cleared before rows are added, so the JSON array
                            // replaces the existing rows instead of merging with them.
                            ApplyChangesToListWithManager(reader, list, ewAllDataCompeted, ewhDataSlaveChanged);
                        }
                        #endregion
                        break;
                    case JsonToken.EndArray: break;
                    default:
                        break;
                }
            }

            // Called after the whole JSON has been read and before the simulator is disposed.
            OnApplyChangesWithManagerCompleted(managerSymulator, json);

            managerSymulator.GetType().GetMethod("Dispose").Invoke(managerSymulator, null);
        }

        protected virtual void OnApplyChangesWithManagerCompleted(object managerSym, string json)
        {
        }

        /// <summary>
        /// Default keeps the built-in array handling. An override that returns true leaves the main
        /// loop to continue from the reader's current position, so it decides how much of the array
        /// is consumed.
        /// </summary>
        internal virtual bool ApplyChangesWithManagerOnStartArray(JsonTextReader reader,
            WorkingObjectWithManager workingObject, EventWaitHandle ewAllDataChangedCompeted,
            EventWaitHandle ewhDataSlaveChanged)
        {
            return false;
        }

        /// <summary>
        /// Called with the object's StartObject already read, hence depth 1. For {"a":{"b":1}} the
        /// inner StartObject raises depth to 2, its EndObject lowers it to 1, and the outer
        /// EndObject reaches 0 and stops. Array tokens do not change depth.
        /// </summary>
        private void SkipSubObject(JsonTextReader reader)
        {
            int depth = 1;
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.StartObject)
                    depth++;
                else if (reader.TokenType == JsonToken.EndObject && --depth == 0)
                    break;
            }
        }

        internal WorkingObjectWithManager CreateWorkingObjectWithManager(object entity,
            EventWaitHandle ewhDataChangedFinished)
        {
            // The property list is taken from the runtime type, so members of derived entity types
            // are included.
            return new WorkingObjectWithManager { Entity = entity, Properties = entity.GetType().GetProperties(), ewhDataChangedFinished = ewhDataChangedFinished, Log = ic };
        }

        /// <summary>
        /// The row type comes from the list, and each JSON object is loaded whole as a JObject
        /// before a row is built from it.
        /// </summary>
        private void ApplyChangesToListWithManager(JsonTextReader reader, IList list,
            EventWaitHandle ewhDataChangedFinished,
            EventWaitHandle ewhDataSlaveChanged)
        {
            Type rowType = TypeHelper.GetRowType(list);
            WorkingObjectWithManager workingObject = null;
            list.Clear();
            while (reader.Read())
            {
                object instance;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        JObject jObj = JObject.Load(reader);
                        instance = TypeHelper.Create(rowType.AssemblyQualifiedName);

                        // Objects whose row type is not an AbstractBindableEntity are read and
                        // discarded without being added.
                        if (instance is AbstractBindableEntity)
                        {
                            list.Add((AbstractBindableEntity)instance);
                            //nella lista di solito non arriva State = 2 quindi lo forcemmo
                            if (instance is IUpdatableEntity)
                            {
                                ((IUpdatableEntity)instance).State = EntityState.Modified;
                            }

                            workingObject = CreateWorkingObjectWithManager(instance, ewhDataChangedFinished);

                            // Every property except State is applied first and State last, so a
                            // State sent in the JSON overrides the forced Modified after all other
                            // setters have run.
                            var norStateProperties = jObj.Properties().Where(a => a.Name != "State");
                            foreach (var jProp in norStateProperties)
                            {
                                if (jProp.Name.ToLower() == "ignoredefaultdata")
                                {
                                    // The mere presence of the ignoredefaultdata key turns the
                                    // flag on for this row, whatever its value; it is reset after
                                    // the row.
                                    workingObject.IgnoreDefaultData = true;
                                }
                                else if (workingObject.SetCurrentProperty(jProp.Name))
                                {
                                    // A JSON null for a reference-type property is skipped, as in
                                    // the main walk.
                                    if (jProp.Type == JTokenType.Property && jProp.Value.Type == JTokenType.Null && workingObject.CurrentPropertyType.IsClass)
                                        continue;

                                    workingObject.SetPropertyValue(jProp.Value.ToObject<object>());
                                }
                            }

                            var stateJProp = jObj.Properties().FirstOrDefault(a => a.Name == "State");
                            if (stateJProp != null && workingObject.SetCurrentProperty(stateJProp.Name))
                            {
                                workingObject.SetPropertyValue(stateJProp.Value.ToObject<object>());
                            }

                            workingObject.IgnoreDefaultData = false;
                        }

                        break;
                    case JsonToken.EndObject:
                        instance = null;
                        workingObject = null;
                        break;
                    case JsonToken.StartArray:
                        // Arrays nested directly inside the list are rejected.
                        throw new NotSupportedException();
                    case JsonToken.EndArray:
                        // Returning at the list's EndArray lets the caller's loop continue with
                        // the token after the array.
                        return;
                }
            }
        }

        private void SlaveItemDeleted(object managerSymulator, string slaveName, AbstractBindableEntity item)
        {
            managerSymulator.GetType().GetMethod("AfterDelete").Invoke(managerSymulator, new object[] { slaveName, item });
        }

        /// <summary>
        /// An override config with a manager name wins; otherwise SetManagerWindowSDK is asked, and
        /// only if it gives nothing is the name derived from the UI type. The UI qualified name
        /// must contain a comma, or parts[1] does not exist.
        /// </summary>
        private string ReadManagerQN(MenuItemConfig menuConfig)
        {
            if (menuConfig.IsOverride && !string.IsNullOrEmpty(menuConfig.ManagerQualifiedName))
            {
                return menuConfig.ManagerQualifiedName;
            }

            string uiTypeQN = menuConfig.UIQualifiedName;
            string managerQN = SetManagerWindowSDK(menuConfig);

            if (string.IsNullOrEmpty(managerQN))
            {
                var parts = uiTypeQN.Split(',');
                // Example: "Ns.OrdersUI, OrdersAsm" gives "Ns.OrdersUIManager, OrdersAsmManager".
                managerQN = parts[0] + "Manager," + parts[1] + "Manager";

                if (Type.GetType(managerQN) == null)
                {
                    // Example: "ExtensionUI.Foo, ExtensionUI.Bar" gives
                    // "ExtensionManager.FooManager,  ExtensionManager.Bar" when the first guess
                    // cannot be resolved.
                    if (parts[0].StartsWith("ExtensionUI."))
                    {
                        managerQN = parts[0].Replace("ExtensionUI", "ExtensionManager") + "Manager, " + parts[1].Replace("ExtensionUI", "ExtensionManager");
                    }
                    // For an automatic item an unresolved name falls back to the generic
                    // UIManagerBase, replacing any extension guess.
                    if (menuConfig.IsAuto)
                    {
                        managerQN = "Pellarex.EstroAF.UIManagerBase, UIComponentModel";
                    }
                }
            }

            return managerQN;
        }

        #endregion Helper

        #region Services

        /// <summary>
        /// Final order: plain card properties first, then JSON properties the card does not list in
        /// their original order, then rebuilt slaves in rebuild order, then the "!"-marked
        /// properties. Example: card Name, Code, slave Rows and "!Total" on
        /// {Total,Rows,Code,Name,Note} gives Name, Code, Note, Rows, Total.
        /// </summary>
        protected JObject SortJsonProperties(string itemName, JObject json, string entityQualifiedName)
        {
            // When a card order exists the entity type must resolve, because its properties are
            // read below.
            var entityType = Type.GetType(entityQualifiedName);

            var cardOrders = AppConfig.GetRestCardPropertyOrder(itemName);
            var cardExcluded = AppConfig.GetRestCardPropertyExcluded(itemName);

            if (cardOrders.Count == 0)
            {
                RemovePropertyToExclude(cardExcluded, json);
                SetIgnoreDefaultDataAtFistPosition(json);
                SetForceDefaultDataListAtFirstPosition(json);
                return json;
            }

            var jsonPropsInclusion = json.Properties().Select(a => new PropInfoInclusion { Included = false, PropName = a.Name }).ToList();

            JObject jobjOrdered = new JObject();

            // Plain properties have no slave name and no "!" prefix; every other card entry starts
            // as a slave entry.
            List<RestUserPropertyOrder> pocoProperties = cardOrders.Where(a => string.IsNullOrEmpty(a.SlaveName) && !a.PropertyName.StartsWith("!")).ToList();
            List<RestUserPropertyOrder> slaveProperties = cardOrders.Except(pocoProperties).ToList();

            pocoProperties = ApplyUserPropertyOrder(json, pocoProperties, null);

            foreach (var cardProp in pocoProperties)
            {
                // Matching is case-insensitive, but the output keeps the casing used in the JSON.
                var prop = jsonPropsInclusion.FirstOrDefault(a => a.PropName.ToLower() == cardProp.PropertyName.ToLower());
                if (prop != null)
                {
                    jobjOrdered.Add(prop.PropName, json[prop.PropName]);
                    prop.Included = true;
                }
            }

            // A "!" prefix marks a property that is moved to the very end; it is removed from the
            // slave list so it is not treated as a slave.
            var changeProperties = cardOrders.Where(a => a.PropertyName.StartsWith("!")).ToList();
            foreach (var changeProperty in changeProperties)
            {
                slaveProperties.Remove(changeProperty);
            }
            slaveProperties = slaveProperties.OrderBy(a => a.NrRiga).ToList();

            List<string> namesOfTheRebuiltSlaves = new List<string>();
            // Candidate slaves are non-string properties that are enumerable (one-to-many) or
            // IUpdatableEntity (one-to-one).
            var slaves = entityType.GetProperties().Where(a => a.PropertyType != typeof(string)
                                                      && (typeof(IEnumerable).IsAssignableFrom(a.PropertyType)
                                                          || typeof(IUpdatableEntity).IsAssignableFrom(a.PropertyType))).ToList();

            foreach (var cardProp in slaveProperties)
            {
                var info = slaves.FirstOrDefault(a => a.Name.ToLower() == cardProp.SlaveName.ToLower());

                // The jobjOrdered check ensures that a slave named by several card rows is rebuilt
                // only once.
                if (info != null && jobjOrdered[cardProp.SlaveName] == null)
                {
                    if (typeof(IEnumerable).IsAssignableFrom(info.PropertyType))
                    {
                        var jArray = json[cardProp.SlaveName] as JArray;
                        if (jArray != null)
                        {
                            var sortedSon = SortSlave1N(slaveProperties, cardProp, jArray);
                            jobjOrdered.Add(cardProp.SlaveName, sortedSon);
                            jsonPropsInclusion.FirstOrDefault(a => a.PropName.ToLower() == cardProp.SlaveName.ToLower()).Included = true;
                            namesOfTheRebuiltSlaves.Add(cardProp.SlaveName);
                        }
                    }
                    else if (jsonPropsInclusion.Any(a => a.PropName.ToLower() == cardProp.SlaveName.ToLower()))
                    {
                        var sortedSon = SortSlave11(json, slaveProperties, cardProp);
                        jobjOrdered.Add(cardProp.SlaveName, sortedSon);
                        jsonPropsInclusion.FirstOrDefault(a => a.PropName.ToLower() == cardProp.SlaveName.ToLower()).Included = true;
                        namesOfTheRebuiltSlaves.Add(cardProp.SlaveName);
                    }
                }
            }

            // Properties not named by the card are kept, in the order they had in the JSON.
            foreach (var prop in jsonPropsInclusion.Where(a => !a.Included))
            {
                jobjOrdered.Add(prop.PropName, json[prop.PropName]);
                prop.Included = true;
            }

            RemovePropertyToExclude(cardExcluded, jobjOrdered);
            SetIgnoreDefaultDataAtFistPosition(jobjOrdered);
            SetForceDefaultDataListAtFirstPosition(jobjOrdered);

            // Moving each rebuilt slave to the end places all slaves after the plain properties.
            foreach (var rebuiltSlaveName in namesOfTheRebuiltSlaves)
            {
                var jProp = jobjOrdered.Property(rebuiltSlaveName);
                if (jProp != null)
                {
                    jProp.Remove();
                    jobjOrdered.Add(jProp);
                }
            }

            foreach (var changeProperty in changeProperties)
            {
                // The "!" is dropped to find the real property name.
                string name = changeProperty.PropertyName.Substring(1);
                var jProp = jobjOrdered.Property(name);
                if (jProp != null)
                {
                    jProp.Remove();
                    jobjOrdered.Add(jProp);
                }
            }

            return jobjOrdered;
        }

        /// <summary>
        /// Snapshot of the keys, because new keys are added to result.Data inside the loop; those
        /// added keys are not visited.
        /// </summary>
        protected void SetTempTablesFromResultToEntity(AbstractParamEntity entity, ResultEntity result)
        {
            foreach (string resultKey in result.Data.Keys.ToList())
            {
                var pagedData = result.Data[resultKey] as IPagedData;

                if (pagedData != null)
                {
                    //Se la TempTable possiede il campo IsSelected , per lavorare in REST settiamo a true il campo di tutte le righe
                    //siccome in questo servizio non abbiamo un json di input in cui la prop IsSelected non viene serializzata
                    if (pagedData.ListItemType.GetProperties().Any(a => typeof(TempTableColumnIsSelected).IsAssignableFrom(a.PropertyType)))
                    {
                        // Rows are selected only when the row type has an IsSelected-style column.
                        TempTableEngine.SelectAll(pagedData, null);
                        TempTableEngine.Refresh(pagedData);
                    }

                    // Example: key "Orders" adds "Orders_TableName" and "Orders_RowType" to the
                    // result.
                    string tableName = string.Format("{0}_TableName", resultKey);
                    string rowType = string.Format("{0}_RowType", resultKey);
                    result.Data[tableName] = pagedData.TableName;
                    result.Data[rowType] = pagedData.ListItemType.AssemblyQualifiedName;
                }
                else
                {
                    var pagedData1N = result.Data[resultKey] as IPagedData1N;

                    if (pagedData1N != null)
                    {
                        // Master and slave are selected separately, but one refresh on the
                        // combined data covers both.
                        bool needRefresh = false;
                        if (pagedData1N.Master.ListItemType.GetProperties().Any(a => typeof(TempTableColumnIsSelected).IsAssignableFrom(a.PropertyType)))
                        {
                            TempTableEngine.SelectAll(pagedData1N.Master, null);
                            needRefresh = true;
                        }

                        string tableName = string.Format("{0}_Master_TableName", resultKey);
                        string rowType = string.Format("{0}_Master_RowType", resultKey);
                        result.Data[tableName] = pagedData1N.Master.TableName;
                        result.Data[rowType] = pagedData1N.Master.ListItemType.AssemblyQualifiedName;

                        if (pagedData1N.Slave.ListItemType.GetProperties().Any(a => typeof(TempTableColumnIsSelected).IsAssignableFrom(a.PropertyType)))
                        {
                            TempTableEngine.SelectAll(pagedData1N.Slave, null);
                            needRefresh = true;
                        }

                        tableName = string.Format("{0}_Slave_TableName", resultKey);
                        rowType = string.Format("{0}_Slave_RowType", resultKey);
                        result.Data[tableName] = pagedData1N.Slave.TableName;
                        result.Data[rowType] = pagedData1N.Slave.ListItemType.AssemblyQualifiedName;

                        if (needRefresh)
                            TempTableEngine.Refresh(pagedData1N);
                    }
                    else
                    {
                        IList readOnlyList = result.Data[resultKey] as IList;
                        // Only generic lists are handled, and the row type is read from the first
                        // generic argument.
                        if (readOnlyList != null && readOnlyList != null && readOnlyList.GetType().IsGenericType)
                        {
                            var genericArgType = readOnlyList.GetType().GetGenericArguments()[0];
                            var prop = genericArgType.GetProperties().FirstOrDefault(a => typeof(TempTableColumnIsSelected).IsAssignableFrom(a.PropertyType));
                            if (prop != null)
                            {
                                foreach (var item in readOnlyList)
                                {
                                    IUpdatableEntity row = item as IUpdatableEntity;
                                    // Deleted rows keep their selection value; rows that are not
                                    // IUpdatableEntity are always selected.
                                    if (row == null || row.State != EntityState.Deleted)
                                        prop.SetValue(item, TempTableColumnIsSelected.Selected);
                                }

                                // The key is removed and added again with the same list instance.
                                result.Data.Remove(resultKey);
                                result.Data.Add(resultKey, readOnlyList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies every result value into the entity property with exactly the same name; keys
        /// without a matching property, such as the added _TableName keys, are usually ignored.
        /// </summary>
        protected void PropagateResultEntity(AbstractParamEntity entity, ResultEntity result)
        {
            List<PropertyInfo> entityProperties = entity.GetType().GetProperties().ToList();

            foreach (var resultKey in result.Data.Keys)
            {
                PropertyInfo propInfo = entityProperties.FirstOrDefault(a => a.Name == resultKey);

                if (propInfo != null)
                {
                    // PropertyInfo.SetValue throws when the result value does not fit the property
                    // type.
                    propInfo.SetValue(entity, result.Data[resultKey]);
                }
            }
        }

        /// <summary>
        /// Runs actions in order, feeding each result into the entity before the next one. Example:
        /// ["A","B"] runs A, copies its result, recurses on ["B"], runs B and returns B's result.
        /// An empty array throws NotSupportedException.
        /// </summary>
        protected ResultEntity CallActions(string[] actions, AbstractParamEntity entity, CommonBusinessBase engine)
        {
            if (actions.Count() > 0)
            {
                string action = actions.First();
                ResultEntity result = ExecuteActionCore(action, engine);

                SetTempTablesFromResultToEntity(entity, result);
                PropagateResultEntity(entity, result);

                string[] newActions = actions.Skip(1).ToArray();

                if (newActions.Length > 0)
                {
                    return CallActions(newActions, entity, engine);
                }
                else
                {
                    return result;
                }
            }
            else
            {
                throw new NotSupportedException("no action");
            }
        }

        /// <summary>
        /// Runs one named action on the engine; CallActions supplies the name and handles the
        /// result.
        /// </summary>
        protected abstract ResultEntity ExecuteActionCore(string action, CommonBusinessBase engine);

        #endregion Services
    }
}
