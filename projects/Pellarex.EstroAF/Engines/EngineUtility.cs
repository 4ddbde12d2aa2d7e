/*
 * Groups static helpers shared by the engines. LockRow and UnlockRow add and remove rows in
 * SysRecordLocks to mark a record as being edited by a user. The other helpers build localized
 * messages from database text and format up to five row parameters as strings. They also write
 * card-service and user log entries through AppConfig, read and stamp memo notes, and look up the
 * cloud password. Each database helper creates its own DataDB from DataDBFactory, and most of them
 * read the current user from UserContext.
 */
using Pellarex.EstroAF.Core;

using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Maps one row of SysRecordLocks: the locked item name, the key value of the locked record and
    /// the user holding the lock.
    /// </summary>
    public class LogRowEntity : AbstractUpdatableEntity
    {
        [Column(nameof(TableName))]
        public string TableName { get; set; }
        [Column(nameof(KeyLock))]
        public string KeyLock { get; set; }
        [Column(nameof(UserName))]
        public string UserName { get; set; }
    }

    /// <summary>
    /// Result of LockRow: whether the caller holds the lock and, in either case, the name of the
    /// user who owns it.
    /// </summary>
    public class LockRowResult
    {
        public bool LockAcquired { get; set; }
        public string UserName { get; set; }
    }

    public class EngineUtility
    {

        /// <summary>
        /// Ritorna true se la riga non risulta bloccata
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        public static LockRowResult LockRow(string itemName, string pkValue)
        {
            var db = DataDBFactory.DBCreate();
            LogRowEntity c = null;

            var session = UserContext.Current;

            string baseSql = "SELECT * FROM [SysRecordLocks]";

            DataParameters p = new DataParameters()
                {
                    new DataParameter("TableName",DataType.String, itemName),
                    new DataParameter("KeyLock",DataType.String, pkValue)
                };

            try
            {
                
                LockRowResult lr;
                // Looks for an existing lock on this item and key pair.
                c = db.ExecuteRead<LogRowEntity>(baseSql + " WHERE [TableName] = @TableName AND [KeyLock] = @KeyLock", p);
                // With no lock row, one is inserted for the current user (State Added tells
                // ExecuteUpdate to add it) and the lock is granted.
                if (c == null)
                {
                    c = new LogRowEntity
                    {
                        TableName = itemName,
                        KeyLock = pkValue,
                        UserName = session.User,
                        State = EntityState.Added
                    };
                    db.ExecuteUpdate(c, baseSql);
                    lr = new LockRowResult() { LockAcquired = true, UserName = c.UserName };
                    return lr;
                }
                // A lock already held by the same user, compared case-insensitively, is granted
                // again without writing anything.
                if (c.UserName.ToLower() == session.User.ToLower())
                {
                    lr = new LockRowResult() { LockAcquired = true, UserName = c.UserName };
                    return lr;
                }

                // A lock held by someone else is refused, and the holder's name is returned so it
                // can be shown to the caller.
                lr = new LockRowResult() { LockAcquired = false, UserName = c.UserName };
                return lr;
               

            }
            catch (Exception eLock)
            {
                eLock.AddInfo(nameof(itemName), itemName);
                eLock.AddInfo(nameof(pkValue), pkValue);
                // "non disponibile" is recorded when there is no current user context.
                eLock.AddInfo("UserName", session == null ? "non disponibile" : session.User);                
                throw;
            }
        }

        public static void UnlockRow(string itemName, string pkValue)
        {
            DataParameters p = new DataParameters()
                {
                    new DataParameter("TableName",DataType.String, itemName),
                    new DataParameter("KeyLock",DataType.String, pkValue)
                };
            // Deletes the lock for the item and key whatever user holds it.
            string baseSql = "DELETE FROM [SysRecordLocks] WHERE [TableName] = @TableName AND[KeyLock] = @KeyLock";
            DataDBFactory.DBCreate().ExecuteCommand(baseSql, p);

        }
        /// <summary>
        /// Crea un messaggio Locale con i parametri presenti nel database
        /// </summary>
        /// <param name="idMessage"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static MessageItem CreateDynamicMessage(int idMessage, int type)
        {
            // Same as the overload below, with no message arguments.
            return CreateDynamicMessage(idMessage, type, null);
        }

        public static MessageItem CreateDynamicMessage(int idMessage, int type, string[] args)
        {
            var localMessage = AppConfig.GetLocaleMessage(idMessage);
            // A message id with no locale text (null or empty) raises an exception naming that id.
            if (string.IsNullOrEmpty(localMessage))
                throw new Exception(string.Format("Creazione di un messaggio dinamico fallita. IdMessage = {0}", idMessage.ToString()));


            // Only integers that are declared members of MessageType are accepted; any other value
            // raises an exception.
            if (Enum.IsDefined(typeof(MessageType), type))
            {
                var mt = (MessageType)Enum.ToObject(typeof(MessageType), type);
                return new MessageItem(localMessage, idMessage, mt, args);
            }
            else
            {
                throw new Exception(string.Format("Il MessageType '{0}' non è un valore definito nell'enumerativo", type));
            }
        }
        /// <summary>
        /// Reads columns Parametro1 to Parametro5 into a five-element array. Null columns stay "".
        /// </summary>
        public static string[] CreateStringParamValue(DataRow r)
        {
            string[] output = new string[5] { "", "", "", "", "" };
            for (int i = 0; i < output.Length; i++)
            {
                var param = r["Parametro" + (i + 1).ToString()];
                if (param != DBNull.Value)
                {
                    // The format is chosen by runtime type name: dates use the "Data" format,
                    // integers, doubles and booleans use "Numerico", and decimals use "Valuta".
                    // Any other type, for example a Single, throws NotSupportedException.
                    switch (param.GetType().Name)
                    {
                        case "String":
                            output[i] = param.ToString();
                            break;
                        case "DateTime":
                            output[i] = ((ValueType)param).ToFormattedString(UserContext.Current.FormatInfoList["Data"]);
                            break;
                        case "Int16":
                        case "Int32":
                        case "Int64":
                        case "Double":
                            output[i] = ((ValueType)param).ToFormattedString(UserContext.Current.FormatInfoList["Numerico"]);
                            break;
                        case "Boolean":
                            output[i] = ((ValueType)param).ToFormattedString(UserContext.Current.FormatInfoList["Numerico"]);
                            break;
                        case "Decimal":
                            output[i] = ((ValueType)param).ToFormattedString(UserContext.Current.FormatInfoList["Valuta"]);
                            break;
                        default:
                            throw new NotSupportedException(param.GetType().Name);
                    }

                }
            }
            return output;
        }


        /// <summary>
        /// Traccia nel log delle chiamate dei Cardservice
        /// </summary>
        /// <param name="entity"></param>
        public static void TraceLogCardService(string itemName, AbstractCardEntity entity)
        {
            IUserContext session = UserContextCore.Current;
            // Logs the tenant, user and database source of the current context, the item name, the
            // entity's primary field value as text, the constant 1 and the numeric entity state.
            AppConfig.UpdateLogServices(session.IdTenant, session.User, session.DatabaseInfo.DBSource, itemName, entity.Fields[entity.PrimaryFieldName].ToString(), 1, (int)entity.EntityState);
        }

        /// <summary>
        /// Traccia nel log delle chiamate dei Cardservice
        /// </summary>
        /// <param name="entity"></param>
        public static void TraceLogCardService(string itemName, AbstractActiveCardEntity entity)
        {
            IUserContext session = UserContextCore.Current;
            // Same log entry as the overload above, for active card entities.
            AppConfig.UpdateLogServices(session.IdTenant, session.User, session.DatabaseInfo.DBSource, itemName, entity.Fields[entity.PrimaryFieldName].ToString(), 1, (int)entity.EntityState);
        }
        /// <summary>
        /// Per loggare su SysLog_Users
        /// </summary>
        /// <param name="message"></param>
        /// <param name="loginSuccess"></param>
        /// <param name="ipAddress"></param>
        /// <param name="clientName"></param>
        public static void TraceLogUser(bool loginSuccess, string ipAddress, string clientName, string message = null)
        {
            var session = UserContext.Current;
            // The tenant comes from UserContextCore.Current, while the user and database source
            // come from UserContext.Current.
            TraceLogUser(loginSuccess, UserContextCore.Current.IdTenant, session.User, session.DatabaseInfo.DBSource, ipAddress, clientName, message);
        }
        public static void TraceLogUser(bool loginSuccess, int idTenant, string user, string dbSource, string ipAddress, string clientName, string message = null)
        {

            AppConfig.UpdateLogUsers(idTenant, user, dbSource, loginSuccess, ipAddress, clientName, message);

        }

        public static string ReadMemoField(int idMemo)
        {
            DataDB db = DataDBFactory.DBCreate();
            db.Open();
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("@ID", DataType.Int, idMemo));
            string b = "select MemoNote from SysMemoNote where IDMemoNote = @ID";
            // Returns the note text for the id, or null when the scalar result is null.
            object r = db.ExecuteScalar(b, p);
            db.Close();
            if (r != null)
            {
                return r.ToString();
            }
            return null;
        }

        public static int UpdateMemoField(string tableName, string primaryKeyName, object pkValue, int idMemo, string memoValue)
        {
            DataDB db = (DataDBFactory.DBCreate());
            db.Open();
            int si = memoValue.IndexOf('[');
            int ei = memoValue.IndexOf(']');
            // Stamp in the form "[user dd/MM/yyyy HH:mm:ss]", taken from the UTC clock converted
            // by ToIt.
            string memoDate = "[" + UserContext.Current.User + " " + DateTime.UtcNow.ToIt().ToString("dd/MM/yyyy HH:mm:ss") + "]";
            // If the text has a '[' followed later by a ']', the first such span is replaced by
            // the stamp, so "a [x] b" becomes "a " + stamp + " b". Other non-empty text gets the
            // stamp on a new line. Empty text is saved unchanged.
            if (si >= 0 && ei > si)
            {
                memoValue = memoValue.Substring(0, si) + memoDate + memoValue.Substring(ei + 1);
            }
            else if (!string.IsNullOrEmpty(memoValue))
            {
                memoValue += Environment.NewLine + memoDate;
            }
            int retIdmemo = idMemo;
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@TableName", DataType.String, tableName));
            parameters.Add(new DataParameter("@FieldName", DataType.String, "IDMemoNote"));
            parameters.Add(new DataParameter("@PkName", DataType.String, primaryKeyName));
            // Only string key values are passed as String; every other type is sent as an Int
            // parameter.
            if (pkValue.GetType() == Type.GetType("System.String"))
            {
                parameters.Add(new DataParameter("@PkValue", DataType.String, pkValue));
            }
            else
            {
                parameters.Add(new DataParameter("@PkValue", DataType.Int, pkValue));
            }
            parameters.Add(new DataParameter("@IDMemo", DataType.Int, idMemo));
            parameters.Add(new DataParameter("@MemoValue", DataType.String, memoValue));
            // Output parameter seeded with the incoming memo id; the stored procedure writes the
            // resulting id back into it.
            parameters.Add(new DataParameter("@RetIDMemo", DataType.Int, retIdmemo, StoredProcedureDirection.Output));            
            db.ExecuteStoredProc("SYSUpdateMemoField", parameters);
            
            db.Close();

            // Returns the memo id produced by SYSUpdateMemoField.
            return Convert.ToInt32(parameters["RetIDMemo"].Value);
        }

        public static string GetCloudPassword()
        {
            // Users without a GoogleID get null and no lookup is made.
            if (string.IsNullOrEmpty(UserContext.Current.GoogleID))
                return null;

            return AppConfig.GetCloudUserPassword(UserContext.Current.User, UserContext.Current.GoogleID);

        }

    }
}
