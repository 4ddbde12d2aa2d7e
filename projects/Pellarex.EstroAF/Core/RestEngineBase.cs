/*
 * Feeds JSON values into entity properties and extension storages, then reshapes entity JSON for
 * REST output. On input, SetMasterProperty, SetSlaveProperty and DefineExtensionOnEntity share one
 * handshake: reset a "data changed" handle, write the value, wait up to 20 ms for that handle, and
 * if it fires, wait with no limit on an "all changes completed" handle and rethrow any exception
 * stored through SetLastException. On output, ProcessResultEntity renames auto-named keys,
 * RemovePropertyToExclude strips properties, and the Sort and AtFirstPosition methods reorder
 * properties from a user order list, which ApplyUserPropertyOrder can override per object. Login
 * only acts for instances built with credentials.
 */
using Pellarex.EstroAF.Engines;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Web;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Base class for REST engines; derived engines drive the property setters and must signal the
    /// two event handles from their change handlers for the waits to end early.
    /// </summary>
    public class RestEngineBase
    {
        private int mIdTenant;
        private string mUser;
        private string mPassowrd;
        private string mDbSource;
        /// <summary>
        /// True for instances built from credentials and false for instances built from a
        /// UserContext, so Login only contacts CoreEngine in the first case.
        /// </summary>
        private bool mDoLogin = true;
        /// <summary>
        /// Written by SetLastException from change handlers and read and cleared by
        /// ThrowLastExceptionIfAny once the completion handle is signalled.
        /// </summary>
        protected Exception mLastException;
        protected ILogHelper ic;

        /// <summary>
        /// Stores credentials only; no login happens until a derived class calls Login.
        /// </summary>
        public RestEngineBase(int idTenant, string dbSource, string user, string password, ILogHelper log = null)
        {
            mIdTenant = idTenant;
            mUser = user;
            mPassowrd = password;
            mDbSource = dbSource;
            mDoLogin = true;
            this.ic = log;
        }

        /// <summary>
        /// Builds an engine that never logs in; the log passed here is kept unless the
        /// RESTLogLocation setting is non-empty.
        /// </summary>
        public RestEngineBase(UserContext context, ILogHelper log = null)
        {
            mDoLogin = false;
            this.ic = log;
            InitLogInRestLogLocation();
        }

        /// <summary>
        /// A non-empty RESTLogLocation setting replaces any logger given to the constructor with an
        /// enabled RestLog.
        /// </summary>
        private void InitLogInRestLogLocation()
        {
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["RESTLogLocation"]))
            {
                ic = new RestLog();
                ic.Enable = true;
            }
        }


        /// <summary>
        /// The password is passed through Base64Helper.Encrypt before CoreEngine.Login, and any
        /// failure is rethrown as RectClientLoginException with the original as inner exception.
        /// </summary>
        protected void Login()
        {
            if (mDoLogin)
            {
                try
                {
                    CoreEngine c = new CoreEngine();
                    c.Login(mIdTenant, mUser, Base64Helper.Encrypt(mPassowrd), mDbSource);
                }
                catch (Exception ex)
                {
                    throw new RectClientLoginException("Errore di login", ex);
                }
            }
        }


        /// <summary>
        /// Derived engines can override this to serialize with a different contract resolver; the
        /// default is RestPropertyResolver.
        /// </summary>
        protected virtual DefaultContractResolver GetJSONPropertiesResolver()
        {
            return new RestPropertyResolver();
        }

        /// <summary>
        /// Security stays on unless RESTEnableSecurity is exactly "false"; a missing, empty or
        /// "False" value leaves it enabled, since the comparison is case-sensitive.
        /// </summary>
        protected bool IsRestSecurityEnabled()
        {
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["RESTEnableSecurity"]) && ConfigurationManager.AppSettings["RESTEnableSecurity"] == "false")
                return false;
            else return true;
        }


        /// <summary>
        /// Loads the whole JSON object at the reader's current position, which advances the reader
        /// past it, before applying it.
        /// </summary>
        protected void DefineExtensionOnEntity(ExtensionsStorage extStorage
                            , JsonTextReader reader
                            , EventWaitHandle ewhDataSlaveChanged
                            , EventWaitHandle ewhDataChangedFinished)
        {
            JObject jsonExt = JObject.Load(reader);
            DefineExtensionOnEntity(extStorage, jsonExt, ewhDataSlaveChanged, ewhDataChangedFinished);
        }

        /// <summary>
        /// Applies only JSON properties whose name is in the storage and has a definition; others
        /// are ignored. Each value is converted by the lowercased CLR name of the column type, and
        /// a JSON null becomes DBHelper's default for that type. Example: an Int32 column with 5
        /// gives int 5, with null gives GetDefaultValue(DataType.Int). A column type outside the
        /// six cases leaves value null, which is still passed to SetExtensionProperty.
        /// </summary>
        protected void DefineExtensionOnEntity(ExtensionsStorage extStorage
                            , JObject jsonExtObject
                            , EventWaitHandle ewhDataSlaveChanged
                            , EventWaitHandle ewhDataChangedFinished)
        {
            if (extStorage != null)
            {
                foreach (var jProp in jsonExtObject.Properties())
                {
                    if (extStorage.Contains(jProp.Name))
                    {
                        var fieldDef = extStorage.Definitions.FirstOrDefault(a => a.Name == jProp.Name);
                        if (fieldDef != null)
                        {
                            object value = null;
                            switch (fieldDef.ColumnType.Name.ToLower())
                            {
                                case "string":
                                    value = jProp.Value.Type != JTokenType.Null ? jProp.Value.Value<string>() : DBHelper.GetDefaultValue(DataType.String);
                                    break;
                                case "datetime":
                                    value = jProp.Value.Type != JTokenType.Null ? jProp.Value.Value<DateTime>() : DBHelper.GetDefaultValue(DataType.Date);
                                    break;
                                case "boolean":
                                    value = jProp.Value.Type != JTokenType.Null ? jProp.Value.Value<bool>() : DBHelper.GetDefaultValue(DataType.Boolean);
                                    break;
                                case "int32":
                                    value = jProp.Value.Type != JTokenType.Null ? jProp.Value.Value<int>() : DBHelper.GetDefaultValue(DataType.Int);
                                    break;
                                case "double":
                                    value = jProp.Value.Type != JTokenType.Null ? jProp.Value.Value<double>() : DBHelper.GetDefaultValue(DataType.Double);
                                    break;
                                case "decimal":
                                    value = jProp.Value.Type != JTokenType.Null ? jProp.Value.Value<decimal>() : DBHelper.GetDefaultValue(DataType.Decimal);
                                    break;
                            }
                            // Each property goes through the full wait handshake in turn, so the
                            // next property is only written after the previous one's change
                            // handling has finished or timed out.
                            SetExtensionProperty(extStorage, jProp.Name, value, ewhDataSlaveChanged, ewhDataChangedFinished);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Values are compared as strings, so int 5 and "5" count as equal and nothing is written
        /// or awaited. When they differ, the value is written and the same 20 ms wait and
        /// completion wait as SetPropertyCore follow.
        /// </summary>
        protected void SetExtensionProperty(ExtensionsStorage extStorage, string name, object value, EventWaitHandle ewhDataChanged, EventWaitHandle ewAllDataChangedCompeted)
        {
            // Reset before writing, so a signal left over from an earlier change is not taken as
            // the answer to this one.
            ewhDataChanged.Reset();
            if (Convert.ToString(extStorage[name]) != Convert.ToString(value))
            {
                extStorage[name] = value;
                int timeout = 20;
                WriteLog("****************  Extensions." + name + " ****************");
                WriteLog(string.Format("-> attesa OnDataChanged/OnDataSlaveChanged  (timeout {0}ms)", timeout));
                // If no handler signals within 20 ms, the write is treated as not having triggered
                // change handling and the method returns after logging a warning.
                if (ewhDataChanged.WaitOne(timeout))
                {
                    // dopo la chiamata a SetPropertyValue esiste la possibilità che sia stato chiamato il mio wrapper OnDataChanged
                    // In questo caso devo aspettare che termini la chiamata a OnAllDataChangeCompleted di EntityManager per avere i valori aggiornati sull'oggetto             
                    WriteLog("----> Attesa AllDataChangedCompeted");
                    // Waits with no timeout, so the handler must always set this handle once it
                    // has signalled the first one; the reset afterwards makes the next write wait
                    // for a fresh completion.
                    ewAllDataChangedCompeted.WaitOne();
                    ewAllDataChangedCompeted.Reset();
                    // An exception raised inside the change handler surfaces here, on the thread
                    // that wrote the value.
                    ThrowLastExceptionIfAny();
                }
                else
                {
                    WriteLog("Timeout - non è arrivato OnDataChanged/OnDataSlaveChanged", LogLevel.Warning);
                    // quando il valore è uguale cioè non ci sono stati cambiamenti non scatta l'evento OnDataChanged ma OnDataPropertyChanged
                }
                WriteLog("**************** FINE Extensions." + name + " ****************");
            }
        }

        /// <summary>
        /// Non-error messages are prefixed with the managed thread id so interleaved handler and
        /// engine logs can be told apart; nothing is written when no logger is set.
        /// </summary>
        protected void WriteLog(string msg, LogLevel logLevel = LogLevel.Info)
        {
            if (logLevel == LogLevel.Error || logLevel == LogLevel.Error)
                ic?.Write(msg, logLevel);
            else
                ic?.Write($"(RestEngine Tid:{System.Threading.Thread.CurrentThread.ManagedThreadId}) {msg}", logLevel);
        }

        /// <summary>
        /// Meant to be called from change handlers so the exception is rethrown by the thread
        /// waiting in the property setters.
        /// </summary>
        protected void SetLastException(Exception ex)
        {
            mLastException = ex;
        }

        /// <summary>
        /// The field is cleared before throwing, so each stored exception is thrown once;
        /// ExceptionDispatchInfo keeps its original stack trace.
        /// </summary>
        protected void ThrowLastExceptionIfAny()
        {
            // se è avvenuta una eccezione nel wrapper dell'EntityManager, dovuta alla valorizzazione della prop, questa viene gestita.
            // Per non dovere modificare l'EntityManager principale.
            if (mLastException != null)
            {
                Exception ex = mLastException;
                mLastException = null;
                ExceptionDispatchInfo.Capture(ex).Throw();
            }
        }

        /// <summary>
        /// Writes the value through SetPropertyCore, using the working object's current property
        /// name for the log lines.
        /// </summary>
        internal void SetSlaveProperty(EventWaitHandle ewAllDataChangedCompeted
                                    , EventWaitHandle ewhDataSlaveChanged
                                    , object value
                                    , WorkingObjectWithManager workingObject)
        {
            string pName = workingObject.Entity.GetType().Name + "." + workingObject.CurrentPropertyName;
            SetPropertyCore(workingObject.CurrentPropertyName, ewAllDataChangedCompeted, ewhDataSlaveChanged, value, workingObject);
        }

        /// <summary>
        /// Uses the reader's current token value, so the reader must already be on the scalar token
        /// to apply.
        /// </summary>
        internal void SetSlaveProperty(EventWaitHandle ewhDataChangedFinished
                                        , EventWaitHandle ewhDataSlaveChanged
                                        , JsonTextReader reader
                                        , WorkingObjectWithManager workingObject)
        {
            SetSlaveProperty(ewhDataChangedFinished, ewhDataSlaveChanged, reader.Value, workingObject);
        }

        /// <summary>
        /// Change detection comes from SetPropertyValue's return value; when it reports no change,
        /// nothing is logged or awaited. Otherwise it follows the 20 ms signal and completion wait
        /// and logs the elapsed milliseconds.
        /// </summary>
        private void SetPropertyCore(string name
                                    , EventWaitHandle ewAllDataChangedCompeted
                                    , EventWaitHandle ewhDataChanged
                                    , object value
                                    , WorkingObjectWithManager workingObject)
        {
            // Taken before the handle reset so the final log covers the write and both waits.
            DateTime before = DateTime.Now;
            ewhDataChanged.Reset();
            bool valueChanged = workingObject.SetPropertyValue(value);
            if (valueChanged)
            {
                int timeout = 20;
                WriteLog("**************** " + name + " ****************");
                WriteLog(
                    string.Format("--> Attesa OnDataChanged/OnDataSlaveChanged (timeout {0}ms)", timeout)
                );

                // A timeout here is expected when the value matches the old one, because then only
                // OnDataPropertyChanged fires.
                if (ewhDataChanged.WaitOne(timeout))
                {
                    // Dopo la chiamata a SetPropertyValue esiste la possibilità che sia stato chiamato il mio wrapper OnDataChanged.
                    // In questo caso devo aspettare che termini la chiamata a OnAllDataChangeCompleted di EntityManager per avere i valori aggiornati sull'oggetto card             
                    WriteLog("----> Attesa AllDataChangedCompeted");
                    ewAllDataChangedCompeted.WaitOne();
                    ewAllDataChangedCompeted.Reset();
                    ThrowLastExceptionIfAny();
                }
                else
                {
                    WriteLog("Timeout - non è arrivato OnDataChanged/OnDataSlaveChanged", LogLevel.Warning);
                    //Quando il valore è uguale cioè non ci sono stati cambiamenti non scatta l'evento OnDataChanged ma OnDataPropertyChanged
                }
                WriteLog(String.Format("**************** FINE {0} {1} ms ****************", name, ((TimeSpan)DateTime.Now.Subtract(before)).TotalMilliseconds));
            }
        }

        /// <summary>
        /// Same flow as the slave setters, with the reader's current token value as the new value.
        /// </summary>
        internal void SetMasterProperty(EventWaitHandle ewAllDataChangedCompeted
                                        , EventWaitHandle ewhDataChanged
                                        , JsonTextReader reader
                                        , WorkingObjectWithManager workingObject)
        {
            SetPropertyCore(workingObject.CurrentPropertyName, ewAllDataChangedCompeted, ewhDataChanged, reader.Value, workingObject);
        }

        /// <summary>
        /// First drops entries whose string value starts with "##@@", then moves each value stored
        /// under an entity property's AutoProperty name to its PropertyName when the two names
        /// differ.
        /// </summary>
        protected void ProcessResultEntity(ResultEntity result, System.ComponentModel.ICustomTypeDescriptor entityTypeDesc)
        {
            //La proprietà AutoProperty ha la precedenza sul nome e non posso quindi modifcare la prop e ridarla, la devo cancellare e poi riscrivere la corretta

            //Cancello le proprietà con notazione di microservices
            //es: "##@@{\"m_t_value_0\": ",
            var dateTimeElement = result.Data.OfType<KeyValuePair<string, object>>()
                                                .Where(a => a.Value is string && ((string)a.Value).StartsWith("##@@")).ToList();
            // Removing by key from the prebuilt list avoids changing the dictionary while it is
            // enumerated.
            dateTimeElement.ForEach(a =>
            {
                result.Data.Remove(a.Key);
            });


            //Cerco le proprietà che hanno un autoname
            var allProperties = entityTypeDesc.GetProperties().OfType<FieldPropertyDescriptor>();

            // Keys are copied first because the loop adds and removes dictionary entries.
            var aggregateProp = result.Data.Keys.ToList();
            foreach (var key in aggregateProp)
            {
                // Keys are matched to AutoProperty ignoring case, but the read below uses
                // AutoProperty's exact casing.
                var propItem = allProperties.FirstOrDefault(a => a.AutoProperty.ToLower() == key.ToLower());
                if (propItem != null && propItem.AutoProperty != propItem.PropertyName)
                {
                    try
                    {
                        // A key matching only by case throws KeyNotFoundException here, which gets
                        // both property names attached before being rethrown.
                        result.Data[propItem.PropertyName] = result.Data[propItem.AutoProperty];
                        result.Data.Remove(key);
                    }
                    catch (KeyNotFoundException ex)
                    {
                        ex.AddInfo("PropertyName", propItem.PropertyName);
                        ex.AddInfo("AutoProperty", propItem.AutoProperty);
                        throw;
                    }
                }
            }

        }

        /// <summary>
        /// Null or empty gives an empty list; otherwise items are lowercased but not trimmed, so
        /// "A, B" yields "a" and " b".
        /// </summary>
        protected List<string> SplitForceDefaultDataList(string list)
        {
            if (string.IsNullOrEmpty(list))
                return new List<string>();
            return list.Split(',').Select(a => a.ToLower()).ToList();
        }

        /// <summary>
        /// Reads until the first EndArray token it meets and leaves the reader on it; at end of
        /// input it simply returns.
        /// </summary>
        protected void SkipArray(JsonTextReader reader)
        {
            try
            {
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.EndArray)
                        return;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the end time so callers can pass it as the start of the next measured step.
        /// </summary>
        protected DateTime WriteElapsedToLog(DateTime start)
        {
            DateTime end = DateTime.Now;
            WriteLog(string.Format("Elapsed time: {0} ms", end.Subtract(start).TotalMilliseconds));
            return end;

        }

        /// <summary>
        /// Groups exclusions by SlaveName, with null treated as top level. Top-level names are
        /// removed from json directly. For a named slave, an array has the names removed from each
        /// element, while an object gets a copy of its entries with SlaveName cleared and recurses.
        /// Example: {SlaveName "Rows", PropertyName "Price"} removes Price from every object in
        /// json["Rows"].
        /// </summary>
        protected void RemovePropertyToExclude(List<RestCardPropertyExcluded> excludePropertyList, JObject json)
        {

            foreach (var excludePropGroupItem in excludePropertyList.GroupBy(a => a.SlaveName ?? ""))
            {
                if (excludePropGroupItem.Key != "")
                {
                    // A slave name absent from json is skipped without error.
                    var jSlave = json[excludePropGroupItem.Key];
                    if (jSlave != null)
                    {
                        if (jSlave.Type == JTokenType.Array)
                            RemovePropertyToExclude(excludePropGroupItem.ToList(), (JArray)jSlave);
                        else
                        {
                            var list = excludePropertyList.Where(a => a.SlaveName == excludePropGroupItem.Key).ToList();
                            // The JSON round trip makes copies, so clearing SlaveName below does
                            // not change the caller's list.
                            List<RestCardPropertyExcluded> listNoSlave = JsonHelper.Deserialize<List<RestCardPropertyExcluded>>(JsonHelper.Serialize(list));
                            listNoSlave.ForEach(a =>
                            {
                                a.SlaveName = "";
                            });
                            RemovePropertyToExclude(listNoSlave, (JObject)jSlave);
                        }
                    }
                }
                // Rimuove la proprietà direttamente su un oggetto
                else
                {
                    foreach (var propItem in excludePropGroupItem.ToList())
                    {
                        json.Property(propItem.PropertyName)?.Remove();
                    }
                }
            }
        }

        /// <summary>
        /// Returns at once for a null array or an empty list; every array element must be a
        /// JObject, since the loop casts each one.
        /// </summary>
        protected void RemovePropertyToExclude(List<RestCardPropertyExcluded> excludePropertyList, JArray jsonList)
        {
            if ((jsonList == null) || (excludePropertyList.Count == 0))
                return;
            foreach (JObject jsonItem in jsonList)
            {
                foreach (var itemExcludedProp in excludePropertyList)
                {
                    jsonItem.Property(itemExcludedProp.PropertyName)?.Remove();
                }
            }
        }

        /// <summary>
        /// Moves the IgnoreDefaultData property to the front of the object, then recurses into each
        /// array-valued property other than slaves11, treating every element as an object.
        /// </summary>
        protected static void SetIgnoreDefaultDataAtFistPosition(JObject sortedJson)
        {
            // Property names are matched case-sensitively here; only the first match is moved.
            var propList = sortedJson.Children().Where(a => a.Type == JTokenType.Property && ((JProperty)a).Name == "IgnoreDefaultData");
            if (propList.Count() > 0)
            {
                if (propList.ElementAt(0) is JProperty myJProp)
                {
                    myJProp.Remove();
                    sortedJson.AddFirst(myJProp);
                }
            }

            // A JProperty has its value as its single child, so this selects properties whose
            // value is an array.
            var jsonProperties = from p in sortedJson.Children()
                                 where p.Type == JTokenType.Property && p.Children().Count() == 1 && p.Children().ElementAt(0).Type == JTokenType.Array
                                 select p;
            foreach (var item in jsonProperties)
            {
                if (!IsSlave11Property(item))
                {
                    var arrayItem = item.Children().ElementAt(0) as JArray;
                    if (arrayItem != null)
                    {
                        foreach (var slaveItem in arrayItem.Children())
                        {
                            SetIgnoreDefaultDataAtFistPosition((JObject)slaveItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares case-insensitively with "slaves11"; a token that is not a JProperty fails the
        /// cast and returns false.
        /// </summary>
        private static bool IsSlave11Property(JToken slave)
        {
            try
            {
                return ((JProperty)slave).Name.ToLower() == "slaves11";
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same as SetIgnoreDefaultDataAtFistPosition for ForceDefaultDataList, but it also
        /// recurses into properties whose value is a single object, not only into arrays.
        /// </summary>
        protected static void SetForceDefaultDataListAtFirstPosition(JObject sortedJson)
        {
            var propList = sortedJson.Children().Where(a => a.Type == JTokenType.Property && ((JProperty)a).Name == "ForceDefaultDataList");
            if (propList.Count() > 0)
            {
                if (propList.ElementAt(0) is JProperty myJProp)
                {
                    myJProp.Remove();
                    sortedJson.AddFirst(myJProp);
                }
            }
            var jsonProperties = from p in sortedJson.Children()
                                 where p.Type == JTokenType.Property
                                 select p;
            foreach (var item in jsonProperties)
            {
                if (!IsSlave11Property(item))
                {
                    var prop = (JProperty)item;
                    if (prop.Children().Count() == 1)
                    {
                        if (prop.Children().ElementAt(0).Type == JTokenType.Array)
                        {
                            if (item.Children().ElementAt(0) is JArray arrayItem)
                            {
                                foreach (var slaveItem in arrayItem.Children())
                                {
                                    SetForceDefaultDataListAtFirstPosition((JObject)slaveItem);
                                }
                            }
                        }
                        if (prop.Children().ElementAt(0).Type == JTokenType.Object)
                        {
                            if (prop.Children().ElementAt(0) is JObject slave1Item)
                            {
                                SetForceDefaultDataListAtFirstPosition(slave1Item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only acts when json has a scalar ForcePropertyOrder; then it returns a reordered copy
        /// and removes that property. Otherwise the same list is returned. Listed names go to the
        /// end in the given order with NrRiga from 10000 up, and unknown names are added as new
        /// entries for slaveName. Example: A(1), B(2), C(3) with "C,X" gives A(1), B(2), C(10000),
        /// X(10001).
        /// </summary>
        protected List<RestUserPropertyOrder> ApplyUserPropertyOrder(JObject json, List<RestUserPropertyOrder> order, string slaveName = null)
        {
            if (json["ForcePropertyOrder"] is JValue)
            {
                //Non si può clonare la lista tramite serializzazione perchè il builder WPF tende a modificare la lista
                List<RestUserPropertyOrder> listCopy = order.Select(a => new RestUserPropertyOrder
                {
                    ItemName = a.ItemName
                        ,
                    IdRiga = a.IdRiga
                        ,
                    NrRiga = a.NrRiga
                        ,
                    SlaveName = a.SlaveName
                        ,
                    PropertyName = a.PropertyName
                }).ToList();
                // Starting at 10000 keeps forced entries after configured ones when the list is
                // later sorted by NrRiga, assuming configured row numbers stay below it.
                int newIndex = 10000;
                // A null value becomes empty and empty items between commas are dropped; names are
                // trimmed when matched and stored.
                var listUserOrderProp = (json["ForcePropertyOrder"].Value<string>() ?? "").Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < listUserOrderProp.Length; i++)
                {
                    var userPropOrder = listUserOrderProp[i];
                    var userProp = listCopy.FirstOrDefault(a => a.PropertyName.ToLower() == userPropOrder.Trim().ToLower());
                    if (userProp != null)
                    {
                        listCopy.Remove(userProp);
                        userProp.NrRiga = newIndex++;
                        listCopy.Add(userProp);
                    }
                    else
                        listCopy.Add(new RestUserPropertyOrder { NrRiga = newIndex++, PropertyName = userPropOrder.Trim(), SlaveName = slaveName });
                }

                // Removing the key keeps it out of the sorted output and stops it being applied
                // again.
                json.Remove("ForcePropertyOrder");
                return listCopy;
            }
            return order;
        }

        /// <summary>
        /// Builds a new array where each slave object lists its properties in the slave's NrRiga
        /// order, matched ignoring case, followed by the remaining properties in their original
        /// order.
        /// </summary>
        protected JArray SortSlave1N(List<RestUserPropertyOrder> propertyOrderList, RestUserPropertyOrder cardProp, JArray jsonSlaveArray)
        {
            List<RestUserPropertyOrder> slavePropOrderList = propertyOrderList
                    .Where(a => !string.IsNullOrEmpty(a.SlaveName) && a.SlaveName.ToLower() == cardProp.SlaveName.ToLower()).OrderBy(a => a.NrRiga).ToList();
            JArray sortedList = new JArray();
            foreach (JObject jsonSlave in jsonSlaveArray)
            {
                // Tracks which properties are already placed so each one is added exactly once.
                List<PropInfoInclusion> allSlavePropertyInclusion = jsonSlave.Properties().Select(a => new PropInfoInclusion { Included = false, PropName = a.Name }).ToList();
                JObject sortedJson = new JObject();
                // Lo stato della slave rientrava nell'ordinamento se manual, causava situazioni strane, solo se non specificato nella UserConfig si deve posizionare all'inizio
                EntityState state = EntityState.Detached;
                if (jsonSlave["State"] == null || !Enum.TryParse<EntityState>(jsonSlave["State"].Value<string>(), out state))
                    state = EntityState.Added;
                // The result replaces the slave order list, so a ForcePropertyOrder on one element
                // also shapes the elements after it.
                slavePropOrderList = ApplyUserPropertyOrder(jsonSlave, slavePropOrderList, cardProp.SlaveName);
                foreach (var slavePropOrder in slavePropOrderList)
                {
                    var exists = allSlavePropertyInclusion.FirstOrDefault(a => a.PropName.ToLower() == slavePropOrder.PropertyName.ToLower());
                    if (exists != null)
                    {
                        // The output key takes the casing of the order entry, not of the incoming
                        // JSON.
                        sortedJson.Add(slavePropOrder.PropertyName, jsonSlave[exists.PropName]);
                        exists.Included = true;
                    }
                }
                var propNotIncludedYet = allSlavePropertyInclusion.Where(a => !a.Included);
                foreach (var propItemNotIncluded in propNotIncludedYet)
                {
                    sortedJson.Add(propItemNotIncluded.PropName, jsonSlave[propItemNotIncluded.PropName]);
                    propItemNotIncluded.Included = true;
                }
                sortedList.Add(sortedJson);
            }

            return sortedList;
        }

        /// <summary>
        /// Sorts the single nested object under cardProp.SlaveName and returns a new object; the
        /// caller has to put it back into json. ForcePropertyOrder is read from the parent json,
        /// not from the nested object.
        /// </summary>
        protected JObject SortSlave11(JObject json, List<RestUserPropertyOrder> propertyOrderList, RestUserPropertyOrder cardProp)
        {
            // The slave property must exist and hold an object, or this cast fails.
            var jEntity11 = (JObject)json[cardProp.SlaveName];
            List<PropInfoInclusion> allSlavePropertyInclusion11 = jEntity11.Properties().Select(a => new PropInfoInclusion { Included = false, PropName = a.Name }).ToList();
            JObject sortedJson = new JObject();

            List<RestUserPropertyOrder> slavePropOrderList = propertyOrderList
                    .Where(a => !string.IsNullOrEmpty(a.SlaveName) && a.SlaveName.ToLower() == cardProp.SlaveName.ToLower()).OrderBy(a => a.NrRiga).ToList();
            slavePropOrderList = ApplyUserPropertyOrder(json, slavePropOrderList, cardProp.SlaveName);

            foreach (var slavePropOrder in slavePropOrderList)
            {
                var exists = allSlavePropertyInclusion11.FirstOrDefault(a => a.PropName.ToLower() == slavePropOrder.PropertyName.ToLower());
                if (exists != null)
                {
                    sortedJson.Add(slavePropOrder.PropertyName, jEntity11[exists.PropName]);
                    exists.Included = true;
                }
            }
            var propNotIncludedYet = allSlavePropertyInclusion11.Where(a => !a.Included);
            foreach (var propItemNotIncluded in propNotIncludedYet)
            {
                sortedJson.Add(propItemNotIncluded.PropName, jEntity11[propItemNotIncluded.PropName]);
                propItemNotIncluded.Included = true;
            }
            return sortedJson;
        }


        /// <summary>
        /// Only for UIQualifiedName values starting with the WindowSDK prefix; otherwise null. When
        /// the entity type name ends in "Entity", the manager name comes from EntityQualifiedName
        /// by replacing "Entity" with "Manager" in both the type and assembly parts, else
        /// ManagerQualifiedName is returned unchanged. Any exception also gives null.
        /// </summary>
        public string SetManagerWindowSDK(MenuItemConfig menuConfig)
        {
            try
            {
                //Caso WindowSDK, si aggiusta lo schedule il quale non setta lo UIQualifiedName, e non funziona per nessun ordine
                //Deve risiedere in RestEngineBase
                if (!string.IsNullOrEmpty(menuConfig.UIQualifiedName) && menuConfig.UIQualifiedName.StartsWith("Pellarex.EstroAF.WPF.WindowSDK"))
                {
                    var managerName = menuConfig.ManagerQualifiedName;
                    // Index 0 is the type name and index 1 the assembly; a name without a comma
                    // makes the index 1 access throw, which the catch turns into null.
                    var entityName = menuConfig.EntityQualifiedName.Split(',');
                    if (entityName[0].EndsWith("Entity"))
                    {
                        // Replace changes every "Entity" in each part, not only the trailing
                        // suffix.
                        managerName = entityName[0].Replace("Entity", "Manager") + ", " + entityName[1].Replace("Entity", "Manager");
                    }
                    return managerName;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
