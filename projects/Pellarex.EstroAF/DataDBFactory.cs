/*
 * Builds DataDB instances by pairing a DataDBType with an ADO.NET provider invariant name and a
 * connection string. The public DBCreate overloads either take a ready connection string and infer
 * its type from the text through GetDataDBTypeFromCnnString, or take server, database and
 * credential parts and assemble the string in BuildConnectionString, which decrypts the password
 * first. The parameterless overload reads the DefaultDB entry from the configuration file and
 * falls back to the database info on UserContext.Current. Every path ends in the private
 * DBCreate(DataDBType, string), which throws NotImplementedException for any type it does not
 * list.
 */
using System;
using System.Configuration;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Gestisce la creazione istanze di DBFactory
    /// </summary>
    public class DataDBFactory
    {
        /// <summary>
        /// Name of the connectionStrings entry that DefaultConnectionString looks up before falling
        /// back to the user context.
        /// </summary>
        private const string CNN_DEFAULT_DB = "DefaultDB";
        #region protected metodi statici
        /// <summary>
        /// Maps each supported DataDBType to the provider invariant name handed to DataDB;
        /// SqlServer, SqlServer2000 and SqlAzure share the SqlClient provider and differ only in
        /// the type recorded on the DataDB.
        /// </summary>
        private static DataDB DBCreate(DataDBType dbType, string connectionString)
        {
            switch (dbType)
            {
                case DataDBType.SqlServer:
                    return new DataDB(DataDBType.SqlServer, "System.Data.SqlClient", connectionString);
                case DataDBType.SqlServer2000:
                    return new DataDB(DataDBType.SqlServer2000, "System.Data.SqlClient", connectionString);
                case DataDBType.MSAccess:
                    return new DataDB(DataDBType.MSAccess, "System.Data.OleDb", connectionString);
                case DataDBType.Odbc:
                    return new DataDB(DataDBType.Odbc, "System.Data.Odbc", connectionString);
                case DataDBType.SqlServerCE:
                    return new DataDB(DataDBType.SqlServerCE, "System.Data.SqlServerCe.3.5", connectionString);
                case DataDBType.SqlAzure:
                    return new DataDB(DataDBType.SqlAzure, "System.Data.SqlClient", connectionString); 
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The type is guessed from the text alone, so a string containing "data source=" becomes
        /// SqlServer2000, while one with no recognised provider, DSN or data source falls through
        /// to SqlServer.
        /// </summary>
        public static DataDB DBCreate(string connectionString)
        {
            return DBCreate(GetDataDBTypeFromCnnString(connectionString), connectionString);
        }

        /// <summary>
        /// Restituisce un DataDB creato con i dati in input.
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="serverName"></param>
        /// <param name="dataBaseName"></param>
        /// <param name="userID"></param>
        /// <param name="cryptedPassword">La password in input deve essere criptata</param>
        /// <returns></returns>
        public static DataDB DBCreate(DataDBType dbType, string serverName, string dataBaseName, string userID, string cryptedPassword)
        {
            // The five-argument BuildConnectionString takes its command timeout from
            // UserContext.Current when a context and its DatabaseInfo exist, and uses 0 otherwise.
            string cnnString = BuildConnectionString(dbType, serverName, dataBaseName, userID, cryptedPassword);
            return DBCreate(dbType, cnnString);
        }

        public static DataDB DBCreate(DataDBType dbType, string serverName, string dataBaseName, string userID, string cryptedPassword, int commandTimeout)
        {
            // The caller's timeout is written into the string as commandtimeout only for the
            // SqlServer and SqlServer2000 formats; the other formats do not include it.
            string cnnString = BuildConnectionString(dbType, serverName, dataBaseName, userID, cryptedPassword, commandTimeout);
            return DBCreate(dbType, cnnString);
        }

        public static DataDB DBCreate()
        {
            // The string is resolved first so its type can be read from it, e.g. a configured
            // string with "Provider=Microsoft.Jet" yields MSAccess.
            string cnnString = DefaultConnectionString;
            DataDBType dbType = GetDataDBTypeFromCnnString(cnnString);
            return DBCreate(dbType, cnnString);
        }       

        public static DataDB DBCreate(DatabaseInfo databaseInfo)
        {
            // A CommandTimeOut of 0 or less picks the overload without timeout, which then takes
            // the timeout from UserContext.Current if there is one. The type is always SqlServer
            // here.
            if (databaseInfo.CommandTimeOut > 0)
            {
                return DBCreate(DataDBType.SqlServer, databaseInfo.Server, databaseInfo.DatabaseName, databaseInfo.User, databaseInfo.Password, databaseInfo.CommandTimeOut);
            }
            return DBCreate(DataDBType.SqlServer, databaseInfo.Server, databaseInfo.DatabaseName, databaseInfo.User, databaseInfo.Password);            
        }
       

        /// <summary>
        /// Restituisce la connectionString di default di .
        /// Se non è stata definita una connectionString con nome DefaultDB nella sezione ConfigurationSetion su file di Configurazione
        /// viene utilizzato UserContext.Current.DatabaseInfo 
        /// </summary>
        private static string DefaultConnectionString
        {
            get
            {
                // Indexing ConnectionStrings by name gives null when no entry called DefaultDB
                // exists, which selects the fallback below.
                object cnnConfig = ConfigurationManager.ConnectionStrings[CNN_DEFAULT_DB];
                

                if (cnnConfig == null)
                {
                    try
                    {  
                        // Any exception while reading the user context, including a null Current,
                        // is rethrown with its message followed by a hint to add a DefaultDB
                        // entry, keeping the original as inner exception.
                        DatabaseInfo company = UserContext.Current.DatabaseInfo;

                        return BuildConnectionString(
                            DataDBType.SqlServer,
                            company.Server,
                            company.DatabaseName,
                            company.User,
                            company.Password,
                            company.CommandTimeOut);
                    }
                    catch (Exception cause)
                    {
                        throw new Exception(string.Format("{0} oppure\n{1}", cause.Message,
                            "Creare un App.Config ed inserire: <connectionStrings><add name=\"DefaultDB\" connectionString=\"...\"/></connectionStrings>"), cause);
                    }
                }
                else
                {
                    // ToString on ConnectionStringSettings returns its ConnectionString value.
                    return ((ConnectionStringSettings)cnnConfig).ToString();
                }
            }
        }


        /// <summary>
        /// Crea una stringa di connessione in base ai parametri in imput.
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="serverName"></param>
        /// <param name="dataBaseName"></param>
        /// <param name="userID"></param>
        /// <param name="cryptedPassword">La password in input deve essere criptata</param>
        /// <returns></returns>
        private static string BuildConnectionString(DataDBType dbType, string serverName, string dataBaseName, string userID, string cryptedPassword)
        {
            int cmdTimeout = 0;
            if (UserContext.Current != null && UserContext.Current.DatabaseInfo != null)
            {
                cmdTimeout = UserContext.Current.DatabaseInfo.CommandTimeOut;
            }

            return BuildConnectionString(dbType, serverName, dataBaseName, userID, cryptedPassword, cmdTimeout);
        }

        private static string BuildConnectionString(DataDBType dbType, string serverName, string dataBaseName, string userID, string cryptedPassword, int commandTimeout)
        {
            // The password is decrypted before the switch, so Base64Helper.Decrypt runs for every
            // type, including MSAccess whose string never contains a password.
            string password = Base64Helper.Decrypt(cryptedPassword);

            string cnnString = "";

            switch (dbType)
            {
                case DataDBType.SqlServer:
                    // Example: server S1, database Db, timeout 30, user u, password p gives
                    // "server=S1;database=Db;commandtimeout=30;user id=u;password=p;"; with no
                    // user the tail is "Trusted_Connection=Yes" instead.
                    cnnString = "server=" + serverName + ";database=" + dataBaseName + ";commandtimeout=" + commandTimeout + ";";
                    break;
                case DataDBType.SqlServer2000:
                    cnnString = "data source=" + serverName + ";initial catalog=" + dataBaseName + ";commandtimeout=" + commandTimeout + ";";
                    break;
                case DataDBType.MSAccess:
                    // Only the database name is used, as the file path; server, user, password and
                    // timeout are left out.
                    cnnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dataBaseName + ";"; //Se si usa Ace è un 32 bit app!50
                    break;
                case DataDBType.Odbc:
                    // A null userID yields a DSN-only string; an empty but non-null one still adds
                    // "Uid=;Pwd=..." parts.
                    if (userID == null)
                    {
                        cnnString = "DSN=" + dataBaseName + ";";
                    }
                    else
                    {
                        cnnString = "DSN=" + dataBaseName + ";Uid=" + userID + ";Pwd=" + password + ";";
                    }
                    break;
                case DataDBType.SqlServerCE:
                    cnnString = "Data Source=" + dataBaseName + ";";
                    // The Password part is added only when the decrypted password is non-empty.
                    if (!string.IsNullOrEmpty(password))
                    {
                        cnnString += "Password=" + password + ";";
                    }
                    break;
                case DataDBType.SqlAzure:
                    // Azure strings carry Encrypt=True and no commandtimeout; user and password
                    // are appended by the block below.
                    cnnString = "Server=" + serverName + ";database=" + dataBaseName + ";Trusted_Connection=False;Encrypt=True;";
                    break;                
            }
            // Access, ODBC and SQL Server CE strings are complete at this point. The others get either SQL
            // credentials or integrated security. With a user and no password the string ends in
            // "user id=x" with no password part.
            if (dbType != DataDBType.Odbc && dbType != DataDBType.MSAccess && dbType != DataDBType.SqlServerCE)
            {
                if (!string.IsNullOrEmpty(userID))
                {
                    cnnString += "user id=" + userID;
                    if (!string.IsNullOrEmpty(password))
                    {
                        cnnString += ";password=" + password + ";";
                    }
                }
                else
                {
                    cnnString += "Trusted_Connection=Yes";
                }
            }

            return cnnString;
        }

        /// <summary>
        /// Passes empty user and password, so the SQL Server formats end in Trusted_Connection=Yes.
        /// </summary>
        private static string BuildConnectionString(DataDBType dbType, string serverName, string dataBaseName, int commandTimeout)
        {
            return BuildConnectionString(dbType, serverName, dataBaseName, "", "", commandTimeout);
        }
        #endregion

        internal static DataDBType GetDataDBTypeFromCnnString(string cnnString)
        {
            // Lower-casing makes every keyword check case-insensitive; the checks run in order and
            // the first match wins, so a string holding both a Jet provider and "dsn=" is
            // MSAccess.
            cnnString = cnnString.ToLower();

            if (cnnString.IndexOf("provider=microsoft.jet") != -1 || cnnString.IndexOf("provider=microsoft.ace.oledb") != -1) //32-64bit
            {
                return DataDBType.MSAccess;
            }
            if (cnnString.IndexOf("dsn=") != -1)
            {
                return DataDBType.Odbc;
            }
            if (cnnString.IndexOf("provider=sqloledb") != -1)
            {
                return DataDBType.MSAccess;
            }
            // A "data source=" string that names a .sdf file is SQL Server CE; this test has to
            // come before the plain "data source=" test, which would otherwise classify it as
            // SqlServer2000.
            if (cnnString.IndexOf("data source=") != -1 && cnnString.IndexOf(".sdf") != -1)
            {
                return DataDBType.SqlServerCE;
            }
            if (cnnString.IndexOf("data source=") != -1)
            {
                return DataDBType.SqlServer2000;
            }

            // Anything left, e.g. "server=S1;database=Db", is treated as SqlServer.
            return DataDBType.SqlServer;
        }

    }
}
