/*
 * Runs one configured web-service action, and Config must be set first because every path reads
 * it. Config.Type selects a SQL query, a stored procedure, or a custom engine created by type
 * name. Each path catches any exception and returns it inside a WSResult instead of throwing. The
 * query and stored-procedure paths fill a DataTable through a DataDB and return either the table
 * itself or its JSON serialization, depending on Config.ResultType. That DataDB is either the
 * factory default or one built from the AppConfig connection string.
 */
using System;
using System.Configuration;
using System.Data;

namespace Pellarex.EstroAF.Core
{
    public class WSEngine : IWSEngine
    {
        private WSConfig mConfig;

        public WSConfig Config
        {
            get { return mConfig; }
            set { mConfig = value; }
        }


        /// <summary>
        /// The constructor is protected, so only derived types or reflection can create instances.
        /// </summary>
        protected WSEngine()
        {
        }

        /// <summary>
        /// A Config.Type that matches no case leaves wsr null, and null is returned.
        /// </summary>
        public WSResult ExecuteAction(DataParameters parameters)
        {
            WSResult wsr = null;
            switch (Config.Type)
            {
                case WSType.Query:
                    wsr = ExecuteQuery(parameters);
                    break;
                case WSType.StoredProcedure:
                    wsr = ExecuteStoredProcedure(parameters);
                    break;
                case WSType.Code:
                    wsr = ExecuteCode(parameters);
                    break;
            }
            return wsr;
        }

        /// <summary>
        /// The engine type comes from CodeQN through TypeHelper.CreateNonPublic. A type that is not
        /// an IWSCustomEngine yields the "Custom engine non valido" error as a WSResult, and
        /// exceptions from the custom engine are wrapped the same way.
        /// </summary>
        private WSResult ExecuteCode(DataParameters parameters)
        {
            WSResult wsr = null;
            try
            {
                var engine = TypeHelper.CreateNonPublic(mConfig.CodeQN, null) as IWSCustomEngine;
                if (engine == null)
                {
                    throw new Exception("Custom engine non valido");
                }
                wsr = engine.ExecuteAction(parameters);
            }
            catch (Exception ex)
            {
                return new WSResult(ex);
            }
            return wsr;
        }

        private WSResult ExecuteQuery(DataParameters parameters)
        {
            WSResult wsr = null;
            try
            {
                DataDB db = GetDataDB();
                DataTable dt = new DataTable();

                db.ExecuteRead(dt, Config.Sql, parameters);
                // A result type other than DataTable or JSon leaves wsr null, so null is returned
                // without an error.
                switch (Config.ResultType)
                {
                    case WSResultType.DataTable:
                        wsr = new WSResult(dt);
                        break;
                    case WSResultType.JSon:
                        wsr = new WSResult(JsonHelper.Serialize(dt));
                        break;
                }
            }
            catch (Exception ex)
            {
                return new WSResult(ex);
            }
            return wsr;
        }

        private WSResult ExecuteStoredProcedure(DataParameters parameters)
        {
            WSResult wsr = null;
            try
            {
                DataDB db = GetDataDB();
                DataTable dt = new DataTable();

                db.ExecuteStoredProc(dt, Config.Sql, parameters);

                switch (Config.ResultType)
                {
                    case WSResultType.DataTable:
                        wsr = new WSResult(dt);
                        break;
                    case WSResultType.JSon:
                        wsr = new WSResult(JsonHelper.Serialize(dt));
                        break;
                }
            }
            catch (Exception ex)
            {
                return new WSResult(ex);
            }
            return wsr;
        }

        private DataDB GetDataDB()
        {
            if (Config.IsConfigDB)
            {
                string server = null;
                string user = null;
                string password = null;
                string database = null;
                // Parts are split on ';' with empty ones dropped. Each part is split at its first
                // '=', so a value may itself contain '='. A part with no '=' makes Substring
                // throw, which the calling method returns as an error result.
                var args = ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string arg in args)
                {
                    int pos = arg.IndexOf("=");

                    // Keys are trimmed and lower-cased, values are kept as written, and unknown
                    // keys are ignored. For example, " User ID=app" sets user to "app".
                    switch (arg.Substring(0, pos).ToLower().Trim())
                    {
                        case "server":
                            server = arg.Substring(pos + 1);
                            break;
                        case "user id":
                            user = arg.Substring(pos + 1);
                            break;
                        // A plain password goes through Base64Helper.Encrypt, while crypt_password
                        // is used as written; whichever comes later in the string wins.
                        case "password":
                            password = Base64Helper.Encrypt(arg.Substring(pos + 1));
                            break;
                        case "crypt_password":
                            password = arg.Substring(pos + 1);
                            break;
                        case "database":
                            database = arg.Substring(pos + 1);
                            break;
                    }
                }

                // This always builds a SQL Server connection, using the configured operation
                // timeout.
                return DataDBFactory.DBCreate(DataDBType.SqlServer, server, database, user, password, Config.OperationTimeOut);
            }
            return DataDBFactory.DBCreate();
        }
    }
}
