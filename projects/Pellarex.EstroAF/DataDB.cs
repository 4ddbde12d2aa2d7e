/*
 * Wraps one ADO.NET connection, picked by provider name, behind methods that run text SQL, stored
 * procedures, schema reads and table or entity updates, and that map result rows onto objects or
 * lists. The usual execute path opens the connection on demand through ImplicitOpening, rewrites
 * the SQL with NormalizeSqlParam and DecodeSQL, and builds a command with CreateCommand. It then
 * converts each DataParameter with GetDbParameter, attaches the active transaction and runs the
 * command; a finally block logs the call and closes the connection only if this call opened it. On
 * failure the exception is enriched by AddDebugInfo and handed to Retry, which reruns the whole
 * call once for two SqlException numbers and otherwise rethrows. The fields mCnn, mTransaction,
 * mImplicitOpened and mIsRetry are shared by every method and are not locked, and a transaction
 * survives across calls only after an explicit Open, because Close disposes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Data;
using Column = System.Data.DataColumn;

namespace Pellarex.EstroAF {
    public class DataDB : IDisposable {

        /// <summary>
        ///  Provider che viene utilizzato per la connessione verso il
        ///  database. es: System.Data.SqlClient / System.Data.Odbc / 
        ///  MySQLProvider
        /// </summary>
        private string mProviderName;
        /// <summary>
        ///  Stringa di connessione
        /// </summary>
        private string mConnectionString;
        /// <summary>
        /// Returns the connection string as stored after the constructor removed any CommandTimeout
        /// entry and decrypted the rest, not the string the caller passed in.
        /// </summary>
        public string ConnectionString {
            get {
                return mConnectionString;
            }
        }

        /// <summary>
        /// Set by Dispose(bool) after its first run; the check there keeps the log from being
        /// disposed and the connection from being closed a second time.
        /// </summary>
        private bool mAlreadyDisposed;
       
        #region Properties

        /// <summary>
        ///  Factory per la connessione verso il database: SqlClient, 
        /// Odbc, MySQLFactory.
        /// </summary>
        private DbProviderFactory mProviderFactory;
        /// <summary>
        ///  Connessione verso il database
        /// </summary>
        private DbConnection mCnn;
        /// <summary>
        ///  Recupera la transazione attiva
        /// </summary>
        private DbTransaction mTransaction;
        /// <summary>
        ///  Tipo di database
        /// </summary>
        private DataDBType mDBType;

        /// <summary>
        ///  Apertura ed chiusura compiuta in maniera automatica?
        /// </summary>
        private bool mImplicitOpened;

        /// <summary>
        /// Set by Retry around its single rerun and cleared in its finally, so a failure inside the
        /// rerun is wrapped and thrown instead of starting another rerun.
        /// </summary>
        private bool mIsRetry;
        /// <summary>
        ///  Logger
        /// </summary>
        private IDataDBLog mLog;

        /// <summary>
        /// -1 means no timeout was given; CreateCommand applies only values above zero, so -1 and 0
        /// leave the provider's default command timeout in place.
        /// </summary>
        private int mCommandTimeout = -1;
        public int CommandTimeout {
            get {
                return mCommandTimeout;
            }
        }

        #endregion

        /// <summary>
        ///  Inizializza un'istanza del DataDB
        /// </summary>
        /// <param name="type">
        ///  Tipo di database al quale ci colleghiamo
        /// </param>
        /// <param name="providerName">
        ///  Provider da utilizzare per connettersi al database
        /// </param>
        /// <param name="strConnection">
        ///  Stringa di connessione al database
        /// </param>
        public DataDB(DataDBType type, string providerName,
            string strConnection) {

            // The provider name is kept as given; only the connection string is rewritten below.
            mProviderName = providerName;

            // The CommandTimeout key is detected case-insensitively and removed, because it is
            // passed to each command through mCommandTimeout instead of to the provider. Example:
            // "Server=s;CommandTimeout=60;Database=d" gives mCommandTimeout 60 and the string
            // "Server=s;Database=d;".
            if (strConnection.ToLower().Contains("commandtimeout")) {
                mConnectionString = string.Empty;

                // Every piece but the timeout one is appended back with a trailing ';', so an
                // input that already ended in ';' yields an empty piece and an extra ';' at the
                // end.
                string[] parms = strConnection.Split(';');
                foreach (string item in parms)
                {
                    if (item.ToLower().Contains("commandtimeout")) {
                        // Takes the text after the first '='. When it is not an integer,
                        // int.TryParse writes 0 into mCommandTimeout, which CreateCommand treats
                        // the same as no timeout.
                        int.TryParse(item.Split('=')[1], out mCommandTimeout);
                    }
                    else {
                        mConnectionString = mConnectionString + item + ";";
                    }
                }
            }
            else {
                this.mConnectionString = strConnection;
            }
            // Decryption works on the string left after the CommandTimeout piece was stripped out.
            this.mConnectionString = DBHelper.DecryptConnectionString(this.mConnectionString);
            this.mDBType = type;
        }

        /// <summary>
        /// The finalizer path passes false, so Dispose(bool) only marks the instance disposed and
        /// releases neither the log nor the connection.
        /// </summary>
        ~DataDB() {
            Dispose(false);
        }

        public DataDBType DBType {
            get {
                return this.mDBType;
            }
        }

        /// <summary>
        /// When true, Log returns before writing anything and before queuing the daily log cleanup.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DisableLog { get; set; }


        /// <summary>
        ///  Open della connessione con il database
        /// </summary>
        public void Open() {
            try {
                // Each Open resolves the factory again and creates a fresh connection object that
                // replaces mCnn, so a connection from an earlier Open is no longer referenced
                // here.
                this.mProviderFactory = DbProviderFactories.GetFactory(
                    this.mProviderName);
                this.mCnn = this.mProviderFactory.CreateConnection();
                this.mCnn.ConnectionString = this.mConnectionString;
                this.mCnn.Open();

                // Runs right after opening so reads on SqlServer and SqlAzure connections use READ
                // UNCOMMITTED; other database types skip it.
                SetReadIsolationLevel();
            }
            catch (Exception e) {
                // With no SQL or parameters, AddDebugInfo adds only the SqlException details and
                // CommandTimeout; the connection timeout is added when a connection object was
                // created, then the bare throw keeps the original stack.
                AddDebugInfo(null, null, e);

                if (this.mCnn != null) {
                    e.AddInfo("ConnectionTimeout", this.mCnn.ConnectionTimeout);
                }

                throw;
            }
        }
        /// <summary>
        ///  Close della connessione con il database
        /// </summary>
        public void Close() {
            // Does nothing when Open never ran. Otherwise a pending transaction is disposed
            // without commit and cleared first, so IsTranctionActive is false afterwards.
            if (this.mCnn != null) {
                if (this.mTransaction != null) {
                    this.mTransaction.Dispose();
                    this.mTransaction = null;
                }

                // Closes only when not already closed, so calling Close twice is harmless.
                if (this.mCnn.State != ConnectionState.Closed) {
                    this.mCnn.Close();
                }
            }
        }


        /// <summary>
        ///  Effettua il close della connessione, in caso di apertura 
        ///  automatica della stessa
        /// </summary>
        private void ImplicitClosing() {
            // The flag is cleared before Close so a later ImplicitOpening can set it again.
            if (this.mImplicitOpened) {
                this.mImplicitOpened = false;
                Close();
            }
        }

        /// <summary>
        ///  Effettua l'open della connessione se la stessa non è stata 
        ///  aperta
        /// </summary>
        private void ImplicitOpening() {
            // Skips opening when the connection is already in any non-closed state, so a
            // connection opened with Open stays under the caller's control and mImplicitOpened
            // stays false.
            if (!this.mImplicitOpened && !IsConnectionOpened) {
                this.mImplicitOpened = true;
                Open();
            }
        }

        /// <summary>
        /// Uses CreateCommand so the configured timeout applies; the command is not attached to any
        /// transaction because Open runs this before one can exist.
        /// </summary>
        private void SetReadIsolationLevel() {
            if (this.mDBType == DataDBType.SqlServer || 
                this.mDBType == DataDBType.SqlAzure) {
                DbCommand cmd = CreateCommand();
                cmd.CommandText = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        ///  Indica se la connessione è aperta o meno
        /// </summary>
        public bool IsConnectionOpened {
            get {
                // Any state other than Closed counts as open, including Connecting and Broken.
                if (this.mCnn == null) {
                    return false;
                }
                return this.mCnn.State != ConnectionState.Closed;
            }
        }


        /// <summary>
        ///  Crea un comando che utilizza la connessione da noi gestita
        /// </summary>
        /// <returns></returns>
        private DbCommand CreateCommand() {
            // Needs mCnn to exist, so it fails before the first Open; the timeout is set only for
            // values above zero.
            DbCommand cmd = this.mCnn.CreateCommand();
            if (mCommandTimeout > 0) {
                cmd.CommandTimeout = mCommandTimeout;
            }

            return cmd;
        }

        #region ExecuteCommand

        /// <summary>
        ///  Esecuzione di una SQL di aggiornamento
        /// </summary>
        /// <param name="sqlStatement">SQL di aggiornamento</param>
        /// <param name="parameters">
        ///  Parametri da associare alla SQL di aggiornamento
        ///  INSERT INTO mytable ([myfield]) VALUES (@myvalue)
        /// </param>
        public void ExecuteCommand(string sqlStatement,
            DataParameters parameters) {

            // Opens the connection on demand before the SQL is processed; the matching
            // ImplicitClosing is in the finally block.
            ImplicitOpening();

            // The ODBC placeholder rewrite runs before formula decoding, so "@name" markers are
            // already '?' when DecodeSQL sees the text.
            sqlStatement = NormalizeSqlParam(sqlStatement, parameters);
            sqlStatement = DecodeSQL(sqlStatement);
            DbCommand cmd = CreateCommand();
            if (this.mTransaction != null) {
                cmd.Transaction = this.mTransaction;
            }
            // Start time handed to Log, which subtracts it from DateTime.Now to report the
            // duration.
            DateTime startTime = DateTime.UtcNow.ToIt();

            try {
                // Each DataParameter is converted by GetDbParameter inside the try, so a parameter
                // with no Name is enriched and rethrown, never retried, since it is not a
                // SqlException.
                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }

                // Text command type; stored procedures go through ExecuteStoredProc instead.
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlStatement;
                cmd.ExecuteNonQuery();
                
            }
            catch (Exception e) {
                AddDebugInfo(sqlStatement, parameters, e);
                // The lambda captures sqlStatement after it was normalized and decoded, so a retry
                // passes the already rewritten text through NormalizeSqlParam and DecodeSQL again.
                Retry(e, () => ExecuteCommand(sqlStatement, parameters));
            }
            finally {
                // Runs after success, after a rethrow and after a retry alike; clearing the
                // parameters detaches the DbParameter objects from the command.
                Log(sqlStatement, parameters, startTime);
                cmd.Parameters.Clear();
                ImplicitClosing();
            }
        }

        
        /// <summary>
        /// Adapts an Action to the generic Retry by returning null, which is allowed because object
        /// satisfies the new() constraint.
        /// </summary>
        private void Retry(Exception e, Action operation) {
            Retry<object>(e, () => {
                operation();
                return null;
            });
        }

        /// <summary>
        /// Only a SqlException numbered 10054 or 9001 reruns the operation, and only once: mIsRetry
        /// blocks a nested rerun. A failed rerun throws an "Sql Retry" exception with the rerun's
        /// error as InnerException and the first error attached as text; every other case rethrows
        /// the original through ExceptionDispatchInfo so its stack trace is kept.
        /// </summary>
        private T Retry<T>(Exception e, Func<T> operation) where T : new() {
            SqlException sqlEx = e as SqlException;
            if (sqlEx != null) {
                // 10054 è il codice di errore di connessione interrotta
                if (sqlEx.Number == 10054 || sqlEx.Number == 9001) {
                    if (mIsRetry == false) {
                        try {
                            mIsRetry = true;
                            return operation();
                        }
                        catch (Exception retryEx) {
                            Exception newException = new Exception("Sql Retry", retryEx);
                            newException.AddInfo("Original exception", ExceptionHelper.ToString(e));
                            throw newException;
                        }
                        finally {
                            mIsRetry = false;
                        }
                    }
                }
            }

            ExceptionDispatchInfo.Capture(e).Throw();
            // Never reached, because Throw always throws; it only satisfies the compiler's need
            // for a return value.
            return default(T);
        }

        /// <summary>
        ///  Esecuzione di una SQL di aggiornamento
        /// </summary>
        /// <param name="sqlStatement">SQL di aggiornamento</param>
        /// <param name="parameter">
        ///  Parametro da associare alla SQL di aggiornamento
        ///  INSERT INTO mytable ([myfield]) VALUES (@myvalue)
        /// </param>
        public void ExecuteCommand(string sqlStatement,
            DataParameter parameter) {

            // Wraps the single parameter in a new collection so the main overload's handling
            // applies unchanged.
            DataParameters parameters = new DataParameters();
            parameters.Add(parameter);

            ExecuteCommand(sqlStatement, parameters);
        }

        /// <summary>
        ///  Esecuzione di una SQL di aggiornamento
        /// </summary>
        /// <param name="sqlStatement">SQL di aggiornamento</param>
        /// 
        public void ExecuteCommand(string sqlStatement) {
            // Passes an empty collection rather than null; both skip parameter binding.
            ExecuteCommand(sqlStatement, new DataParameters());
        }

        #endregion

        #region ExecuteScalar

        /// <summary>
        ///  Esegue una Query dalla quale SOLO il primo record è restituito
        /// </summary>
        /// <param name="sqlStatement">Query</param>
        /// <param name="parameters">
        ///  Parametri da associare alla query
        ///  SELECT [myfield] FROM mytable WHERE [mycondition] = 
        ///  @myparam
        /// </param>
        /// <returns>
        ///  Primo record della lista
        /// </returns>
        public object ExecuteScalar(string sqlStatement,
            DataParameters parameters = null) {

            // Same open, rewrite, bind and run sequence as ExecuteCommand, but the command type is
            // left at its default and the scalar result is returned.
            ImplicitOpening();

            sqlStatement = NormalizeSqlParam(sqlStatement, parameters);
            sqlStatement = DecodeSQL(sqlStatement);
            DbCommand cmd = CreateCommand();
            if (this.mTransaction != null)
                cmd.Transaction = this.mTransaction;

            // Set only on the success path; the catch returns Retry's value directly.
            object retVal;
            DateTime startTime = DateTime.UtcNow.ToIt();

            try {
                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }
                cmd.CommandText = sqlStatement;
                // ADO.NET returns the first column of the first row, null when there are no rows
                // and DBNull.Value when that cell is NULL.
                retVal = cmd.ExecuteScalar();
            }
            catch (Exception e) {
                AddDebugInfo(sqlStatement, parameters, e);
                // On a retryable error the rerun's scalar becomes the result; otherwise Retry
                // rethrows and nothing is returned.
                return Retry(e, () => ExecuteScalar(
                 sqlStatement, parameters)
             );
            }
            finally {
                Log(sqlStatement, parameters, startTime);
                cmd.Parameters.Clear();
                ImplicitClosing();
            }

            

            return retVal;
        }

        /// <summary>
        ///  Esegue una Query dalla quale SOLO il primo record è restituito
        /// </summary>
        /// <param name="sqlStatement">Query</param>
        /// <param name="parameter">
        ///  Parametro da associare alla query
        ///  SELECT [myfield] FROM mytable WHERE [mycondition] = 
        ///  @myparam
        /// </param>
        /// <returns>
        ///  Primo record della lista
        /// </returns>
        public object ExecuteScalar(string sqlStatement,
            DataParameter parameter) {

            // Single-parameter form wrapped in a collection for the main overload.
            DataParameters parameters = new DataParameters();
            parameters.Add(parameter);

            return ExecuteScalar(sqlStatement, parameters);
        }


        /// <summary>
        ///  Esegue una Query dalla quale SOLO il primo record è restituito
        /// </summary>
        /// <param name="sqlStatement">Query</param>
        /// <param name="parameters">
        ///  Parametri da associare alla query
        ///  SELECT [myfield] FROM mytable WHERE [mycondition] = 
        ///  @myparam
        /// </param>
        /// <returns>
        ///  Primo record della lista
        /// </returns>
        public T ExecuteScalar<T>(string sqlStatement,
            DataParameters parameters = null) {
            // DBNull becomes the default of T via DBHelper.GetDefaultValue. A null from an empty
            // result is not replaced, so it reaches the cast unchanged.
            object retVal = ExecuteScalar(sqlStatement, parameters);
            if (retVal == DBNull.Value) {
                retVal = DBHelper.GetDefaultValue(typeof (T));
            }

            // This is an unboxing cast, so T must match the provider's runtime type exactly; an
            // Int32 value read as ExecuteScalar<long> throws InvalidCastException.
            return (T)retVal;
        }

        /// <summary>
        ///  Esegue una Query dalla quale SOLO il primo record è restituito
        /// </summary>
        /// <param name="sqlStatement">Query</param>
        /// <param name="parameter">
        ///  Parametro da associare alla query
        ///  SELECT [myfield] FROM mytable WHERE [mycondition] = 
        ///  @myparam
        /// </param>
        /// <returns>
        ///  Primo record della lista
        /// </returns>
        public T ExecuteScalar<T>(string sqlStatement,
                DataParameter parameter) {
            // Builds the collection through the DataParameters constructor that takes one
            // parameter.
            return ExecuteScalar<T>(sqlStatement, new DataParameters(parameter));
        }
        #endregion



        #region SP

        #region DataParameters
        /// <summary>
        ///  Esegue una stored procedure
        /// </summary>
        /// <param name="procedureName">Nome della SP</param>
        /// <param name="parameters">
        ///  Parametri da associare alla SP
        /// </param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public void ExecuteStoredProc(string procedureName,
            DataParameters parameters) {

            // The procedure name passes through NormalizeSqlParam but not through DecodeSQL; under
            // ODBC any "@name" text in it becomes '?'.
            ImplicitOpening();
            procedureName = NormalizeSqlParam(procedureName, parameters);
            DbCommand cmd = CreateCommand();
            DateTime startTime = DateTime.UtcNow.ToIt();

            try {
                if (mTransaction != null) {
                    cmd.Transaction = this.mTransaction;
                }

                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }

                // StoredProcedure type makes the provider treat CommandText as a procedure name
                // rather than SQL.
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = procedureName;

                cmd.ExecuteNonQuery();

                //SP output parameter
                foreach (DbParameter param in cmd.Parameters) {
                    if (param.Direction == ParameterDirection.InputOutput
                        || param.Direction == ParameterDirection.Output) {
                        parameters[param.ParameterName].Value = param.Value;
                    }
                }
            }
            catch (Exception e) {
                AddDebugInfo(procedureName, parameters, e);
                // A retry reruns the procedure from the start, with parameter values as they are
                // at that moment.
                Retry(e, () => ExecuteStoredProc(procedureName, parameters));
            }
            finally {
                Log(procedureName, parameters, startTime);
                cmd.Parameters.Clear();
                ImplicitClosing();
            }
            
        }

        /// <summary>
        ///  Esegue una stored procedure
        /// </summary>
        /// <param name="procedureName">Nome della SP</param>
        /// <param name="parameter">
        ///  Parametro da associare alla SP
        /// </param>
        public void ExecuteStoredProc(string procedureName,
            DataParameter parameter) {

            DataParameters parameters = new DataParameters();
            parameters.Add(parameter);

            ExecuteStoredProc(procedureName, parameters);
        }

        #endregion
        #region SP - DataSet

        /// <summary>
        ///  Esegue una stored procedure con ritorno di dataset
        /// </summary>
        /// <param name="ds">DataSet di ritorno</param>
        /// <param name="procedureName">Nome della SP</param>
        /// <param name="parameters">
        ///  Parametri da associare alla SP
        /// </param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public void ExecuteStoredProc(DataSet ds, string procedureName,
            DataParameters parameters = null) {

            // Unlike the other stored procedure overload, neither NormalizeSqlParam nor DecodeSQL
            // is applied here; the name is used as given.
            ImplicitOpening();
            DbCommand cmd = CreateCommand();

            if (mTransaction != null) {
                cmd.Transaction = this.mTransaction;
            }
            
            DateTime startTime = DateTime.UtcNow.ToIt();
            try {
                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = procedureName;

                // The adapter comes from the factory set in Open; Fill adds one table per result
                // set to the DataSet.
                DbDataAdapter da = this.mProviderFactory.CreateDataAdapter();

                da.SelectCommand = cmd;
                da.Fill(ds);

                //SP output parameter
                foreach (DbParameter param in cmd.Parameters) {
                    if (param.Direction == ParameterDirection.InputOutput
                        || param.Direction == ParameterDirection.Output) {
                        // Indexes the caller's collection by name, so it relies on the copy-back
                        // names matching the DataParameter names used in GetDbParameter.
                        parameters[param.ParameterName].Value = param.Value;
                    }
                }
            } catch (Exception e) {
                AddDebugInfo(procedureName, parameters, e);
                Retry(e, () => ExecuteStoredProc(ds, procedureName, parameters));
            }
            finally {
                Log(procedureName, parameters, startTime);
                cmd.Parameters.Clear();
                ImplicitClosing();
            }
        }


        /// <summary>
        ///  Esegue una stored procedure con ritorno di dataset
        /// </summary>
        /// <param name="ds">DataSet di ritorno</param>
        /// <param name="procedureName">Nome della SP</param>
        /// <param name="parameter">
        ///  Parametro da associare alla SP
        /// </param>
        public void ExecuteStoredProc(DataSet ds, string procedureName,
            DataParameter parameter) {

            // Single-parameter form wrapped in a collection for the main DataSet overload.
            DataParameters parameters = new DataParameters();
            parameters.Add(parameter);

            ExecuteStoredProc(ds, procedureName, parameters);
        }

        #endregion
        #region SP - DataTable
        /// <summary>
        ///  Esegue una stored procedure con ritorno di dataset
        /// </summary>
        /// <param name="dt">DataTable di ritorno</param>
        /// <param name="procedureName">Nome della SP</param>
        /// <param name="parameters">
        ///  Parametri da associare alla SP
        /// </param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public void ExecuteStoredProc(DataTable dt, string procedureName,
            DataParameters parameters = null) {

            // DataTable variant of the stored procedure call; the name is used as given, as in the
            // DataSet variant.
            ImplicitOpening();
            DbCommand cmd = CreateCommand();

            if (mTransaction != null) {
                cmd.Transaction = this.mTransaction;
            }

            DateTime startTime = DateTime.UtcNow.ToIt();
            try {
                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = procedureName;

                DbDataAdapter da = this.mProviderFactory.CreateDataAdapter();

                da.SelectCommand = cmd;
                da.Fill(dt);
                // The table is renamed "table0" after every fill, replacing any name the caller
                // had set.
                dt.TableName = "table0";

                //SP output parameter
                foreach (DbParameter param in cmd.Parameters) {
                    if (param.Direction == ParameterDirection.InputOutput
                        || param.Direction == ParameterDirection.Output) {
                        // Same by-name copy-back of Output and InputOutput values as the other
                        // stored procedure overloads.
                        parameters[param.ParameterName].Value = param.Value;
                    }
                }

            } catch (Exception e) {
                AddDebugInfo(procedureName, parameters, e);
                Retry(e, () => ExecuteStoredProc(dt, procedureName, parameters));
            }
            finally {
                Log(procedureName, parameters, startTime);
                cmd.Parameters.Clear();
                ImplicitClosing();
            }
        }

        /// <summary>
        ///  Esegue una stored procedure con ritorno di dataset
        /// </summary>
        /// <param name="dt">DataTable di ritorno</param>
        /// <param name="procedureName">Nome della SP</param>
        /// <param name="parameter">
        ///  Parametro da associare alla SP
        /// </param>
        public void ExecuteStoredProc(DataTable dt, string procedureName, 
            DataParameter parameter) {
            // Single-parameter form wrapped in a collection for the main DataTable overload.
            DataParameters parameters = new DataParameters();
            parameters.Add(parameter);

            ExecuteStoredProc(dt, procedureName, parameters);
        }

        /// <summary>
        ///  Esegue una stored procedure con ritorno di dataset
        /// </summary>
        /// <param name="dt">DataTable di ritorno</param>
        /// <param name="procedureName">Nome della SP</param>
        public void ExecuteStoredProc(DataTable dt, string procedureName) {
            // Passes an empty collection, so no parameters are bound and no output values are
            // copied.
            ExecuteStoredProc(dt, procedureName, new DataParameters());
        }
        #endregion
 

        #region SP - Entity

        /// <summary>
        ///  Esegue la stored procedure ed assegna i campi di ritorno dalla SP
        ///  stessa all'istanza passata come parametro
        /// </summary>
        /// <param name="instance">
        ///  Istanza da assegnare con i valori restituiti dalla SP
        /// </param>
        /// <param name="procedureName">
        ///  Nome del SP da eseguire
        /// </param>
        /// <param name="parameters">
        ///  Parametri di input al SP
        /// </param>
        /// <returns>
        ///  Se ha aggiornato l'istanza dell'oggetto passato come parametro
        /// </returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public bool ExecuteStoredProc(IUpdatableEntity instance,
            string procedureName, DataParameters parameters) {
            // Runs the procedure through a reader and fills the given instance from the first row;
            // the boolean result tells the caller whether a row existed.
            ImplicitOpening();
            DbCommand cmd = CreateCommand();
            cmd.CommandText = procedureName;
            cmd.CommandType = CommandType.StoredProcedure;
            if (parameters != null) {
                foreach (DataParameter parameter in parameters) {
                    cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                }
            }

            if (this.mTransaction != null)
                cmd.Transaction = this.mTransaction;

            DbDataReader reader = null;
            try {
                
                // ExecuteReader is inside the try so both connection errors and procedure errors
                // reach AddDebugInfo and Retry.
                reader = cmd.ExecuteReader();

                // The property-to-column map is cached per entity type by GetPropertyMapper, and
                // CreateDynamicMapper then binds it to the columns this reader actually returns.
                PropertyMapper mapper = GetPropertyMapper(instance.GetType());
                DataReaderMapper<IUpdatableEntity> rm = 
                    new DataReaderMapper<IUpdatableEntity>();

                rm.CreateDynamicMapper(instance.GetType(), reader, mapper);
                // Only the first row is used. Its presence makes the entity Unchanged; its absence
                // makes it Added, which steers a later ExecuteUpdate(entity) toward an insert.
                if (reader.Read()) {
                    rm.ExecuteFill(reader, instance);
                    instance.State = EntityState.Unchanged;

                    return true;
                }

                instance.State = EntityState.Added;
                return false;
            }
            catch (Exception e) {
                AddDebugInfo(procedureName, parameters, e);
                return Retry(e, () => ExecuteStoredProc(instance,
                    procedureName, parameters));
            }
            finally {
                // The reader is closed before ImplicitClosing, since closing the connection while
                // a reader is still open would leave it mid-read.
                if (reader != null && !reader.IsClosed) {
                    reader.Close();
                }

                ImplicitClosing();
            }
        }

        /// <summary>
        ///  Esegue la stored procedure e crea un'istanza del tipo definito
        ///  come parametro
        /// </summary>
        /// <typeparam name="T">Tipo di istanza ritornata</typeparam>
        /// <param name="procedureName">
        ///  Nome del SP da eseguire
        /// </param>
        /// <param name="parameters">
        ///  Parametri di input al SP
        /// </param>
        /// <returns>Istanza da ritornare</returns>
        /// <remarks>
        ///  E' necessario che il tipo generico sia un'entità compatibile
        ///  con il framework per disporre dell'attributo TableDBName
        /// </remarks>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public T ExecuteStoredProc<T>(string procedureName,
            DataParameters parameters) where T : new() {
            // T may be a list type or a single entity type; the branch below is chosen by testing
            // the created instance for IList.
            ImplicitOpening();
            DbCommand cmd = CreateCommand();
            cmd.CommandText = procedureName;
            cmd.CommandType = CommandType.StoredProcedure;
            if (parameters != null) {
                foreach (DataParameter parameter in parameters) {
                    cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                }
            }

            DbDataReader reader = null;
            DateTime startTime = DateTime.UtcNow.ToIt();

            try {
                reader = cmd.ExecuteReader();

                // Requires a parameterless constructor, as the new() constraint states; the
                // instance is either filled in place or becomes the list that is returned.
                var retVal = Activator.CreateInstance<T>();

                if (retVal is IList) {
                    var result = (IList) (object) retVal;

                    // The record type is the first generic argument of T, so T must be a generic
                    // list such as List<Customer>.
                    var recordType = typeof(T).GetGenericArguments()[0];

                    // Extension column definitions registered for the record type are handed to
                    // the list when it implements IListExtensions; otherwise each item receives
                    // them individually in the loop below.
                    var listExtensions = GetPagedTypeExtensions(recordType);
                    if (listExtensions != null) {
                        if (result is IListExtensions listField) {
                            listField.Create(listExtensions);
                        }
                    }

                    PropertyMapper propertyMapper =
                        GetPropertyMapper(recordType);
                    DataReaderMapper<object> mapper =
                        new DataReaderMapper<object>();
                    mapper.CreateDynamicMapper(recordType, reader,
                        propertyMapper);

                    // Each row becomes a new record instance, filled by the dynamic mapper, given
                    // its extension values and marked IsValid when it implements IEntityDataInfo.
                    while (reader.Read()) {
                        object item = Activator.CreateInstance(recordType);
                        if (listExtensions != null) {
                            if (item is IEntityExtensions entity) {
                                if (!(result is IListExtensions)) {
                                    entity.Create(listExtensions);
                                }
                            }
                        }

                        mapper.ExecuteFill(reader, item);
                        ReadExtensionsCore(reader, item, result);

                        if (item is IEntityDataInfo info)
                            info.IsValid = true;

                        result.Add(item);
                    }

                    return retVal;
                }
                else {
                    
                    // Single-entity branch: the mapper is built for T itself.
                    PropertyMapper propertyMapper = GetPropertyMapper(typeof(T));
                    DataReaderMapper<T> mapper = new DataReaderMapper<T>();
                    mapper.CreateDynamicMapper(typeof(T), reader, 
                        propertyMapper);
                    
                    // Only the first row is read; further rows are ignored.
                    if (reader.Read()) {
                        mapper.ExecuteFill(reader, retVal);

                        if (retVal is IEntityDataInfo) {
                            ((IEntityDataInfo) retVal).IsValid = true;
                        }

                        return retVal;
                    }

                    // With no row, an IEntityDataInfo instance is returned with IsValid false,
                    // while any other T falls through to default(T), which is null for classes.
                    if (retVal is IEntityDataInfo) {
                        ((IEntityDataInfo) retVal).IsValid = false;
                        return retVal;
                    }
                }

                return default(T);
            }
            catch (Exception e) {
                AddDebugInfo(procedureName, parameters, e);
                return Retry(e, () => ExecuteStoredProc<T>(procedureName,
                    parameters));
            }
            finally {
                // Logged in the finally so failed and retried calls are timed too; the reader is
                // closed before the connection.
                Log(procedureName, parameters, startTime);

                if (reader != null && !reader.IsClosed) {
                    reader.Close();
                }

                ImplicitClosing();
            }
        }
        #endregion
        #endregion

        #region DataAdapter

        /// <summary>
        ///  Normalizza le sqlCommand in relazioni ai parametri, in quanto per
        ///  il database Oracle si è visto che i parametri devono essere nomi
        ///  posizionali
        /// </summary>
        /// <param name="sqlCommand">
        ///  SQL dalla quale effettuare la normalizzazione
        /// </param>
        /// <param name="parameters">
        ///  Parametri da associare all'SQL (non utilizzato)
        /// </param>
        /// <returns>
        ///  SQL normalizzata
        /// </returns>
        private string NormalizeSqlParam(string sqlCommand, 
            DataParameters parameters) {

            #region MSDB
            // ODBC binds parameters by position through '?' markers, so each "@Name" is replaced
            // by '?' as plain text. Example: "WHERE a=@id" becomes "WHERE a=?"; the DataParameters
            // order must match the order the markers appear in the SQL.
            if (this.mDBType == DataDBType.Odbc && parameters != null) {
                foreach (DataParameter parameter in parameters) {
                    sqlCommand = sqlCommand.Replace("@" + parameter.Name, "?");
                }
            }
            #endregion

            // For every database type except ODBC, and for null parameters, the SQL comes back
            // unchanged.
            return sqlCommand;
        }

        /// <summary>
        /// Loads the column definitions and key information of the query's result into dt without
        /// rows; no parameters or transaction are bound to the command.
        /// </summary>
        public void FillSchema(DataTable dt, string sqlCommand) {

            ImplicitOpening();

            sqlCommand = DecodeSQL(sqlCommand);
            DbCommand cmd = CreateCommand();

            cmd.CommandText = sqlCommand;
            DbDataAdapter da = this.mProviderFactory.CreateDataAdapter();
            da.SelectCommand = cmd; 
            da.FillSchema(dt, SchemaType.Source);

            ImplicitClosing();
        }

        /// <summary>
        /// Returns the provider's schema table for the query: one row per result column, describing
        /// it by name, type and other metadata, without running the query for data.
        /// </summary>
        public DataTable FillSchema2(string sqlCommand, 
            DataParameters parameters = null) {

            ImplicitOpening();
            sqlCommand = DecodeSQL(sqlCommand);

            DbCommand cmd = CreateCommand();
            cmd.CommandText = sqlCommand;

            if (parameters != null) {
                foreach (DataParameter item in parameters) {
                    cmd.Parameters.Add(GetDbParameter(cmd, item));
                }
            }

            // SchemaOnly asks the provider for column metadata only, so no rows are read.
            DbDataReader reader =
                cmd.ExecuteReader(CommandBehavior.SchemaOnly);
            
            
            DataTable retVal = reader.GetSchemaTable();
            reader.Close();



            ImplicitClosing();

            return retVal;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<Column> GetSchemaColumns(string tableName) {
            // Reads the column definitions of a table by running a query that can never return
            // rows.
            List<Column> retVal = new List<Column>();

            ImplicitOpening();

            DataTable dt = new DataTable();
            // "WHERE 0=1" is always false, so only the schema comes back; tableName is inserted
            // into the SQL text exactly as given.
            FillSchema(dt, $"SELECT * FROM {tableName} WHERE 0=1");

            foreach (Column column in dt.Columns.Cast<Column>()) {
                retVal.Add(column);
            }

            ImplicitClosing();

            return retVal;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public List<Column> GetSchemaColumnsFromSql(string sql) {

            // " WHERE 0 = 1" is appended to the given SQL, so it must end where a WHERE clause can
            // start. Example: "SELECT a, b FROM t" becomes "SELECT a, b FROM t WHERE 0 = 1".
            string sqlCommand = $"{sql} WHERE 0 = 1";
            List<Column> retVal = new List<Column>();

            ImplicitOpening();

            DataTable dt = new DataTable();
            FillSchema(dt, sqlCommand);

            foreach (Column column in dt.Columns.Cast<Column>()) {
                retVal.Add(column);
            }

            ImplicitClosing();

            return retVal;
        }


        #endregion

        /// <summary>
        ///  Esegue un aggiornamento sulla sorgente dati
        /// </summary>
        /// <param name="ds">
        ///  I dati che dovranno essere aggiornati
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL mediante cui eseguire l'aggiornamento dei dati
        /// </param>
        /// <param name="parameters">
        ///  Parametri da associare all'SQL
        /// </param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public void ExecuteUpdate(DataSet ds, string sqlStatement, 
            DataParameters parameters) {

            // This overload does not call ImplicitOpening, so CreateCommand and mProviderFactory
            // rely on an earlier Open.
            DbCommand cmd = CreateCommand();
            sqlStatement = DecodeSQL(sqlStatement);
            DateTime startTime = DateTime.UtcNow.ToIt();
            
            try {
                if (this.mTransaction != null) {
                    cmd.Transaction = this.mTransaction;
                }
                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }

                DbDataAdapter da = this.mProviderFactory.CreateDataAdapter();

                // The command builder derives the UPDATE statement from the SELECT in
                // sqlStatement, which therefore has to return the key columns of a single table.
                DbCommandBuilder cb = this.mProviderFactory.
                    CreateCommandBuilder();
                cmd.CommandText = sqlStatement;
                da.SelectCommand = cmd;
                cb.DataAdapter = da;

                // Access gets bracket quoting so column and table names are wrapped in [ ] in the
                // generated commands.
                if (this.mDBType == DataDBType.MSAccess) {
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                }

                da.UpdateCommand = cb.GetUpdateCommand();

                // Every table in the DataSet is pushed through the same adapter, whose commands
                // all come from the one SELECT.
                foreach (var table in ds.Tables.Cast<DataTable>()) {
                    da.Update(table);
                }
            }
            catch (Exception e) {
                AddDebugInfo(sqlStatement, parameters, e);
                Retry(e, () => ExecuteUpdate(ds, sqlStatement, parameters));
            }
            finally {
                Log(sqlStatement, parameters, startTime);
            }
        }

        /// <summary>
        ///  Esegue un aggiornamento sulla sorgente dati
        /// </summary>
        /// <param name="ds">
        ///  I dati che dovranno essere aggiornati
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL mediante cui eseguire l'aggiornamento dei dati
        /// </param>
        public void ExecuteUpdate(DataSet ds, string sqlStatement) {
            ExecuteUpdate(ds, sqlStatement, new DataParameters());
        }

        /// <summary>
        ///  Esegue un aggiornamento sulla sorgente dati
        /// </summary>
        /// <param name="dt">
        ///  I dati che dovranno essere aggiornati
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL mediante cui eseguire l'aggiornamento dei dati
        /// </param>
        /// <param name="parameters">
        ///  Parametri da associare all'SQL
        /// </param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public void ExecuteUpdate(DataTable dt, string sqlStatement, 
            DataParameters parameters) {

            // Unlike the DataSet overload, this one applies the ODBC placeholder rewrite before
            // decoding.
            sqlStatement = NormalizeSqlParam(sqlStatement, parameters);
            sqlStatement = DecodeSQL(sqlStatement);
            DbCommand cmd = CreateCommand();
            DateTime startTime = DateTime.UtcNow.ToIt();
            try {
                if (this.mTransaction != null) {
                    cmd.Transaction = this.mTransaction;
                }

                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }
                DbDataAdapter da = this.mProviderFactory.CreateDataAdapter();
                DbCommandBuilder cb = this.mProviderFactory.
                    CreateCommandBuilder();
                cmd.CommandText = sqlStatement;
                da.SelectCommand = cmd;
                // OverwriteChanges makes the generated WHERE clauses match on the primary key
                // only, so rows are written regardless of changes made by others since they were
                // read.
                cb.ConflictOption = ConflictOption.OverwriteChanges;
                cb.DataAdapter = da;

                if (this.mDBType == DataDBType.MSAccess) {
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                }

                da.UpdateCommand = cb.GetUpdateCommand();
                // Both update and insert commands are generated, so modified and newly added rows
                // in dt are written by one Update call.
                da.InsertCommand = cb.GetInsertCommand();

                da.Update(dt);
            }
            catch (Exception e) {
                AddDebugInfo(sqlStatement, parameters, e);
                Retry(e, () => ExecuteUpdate(dt, sqlStatement, parameters));
            }
            finally {
                Log(sqlStatement, parameters, startTime);
            }
        }
        
        /// <summary>
        ///  Esegue un aggiornamento sulla sorgente dati
        /// </summary>
        /// <param name="dt">
        ///  I dati che dovranno essere aggiornati
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL mediante cui eseguire l'aggiornamento dei dati
        /// </param>
        public void ExecuteUpdate(DataTable dt, string sqlStatement) {
            ExecuteUpdate(dt, sqlStatement, new DataParameters());
        }



        /// <summary>
        ///  Esegue una SQL e ne ritorna la sorgente dati
        /// </summary>
        /// <param name="ds">
        ///  DataSet nel quale caricare il ritorno della SQL
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL da eseguire
        /// </param>
        /// <param name="parameters">
        ///  Parametri da associare all'SQL
        /// </param>
        /// <param name="srcTableName">
        ///  Nome della tabella da associare al results set 
        ///  nel DataSet
        /// </param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public void ExecuteRead(DataSet ds, string sqlStatement,
            string srcTableName, DataParameters parameters) {

            // Fills a DataSet from a query, naming the result table when srcTableName is supplied.
            ImplicitOpening();

            sqlStatement = NormalizeSqlParam(sqlStatement, parameters);
            sqlStatement = DecodeSQL(sqlStatement);
            DbCommand cmd = CreateCommand();
            if (this.mTransaction != null)
                cmd.Transaction = this.mTransaction;
            DateTime startTime = DateTime.UtcNow.ToIt();

            try {
                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }

                cmd.CommandText = sqlStatement;

                DbDataAdapter da = this.mProviderFactory.CreateDataAdapter();
                da.SelectCommand = cmd;
                // With a name, the first result set lands in srcTableName; with null, the adapter
                // uses its default table names.
                if (srcTableName != null)
                    da.Fill(ds, srcTableName);
                else
                    da.Fill(ds);
            }
            catch (Exception e) {
                AddDebugInfo(sqlStatement, parameters, e);
                Retry(e, () => ExecuteRead(ds, sqlStatement, srcTableName, parameters));
            }
            finally {
                Log(sqlStatement, parameters, startTime);
                cmd.Parameters.Clear();

                ImplicitClosing();
            }
        }

        /// <summary>
        ///  Esegue una SQL e ne ritorna la sorgente dati
        /// </summary>
        /// <param name="ds">
        ///  DataSet nel quale caricare il ritorno della SQL
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL da eseguire
        /// </param>
        /// <param name="srcTableName">
        ///  Nome della tabella da associare al results set 
        ///  nel DataSet
        /// </param>
        public void ExecuteRead(DataSet ds, string sqlStatement,
            string srcTableName) {

            // Forwards with an empty parameter collection.
            ExecuteRead(ds, sqlStatement, srcTableName, new DataParameters());
        }

        /// <summary>
        ///  Esegue una SQL e ne ritorna la sorgente dati
        /// </summary>
        /// <param name="dt">
        ///  DataTable nel quale caricare il ritorno della SQL
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL da eseguire
        /// </param>
        /// <param name="parameters">
        ///  Parametri da associare all'SQL
        /// </param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public void ExecuteRead(DataTable dt, string sqlStatement,
            DataParameters parameters) {

            // DataTable form of ExecuteRead: same rewrite, bind and fill steps, with the table
            // renamed afterwards.
            ImplicitOpening();

            sqlStatement = NormalizeSqlParam(sqlStatement, parameters);
            sqlStatement = DecodeSQL(sqlStatement);

            DbCommand cmd = CreateCommand();
            if (this.mTransaction != null)
                cmd.Transaction = this.mTransaction;
            DateTime startTime = DateTime.UtcNow.ToIt();
            try {
                if (parameters != null) {
                    foreach (DataParameter parameter in parameters) {
                        cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                    }
                }

                cmd.CommandText = sqlStatement;

                DbDataAdapter da = this.mProviderFactory.CreateDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(dt);
                // The table is always renamed "table0" after filling, whatever name it had before.
                dt.TableName = "table0";
            }
            catch (Exception e) {
                AddDebugInfo(sqlStatement, parameters, e);
                Retry(e, () => ExecuteRead(dt, sqlStatement, parameters));
            }
            finally {
                Log(sqlStatement, parameters, startTime);
                cmd.Parameters.Clear();

                ImplicitClosing();
            }
        }

        /// <summary>
        ///  Esegue una SQL e ne ritorna la sorgente dati
        /// </summary>
        /// <param name="dt">
        ///  DataTable nel quale caricare il ritorno della SQL
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL da eseguire
        /// </param>
        public void ExecuteRead(DataTable dt, string sqlStatement) {
            // Forwards with an empty parameter collection.
            ExecuteRead(dt, sqlStatement, new DataParameters());
        }

        /// <summary>
        ///  Esegue una SQL e ne ritorna la sorgente dati
        /// </summary>
        /// <param name="dt">
        ///  DataTable nel quale caricare il ritorno della SQL
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL da eseguire
        /// </param>
        /// <param name="parameter">
        ///  Parametro da associare all'SQL
        /// </param>
        public void ExecuteRead(DataTable dt, string sqlStatement, 
            DataParameter parameter) {

            // Single-parameter form wrapped in a collection for the main DataTable overload.
            DataParameters parameters = new DataParameters();
            parameters.Add(parameter);

            ExecuteRead(dt, sqlStatement, parameters);
        }

        /// <summary>
        ///  Esegue un aggiornamento sulla sorgente dati
        /// </summary>
        /// <param name="entity">
        ///  Dato che dovrà essere aggiornato
        /// </param>
        /// <param name="sqlStatement">
        ///  SQL mediante cui eseguire l'aggiornamento dei dati
        /// </param>
        public void ExecuteUpdate(IUpdatableEntity entity, string sqlStatement) {
            // Writes one entity back according to its State; sqlStatement is a SELECT on the
            // target table that is used only to read its schema, not executed as DML.
            IList<FieldColumnInfo> extentionList = null;
            ImplicitOpening();
            DateTime startTime = DateTime.UtcNow.ToIt();

            // ReadSchema runs the SELECT schema-only inside the active transaction to get the
            // column list that SQLCommandBuilder needs.
            DataTable dtSchema = ReadSchema(sqlStatement);

            DbCommand cmd = CreateCommand();

            if (mTransaction != null) {
                cmd.Transaction = this.mTransaction;
            }

            // Extension columns take part in the generated SQL only when the entity carries
            // extension definitions and reports IsExtended.
            if (entity is IEntityExtensions entityExtensions &&
                entityExtensions.IsExtended) {
                extentionList = entityExtensions.Definitions;
            }

            PropertyMapper mapper = GetPropertyMapper(entity.GetType());
            SQLCommandBuilder builder = new SQLCommandBuilder(entity.GetType(),
                dtSchema, mapper, extentionList, this.mDBType);


            try {
                // Modified runs an UPDATE, Added an INSERT and Deleted a DELETE; any other state
                // runs nothing and the call only logs.
                switch (entity.State) {
                    case EntityState.Modified:
                        // update
                        builder.InitUpdateCommand(cmd);
                        builder.SetParametersValue(cmd, entity);
                        cmd.ExecuteNonQuery();
                        break;
                    case EntityState.Added:
                        // insert
                        builder.InitInsertCommand(cmd);
                        builder.SetParametersValue(cmd, entity);
                        cmd.ExecuteNonQuery();
                        break;
                    case EntityState.Deleted:
                        // delete
                        builder.InitDeleteCommand(cmd);
                        builder.SetParametersValue(cmd, entity);
                        cmd.ExecuteNonQuery();
                        break;
                }
            }
            catch (Exception e) {
                AddDebugInfo(sqlStatement, null, e);
                Retry(e, () => ExecuteUpdate(entity, sqlStatement));
            }
            finally {
                Log(sqlStatement, null, startTime);
                ImplicitClosing();
            }
        }

        /// <summary>
        /// Passes a null identity property, so no identity value is read back after inserts.
        /// </summary>
        public void ExecuteUpdate(IList entityList, string sqlStatement) {
            ExecuteUpdate(entityList, sqlStatement, null);
        }

        public void ExecuteUpdate(IList entityList, string sqlStatement, string identityProperty) {
            IList<FieldColumnInfo> extentionList = null;
            // Extension definitions come from the list when it supports them, otherwise from
            // PagedTypeExtensionsStore for the record type.
            if (entityList is IListExtensions entityExtensions) {
                extentionList = entityExtensions.Definitions;
            }

            Type recordType = TypeHelper.GetRowType(entityList);
            if (extentionList == null) {
                extentionList =
                    PagedTypeExtensionsStore.Current.Get(recordType);
            }

            // When the list tracks deletions, the collection returned by GetAll is what gets
            // iterated and written below.
            if (entityList is IListTrackingDelete track) {
                entityList = track.GetAll();
            }

            ImplicitOpening();
            IList list = entityList;
            DateTime startTime = DateTime.UtcNow.ToIt();

            DataTable dtSchema = ReadSchema(sqlStatement);
            PropertyMapper mapper = GetPropertyMapper(recordType);
            PropertyInfo[] infoArray = recordType.GetProperties();

            PropertyInfo identityPropInfo = null;
            if (!string.IsNullOrEmpty(identityProperty)) {
                // Property lookup is case-insensitive; when no property matches, identityPropInfo
                // stays null and inserts do not read an identity.
                identityPropInfo = infoArray.FirstOrDefault(
                    a => a.Name.ToLower() == identityProperty.ToLower());
            }

            // The three commands are built once and reused for every item; SetParametersValue only
            // refreshes their parameter values per item.
            DbCommand updateCmd = CreateCommand();
            if (mTransaction != null) {
                updateCmd.Transaction = this.mTransaction;
            }

            DbCommand insertCmd = CreateCommand();
            if (mTransaction != null) {
                insertCmd.Transaction = this.mTransaction;
            }

            DbCommand deleteCmd = CreateCommand();
            if (mTransaction != null) {
                deleteCmd.Transaction = this.mTransaction;
            }

            SQLCommandBuilder builder = new SQLCommandBuilder(
                recordType, dtSchema, mapper, extentionList, this.mDBType);

            
            builder.InitUpdateCommand(updateCmd);
            builder.InitInsertCommand(insertCmd);
            builder.InitDeleteCommand(deleteCmd);


            try {

                // Each element is cast to IUpdatableEntity by the foreach, so an element that does
                // not implement it throws InvalidCastException.
                foreach (IUpdatableEntity item in list) {
                    switch (item.State) {
                        case EntityState.Modified:
                            // update
                            builder.SetParametersValue(updateCmd, item);
                            updateCmd.ExecuteNonQuery();
                            break;
                        case EntityState.Added:
                            // insert

                            builder.SetParametersValue(insertCmd, item);
                            insertCmd.ExecuteNonQuery();

                            if (identityPropInfo != null) {
                                // Right after each insert, "select @@identity" fetches the last
                                // identity value generated on this connection, and it is stored in
                                // the property after Convert.ToInt32.
                                object identity = this.ExecuteScalar("select @@identity");
                                identityPropInfo.SetValue(item, Convert.ToInt32(identity), null);
                            }

                            break;
                        case EntityState.Deleted:
                            // delete

                            builder.SetParametersValue(deleteCmd, item);
                            deleteCmd.ExecuteNonQuery();
                            break;
                    }
                }
            }
            catch (Exception e) {
                AddDebugInfo(sqlStatement, null, e);
                Retry(e, () => ExecuteUpdate(entityList, sqlStatement,
                    identityProperty));
            }
            finally {
                Log(sqlStatement, null, startTime);
                ImplicitClosing();
            }
        }

        private PropertyMapper GetPropertyMapper(Type entityType) {
            PropertyMapper mapper = null;

            // Cached under this instance's runtime type and the entity's full name, so the
            // reflection scan below runs once per entity type.
            if (!CacheManager.ContainsKey(GetType(), entityType.FullName)) {
                mapper = new PropertyMapper(entityType);

                PropertyInfo[] infoArray = entityType.GetProperties();
                // Only properties marked with ColumnAttribute are mapped; the stored index points
                // into GetProperties(), which is how property values are later found by position.
                for (short i = 0; i < infoArray.Length; i++) {
                    object[] attrs = infoArray[i].GetCustomAttributes(
                        typeof(ColumnAttribute), false);
                    if (attrs.Length != 0) {
                        // A read-only property is still mapped; the trace line only reports it.
                        if (!infoArray[i].CanWrite) {
                            System.Diagnostics.Trace.WriteLine("Prop: " + 
                                infoArray[i].Name + " è readonly");
                        }

                        // The attribute's Name becomes the column name, falling back to the
                        // property name when it is null or empty.
                        string propName = ((ColumnAttribute)attrs[0]).Name;
                        if (string.IsNullOrEmpty(propName))
                            propName = infoArray[i].Name;

                        mapper.Add(new PropertyMapItem(propName, i));
                    }
                }

                CacheManager.Add(GetType(), entityType.FullName, mapper);
            }
            else {
                mapper = CacheManager.Get<PropertyMapper>(GetType(), entityType.FullName);
            }

            return mapper;
        }

        private void SetParametersValue(DbCommand cmd, object rowItem,
            PropertyMapper mapper, DataColumnCollection columnCollection,
                PropertyInfo[] propertyArray) {

                // Parameters whose SourceColumn is mapped take the property value at the mapped
                // index; null and null dates become DBNull.
                for (int j = 0; j < cmd.Parameters.Count; j++) {
                    if (mapper.Contains(cmd.Parameters[j].SourceColumn)) {
                        short index = mapper[cmd.Parameters[j].SourceColumn].
                            Index;
                        cmd.Parameters[j].Value = propertyArray[index].
                            GetValue(rowItem, null);

                        if (cmd.Parameters[j].Value == null) {
                            cmd.Parameters[j].Value = DBNull.Value;
                        }

                        if (cmd.Parameters[j].DbType == DbType.DateTime 
                            && DBHelper.IsNullDate((DateTime)cmd.Parameters[j].Value)) {
                            cmd.Parameters[j].Value = DBNull.Value;
                        }
                    }
                    else {
                        // Unmapped columns get a value from their DataColumn type: DBNull for
                        // DateTime and Binary parameters, otherwise the type's default from
                        // DBHelper.GetDefaultValue.
                        Type type = columnCollection[cmd.Parameters[j].
                            SourceColumn].DataType;

                        if (cmd.Parameters[j].DbType == DbType.DateTime ||
                            cmd.Parameters[j].DbType == DbType.Binary) {
                            cmd.Parameters[j].Value = DBNull.Value;
                        }
                        else
                            cmd.Parameters[j].Value = DBHelper.GetDefaultValue(type);
                    }
                }
        }

        public DatabaseInfo GetDatabaseInfo() {
            // The password is cleared so the returned info carries no secret.
            DatabaseInfo info = ConnectionStringHelper.GetDatabaseInfo(
                this.mConnectionString);

            info.Password = null;
            // A timeout found in the connection string wins. Otherwise the stored one is used:
            // info 0 and mCommandTimeout 60 give 60.
            info.CommandTimeOut = info.CommandTimeOut > 0 ? 
                info.CommandTimeOut : mCommandTimeout;

            return info;
        }

        public void BeginTransaction() {
            // Needs an open connection. Because Close disposes and clears mTransaction, the
            // transaction lasts across execute calls only when the connection was opened with
            // Open.
            this.mTransaction = this.mCnn.BeginTransaction();
        }

        public void CommitTransaction() {
            // Throws when no transaction is active; after Commit the field is cleared so later
            // commands are no longer attached.
            if (this.mTransaction == null)
                throw new ArgumentNullException();

            this.mTransaction.Commit();
            this.mTransaction = null;
        }

        public void RollbackTransaction() {
            // Same rule as CommitTransaction: no active transaction throws, and the field is
            // cleared after Rollback.
            if (this.mTransaction == null)
                throw new ArgumentNullException();

            this.mTransaction.Rollback();
            this.mTransaction = null;
        }

        private string DecodeSQL(string sql) {
            // SQL formulas are decoded for the current database type and user only when a
            // UserContext is present; otherwise the SQL is returned as is.
            if (UserContext.Current != null) {
                SQLFormulasManager manager = 
                    new SQLFormulasManager(sql);
                return manager.DecodeSQL(this.mDBType, UserContext.Current);
            }

            return sql;
        }
        
        public bool IsTranctionActive {
            get {
                return this.mTransaction != null;
            }
        }

        private DbParameter GetDbParameter(DbCommand cmd,
            DataParameter parameter) {

            // A DataParameter without a Name is rejected with a message telling the caller to
            // initialize it through SetValues().
            if (parameter.Name == null) {
                throw new Exception("Per utilizzare il parametro è " +
                    "necessario inizializzarlo tramite il metodo SetValues()");
            }

            DbParameter retVal = cmd.CreateParameter();
            retVal.ParameterName = parameter.Name;
            retVal.DbType = GetDbType(parameter.Type);
            retVal.Direction = GetParameterDirection(parameter.Direction);
            
            //string
            if (parameter.Type == DataType.String && 
                parameter.Operator == Operator.Like &&
                parameter.Value != null && 
                ((string)parameter.Value).IndexOf("%")==-1) 
            {
                retVal.Value = $"{parameter.Value}%";
            }
            else
            {
                retVal.Value = parameter.Value;
            }
            

            // Output and InputOutput strings get a fixed 1024 size; an input string's size is the
            // length of the final value, so "abc%" gives 4 and a null value gives 0.
            if (parameter.Type == DataType.String) {
                if (parameter.Direction == StoredProcedureDirection.Output
                    || parameter.Direction == StoredProcedureDirection.
                    InputOutput) {
                    retVal.Size = 1024;
                }
                else retVal.Size = Convert.ToString(retVal.Value).Length;
            }
            
            //Date
            if (parameter.Type == DataType.Date) {
                // Date parameters must hold a DateTime; a value DBHelper.IsNullDate recognizes is
                // sent as DBNull, replacing the value set above.
                retVal.Value = DBHelper.IsNullDate((DateTime)parameter.Value) 
                               ? DBNull.Value : parameter.Value;
            }

            //Decimal
            if (parameter.Type == DataType.Decimal) {
                // Precision 19 with scale 8 leaves 11 digits before the decimal point and 8 after.
                retVal.Precision = 19;
                retVal.Scale = 8;
            }

            // A remaining null becomes DBNull.Value, which providers require to send SQL NULL.
            if (retVal.Value == null) {
                retVal.Value = DBNull.Value;
            }

            return retVal;
        }


        /// <summary>
        ///  Direzione del parametro
        /// </summary>
        /// <param name="storedProcedureDirection"></param>
        /// <returns></returns>
        private ParameterDirection GetParameterDirection(
            StoredProcedureDirection storedProcedureDirection) {
            // Maps the framework's direction to ADO.NET's; an unlisted value throws
            // NotImplementedException.
            switch (storedProcedureDirection) {
                case StoredProcedureDirection.Input:
                    return ParameterDirection.Input;
                case StoredProcedureDirection.Output:
                    return ParameterDirection.Output;
                case StoredProcedureDirection.InputOutput:
                    return ParameterDirection.InputOutput;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        ///  Tipo del parametro
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private DbType GetDbType(DataType dataType) {
            // Date maps to DbType.Date rather than DateTime; any DataType not listed throws
            // NotImplementedException.
            switch (dataType) {
                case DataType.String:
                    return DbType.String;
                case DataType.Date:
                    return DbType.Date;
                case DataType.Boolean:
                    return DbType.Boolean;
                case DataType.Int:
                    return DbType.Int32;
                case DataType.Double:
                    return DbType.Double;
                case DataType.Decimal:
                    return DbType.Decimal;
                case DataType.Binary:
                    return DbType.Binary;
                default:
                    throw new NotImplementedException();
            }
        }

        private static void DumpParametersInException(
            DataParameters parameters, Exception e) {

            if (parameters != null) {
                foreach (DataParameter parameter in parameters) {
                    // Each parameter is added to Exception.Data under its name with its value as
                    // text, so a null value is recorded as an empty string.
                    e.Data.Add(parameter.Name.ToString(),
                        Convert.ToString(parameter.Value));
                }
            }
        }

        private DataTable ReadSchema(string sqlStatement) {
            // Schema-only fill used by the entity update methods; no parameters are bound, and no
            // try block surrounds it.
            DbDataAdapter da = this.mProviderFactory.CreateDataAdapter();
            DataTable dt = new DataTable();

            DbCommand cmd = CreateCommand();
            cmd.CommandText = sqlStatement;

            //transazione
            if (this.mTransaction != null) {
                // A command on a connection with a pending local transaction has to carry that
                // transaction, at least with SqlClient, or it is refused.
                cmd.Transaction = this.mTransaction;
            }

            da.SelectCommand = cmd;
            da.FillSchema(dt, SchemaType.Source);

            return dt;
        }

        public void ClearAllPools() {
            // siccome questa funzione è utilizzabile solamente se si utilizza
            // il database SQL Server, la esegue solamente nel caso  in cui
            // la connessione attiva sia del SQL Server
            if (this.mCnn == null ||
                this.mCnn.GetType() != typeof(SqlConnection)) {
                return;
            }

            SqlConnection.ClearAllPools();
        }

        /// <summary>
        /// Fills any object from the first row of a query; IUpdatableEntity state is set when the
        /// object implements it.
        /// </summary>
        public bool ExecuteRead(object instance, string sqlCommand,
            DataParameters parameters = null) {

            ImplicitOpening();

            sqlCommand = NormalizeSqlParam(sqlCommand, parameters);
            sqlCommand = DecodeSQL(sqlCommand);

            DbCommand cmd = CreateCommand();
            cmd.CommandText = sqlCommand;

            if (this.mTransaction != null)
                cmd.Transaction = this.mTransaction;

            if (parameters != null) {
                foreach (DataParameter parameter in parameters) {
                    cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                }
            }

            DbDataReader reader = null;

            try {
                reader = cmd.ExecuteReader();

                PropertyMapper mapper = GetPropertyMapper(instance.GetType());
                DataReaderMapper<object> arm = new DataReaderMapper<object>();
                arm.CreateDynamicMapper(instance.GetType(), reader, mapper);

                bool retVal;

                IUpdatableEntity entity = instance as IUpdatableEntity;

                // A row marks an entity Unchanged and returns true; no row marks it Added and
                // returns false.
                if (reader.Read()) {
                    arm.ExecuteFill(reader, instance);
                    if (entity != null) {
                        entity.State = EntityState.Unchanged;
                    }

                    retVal = true;
                }
                else {
                    if (entity != null) {
                        entity.State = EntityState.Added;
                    }

                    retVal = false;
                }

                // Called after Read, so extension values come from the current row; with no rows
                // HasRows is false and nothing is read.
                ReadExtensionsCore(reader, instance);

                return retVal;
            }
            catch (Exception e) {

                // The message "sqlCommand ='…'" embeds the SQL. Retry receives this wrapper, which
                // is not a SqlException, so it rethrows the wrapper with the original error as
                // InnerException.
                StringBuilder txtMsg =
                    new StringBuilder("sqlCommand ='[!1]'");
                txtMsg.Replace("[!1]", sqlCommand);

                return Retry(
                    new Exception(txtMsg.ToString(), e),
                    () => ExecuteRead(instance, sqlCommand, parameters)
                );
            }
            finally {
                if (reader != null && !reader.IsClosed) {
                    reader.Close();
                }

                ImplicitClosing();
            }
        }

        /// <summary>
        /// Preferred by overload resolution over the object version whenever the argument's static
        /// type is IUpdatableEntity.
        /// </summary>
        public bool ExecuteRead(IUpdatableEntity instance,
            string sqlCommand, DataParameters parameters = null) {

            ImplicitOpening();

            sqlCommand = NormalizeSqlParam(sqlCommand, parameters);
            sqlCommand = DecodeSQL(sqlCommand);

            DbCommand cmd = CreateCommand();
            cmd.CommandText = sqlCommand;

            if (this.mTransaction != null)
                cmd.Transaction = this.mTransaction;

            if (parameters != null) {
                foreach (DataParameter parameter in parameters) {
                    cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                }
            }

            DbDataReader reader = null;

            try {
                reader = cmd.ExecuteReader();

                PropertyMapper mapper = GetPropertyMapper(instance.GetType());
                DataReaderMapper<IUpdatableEntity> arm = 
                    new DataReaderMapper<IUpdatableEntity>();
                arm.CreateDynamicMapper(instance.GetType(), reader, mapper);

                bool retVal;

                // A row marks the entity Unchanged; no row marks it Added, so a later
                // ExecuteUpdate(entity) inserts it.
                if (reader.Read()) {
                    arm.ExecuteFill(reader, instance);

                    instance.State = EntityState.Unchanged;
                    retVal = true;
                }
                else {
                    instance.State = EntityState.Added;
                    retVal = false;
                }

                // Extension values are read from the current row after the mapped properties are
                // filled.
                ReadExtensionsCore(reader, instance);

                return retVal;
            }
            catch (Exception e) {
                AddDebugInfo(sqlCommand, parameters, e);
                return Retry(e, () => ExecuteRead(instance, sqlCommand, parameters)
                );
            }
            finally {

                if (reader != null && !reader.IsClosed) {
                    reader.Close();
                }

                ImplicitClosing();
            }
        }

        private void ReadExtensionsCore(DbDataReader reader, object instance,
            IList list = null) {

            // Only instances implementing IEntityExtensions get extension values; when read into
            // an extended list, the item first takes the list's definitions.
            if (instance is IEntityExtensions extensions) {
                if (list != null) {
                    if (list is IListExtensions listExtensions && 
                        listExtensions.IsExtended) {
                        extensions.Create(listExtensions.Definitions);
                    }
                }

                if (reader.HasRows) {
                    if (extensions.IsExtended) {
                        foreach (FieldColumnInfo item in extensions.Definitions) {

                            // Each defined extension is looked up by column name, so every
                            // definition must match a column in the result; NULL cells become the
                            // default of the column's field type.
                            int index = reader.GetOrdinal(item.Name);
                            if (!reader.IsDBNull(index)) {
                                extensions.Extensions[item.Name] = reader.GetValue(index);
                            }
                            else {
                                extensions.Extensions[item.Name] =
                                    DBHelper.GetDefaultValue(reader.GetFieldType(index));
                            }
                        }
                    }
                }
            }
        }

        public object ExecuteRead(Type type, string sqlCommand,
            DataParameters parameters) {

            // Passes the type's assembly-qualified name, the method name "ExecuteRead", this
            // instance and the arguments to MethodHelper.CallDynamicFunc.
            return MethodHelper.CallDynamicFunc<DataDB, string, DataParameters, 
                object>(type.AssemblyQualifiedName, typeof(DataDB),
                "ExecuteRead", this, sqlCommand, parameters);
        }

        public T ExecuteRead<T>(string sqlCommand, DataParameter parameter)
            where T : new() {
            // Wraps the single parameter and forwards to the overload with extensions set to null.
            return ExecuteRead<T>(sqlCommand, new DataParameters(parameter));
        }

        public T ExecuteRead<T>(string sqlCommand) where T : new() {
            // Forwards with an empty parameter collection.
            return ExecuteRead<T>(sqlCommand, new DataParameters());
        }

        public T ExecuteRead<T>(string sqlCommand, 
            List<FieldColumnInfo> extensions) where T : new() {
            // Forwards with an empty parameter collection and the given extension definitions.
            return ExecuteRead<T>(sqlCommand, new DataParameters(), extensions);
        }

        public T ExecuteRead<T>(string sqlCommand, DataParameters parameters)
            where T : new() {

            // Forwards with no extension definitions, so CreateIstance leaves the new instance
            // untouched.
            return ExecuteRead<T>(sqlCommand, parameters, null);
        }


        /// <summary>
        ///  Carica un'istanza del tipo (classe o tabella/vista) dati gli SQL
        ///  ed i parametri
        /// </summary>
        /// <typeparam name="T">
        ///  Tipo di classe da creare
        /// </typeparam>
        /// <param name="sqlCommand">
        ///  Comando SQL da eseguire
        /// </param>
        /// <param name="parameters">
        ///  Parametri da associare all'SQL
        /// </param>
        /// <returns>
        ///  Istanza della classe caricata tramite le SQL e parametri
        ///  passati
        /// </returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Nessun rischio")]
        public T ExecuteRead<T>(string sqlCommand, DataParameters parameters,
            List<FieldColumnInfo> extensions) where T : new() {

            // Main generic read: T can be a list, filled with one item per row, or a single entity
            // filled from the first row.
            ImplicitOpening();

            sqlCommand = NormalizeSqlParam(sqlCommand, parameters);
            sqlCommand = DecodeSQL(sqlCommand);

            DbCommand cmd = CreateCommand();
            cmd.CommandText = sqlCommand;

            if (this.mTransaction != null) {
                cmd.Transaction = this.mTransaction;
            }

            if (parameters != null) {
                foreach (DataParameter parameter in parameters) {
                    cmd.Parameters.Add(GetDbParameter(cmd, parameter));
                }
            }

            DbDataReader reader = null;
            DateTime startTime = DateTime.UtcNow.ToIt();

            try {
                reader = cmd.ExecuteReader();
                // The instance is created after ExecuteReader has succeeded; extension definitions
                // are applied to it before it is filled.
                T retVal = CreateIstance<T>(extensions);

                // List types go to ReadListCore; everything else to ReadEntityCore, which can
                // return default(T) when there is no row.
                if (retVal is IList list) {
                    return ReadListCore<T>(reader, list);
                }
                return ReadEntityCore<T>(reader, retVal);                
            } 
            catch (Exception e) {
                AddDebugInfo(sqlCommand, parameters, e);
                return Retry(
                    e, () => ExecuteRead<T>(sqlCommand, parameters, extensions)
                );
            }
            finally {
                // Logs the call and closes the reader whether it succeeded, failed or was retried,
                // before any implicit connection close.
                Log(sqlCommand, parameters, startTime);
                if (reader != null && !reader.IsClosed) {
                    reader.Close();
                }

                ImplicitClosing();
            }
        }

        private void AddDebugInfo(string sql, DataParameters parameters, Exception ex) {
            // Attaches the SQL, every parameter value, the SqlException number, error code and
            // procedure when present, and the configured CommandTimeout to the exception, so it
            // can be diagnosed without the call site.
            if (!string.IsNullOrEmpty(sql)) {
                ex.AddInfo("SQL", sql);
            }

            if (parameters != null) {
                DumpParametersInException(parameters, ex);
            }

            SqlException sqlEx = ex as SqlException;
            if (sqlEx != null) {
                ex.AddInfo("SqlException.Number", sqlEx.Number);
                ex.AddInfo("SqlException.ErrorCode", sqlEx.ErrorCode);

                if (!string.IsNullOrEmpty(sqlEx.Procedure)) {
                    ex.AddInfo("SqlException.Procedure", sqlEx.Procedure);
                }
            }

            ex.AddInfo("CommandTimeout", mCommandTimeout);
        }

        private T CreateIstance<T>(List<FieldColumnInfo> extensions) where T : new() {
            // Definitions are applied to both interfaces when T implements both, giving a list and
            // its entity view the same columns.
            T retVal = Activator.CreateInstance<T>();

            if (extensions != null) {
                if (retVal is IEntityExtensions) {
                    IEntityExtensions ie = (IEntityExtensions)(object)retVal;
                    ie.Create(extensions);
                }

                if (retVal is IListExtensions) {
                    IListExtensions le = (IListExtensions)(object)retVal;
                    le.Create(extensions);
                }
            }

            return retVal;
        }

        private T ReadEntityCore<T>(DbDataReader reader, T instance) where T : new() {
            // Fills the instance from the first row only; later rows are ignored.
            PropertyMapper mapper = GetPropertyMapper(typeof(T));
            DataReaderMapper<T> arm = new DataReaderMapper<T>();
            arm.CreateDynamicMapper(typeof(T), reader, mapper);

            // A found row marks the instance IsValid and Unchanged when it implements those
            // interfaces.
            if (reader.Read()) {
                arm.ExecuteFill(reader, instance);
                ReadExtensionsCore(reader, instance);

                if (instance is IEntityDataInfo) {
                    ((IEntityDataInfo)instance).IsValid = true;
                }

                if (instance is IUpdatableEntity) {
                    ((IUpdatableEntity)instance).State = EntityState.Unchanged;
                }

                return instance;
            }

            // With no row, an IEntityDataInfo instance comes back with IsValid false, while other
            // types return default(T), null for classes.
            if (instance is IEntityDataInfo) {
                ((IEntityDataInfo)instance).IsValid = false;
                return instance;
            }

            return default(T);
        }

        private List<FieldColumnInfo> GetPagedTypeExtensions(Type type) {
            // Returns the extension definitions registered for the type, or whatever the store
            // returns when none are registered.
            return PagedTypeExtensionsStore.Current.Get(type);
        }

        private T ReadListCore<T>(DbDataReader reader, IList list)
            where T : new() {

            // The row type comes from TypeHelper.GetRowType on T, and the mapper is built once for
            // all rows.
            Type type = TypeHelper.GetRowType(typeof(T));
            PropertyMapper mapper = GetPropertyMapper(type);
            DataReaderMapper<object> arm = new DataReaderMapper<object>();
            arm.CreateDynamicMapper(type, reader, mapper);

            List<FieldColumnInfo> listExtensions =
                GetPagedTypeExtensions(type);

            // A list supporting extensions receives the definitions once; otherwise each new item
            // receives them directly.
            if (listExtensions != null) {
                if (list is IListExtensions listField) {
                    listField.Create(listExtensions);
                }
            }

            while (reader.Read()) {
                object item = Activator.CreateInstance(type);

                if (listExtensions != null) {
                    if (item is IEntityExtensions entity) {
                        if (!(list is IListExtensions)) {
                            entity.Create(listExtensions);
                        }
                    }
                }

                arm.ExecuteFill(reader, item);
                ReadExtensionsCore(reader, item, list);

                // Items are added before being marked IsValid and Unchanged.
                list.Add(item);

                if (item is IEntityDataInfo) {
                    ((IEntityDataInfo)item).IsValid = true;
                }

                if (item is IUpdatableEntity) {
                    ((IUpdatableEntity)item).State = EntityState.Unchanged;
                }
            }

            // Delete tracking is switched on only after all rows are loaded, so the initial Add
            // calls happen with tracking off.
            if (list is IListTrackingDelete track) {
                track.Enabled = true;
            }

            return (T)list;
        }

         [EditorBrowsable(EditorBrowsableState.Never)]
        public IList ExecuteRead(string typeName, string sqlCommand,
            DataParameters parameters) {

            // Passes the type name, the method name "Create", this instance and the arguments to
            // MethodHelper.CallDynamicFunc.
            return MethodHelper.CallDynamicFunc<DataDB, string, DataParameters, IList>
                (typeName, typeof(DataDB), "Create", this, sqlCommand, parameters);
        }

        private static IList Create<T>(DataDB db, string sql,
            DataParameters parameters) {
            // Reads into a List<T>, which satisfies both the new() constraint and the IList return
            // type.
            return db.ExecuteRead<List<T>>(sql, parameters);
        }

        /// <summary>
        /// Permette il recupero dei parametri di una stored procedure
        /// </summary>
        /// <param name="procedureName">SP</param>
        /// <returns>Parametri definiti nella SP</returns>
        public DataParameters DeriveSPParameters(string procedureName) {

            // Asks the server for the procedure's parameters; the command is cast to SqlCommand,
            // so this works only with the SqlClient provider.
            DataParameters retVal = new DataParameters();
            try {
                ImplicitOpening();

                DbCommand cmd = CreateCommand();
                cmd.CommandText = procedureName;
                cmd.CommandType = CommandType.StoredProcedure;

                if (this.mTransaction != null) {
                    cmd.Transaction = this.mTransaction;
                }

                SqlCommandBuilder.DeriveParameters((SqlCommand) cmd);
                foreach (SqlParameter item in cmd.Parameters) {
                    // The return-value parameter is skipped; every other parameter becomes a
                    // DataParameter named as on the server, with the DataType's default value.
                    if (item.ParameterName != "@RETURN_VALUE") {
                        
                        DataType type = GetDataType(item.DbType);
                        retVal.Add(new DataParameter(item.ParameterName, type,
                            DBHelper.GetDefaultValue(type)));
                    }
                }

                return retVal;
            }
            catch (Exception e) {
                // The partially built collection is attached to the exception before the bare
                // throw rethrows it unchanged; no retry is attempted here.
                AddDebugInfo(procedureName, retVal, e);
                throw;
            }
            finally {
                ImplicitClosing();
            }
        }

        private DataType GetDataType(DbType type) {
            // Only these DbType values are mapped; any other, for example DbType.DateTime or
            // DbType.Int64, ends in NotImplementedException.
            switch (type) {
                case DbType.Binary:
                    return DataType.Binary;
                case DbType.Boolean:
                    return DataType.Boolean;
                case DbType.Date:
                    return DataType.Date;
                case DbType.Decimal:
                    return DataType.Decimal;
                case DbType.Double:
                    return DataType.Double;
                case DbType.Int32:
                    return DataType.Int;
                case DbType.AnsiString:
                case DbType.String:
                case DbType.AnsiStringFixedLength:
                    return DataType.String;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Explicit interface implementation: Dispose is reachable only through IDisposable, for
        /// example from a using block.
        /// </summary>
        void IDisposable.Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, the logger is disposed and the connection closed; the finalizer
        /// path skips both and only sets the flag.
        /// </summary>
        private void Dispose(bool disposing) {
            if (!mAlreadyDisposed) {
                if (disposing) {                    
                    if (mLog != null) {
                        mLog.Dispose();
                    }
                    mLog = null;

                    Close();
                }
            }
            mAlreadyDisposed = true;
        }

        private void Log(string sqlStatement, DataParameters parameters, 
            DateTime now) {
            // Create logger class instance if enable
            if (mLog == null || !DisableLog) {
                // DataDBLogFactory.Create() runs again on each call while DisableLog is false,
                // replacing mLog, and also when DisableLog is true but mLog is still null.
                mLog = DataDBLogFactory.Create();
            }

            if (DisableLog || mLog == null) {
                // This return is outside the try, so the finally below never runs and no log
                // cleanup is queued when logging is off.
                return;
            }

            try {
                int frameId = 1;
                var method = new System.Diagnostics.StackFrame(frameId).GetMethod();
                System.Reflection.MethodBase prevMethod = null;

                // Walks up from the caller of Log past every frame whose type name contains
                // "pellarex.estroaf.", so the log names the application method that ran the query.
                // Example: App.Load → ExecuteRead<T> → ExecuteRead<T>(3 args) → Log logs App.Load.
                // After about ten frames it stops and logs whichever method it reached.
                while (method != null && frameId <= 10) {
                    if (!method.DeclaringType.AssemblyQualifiedName.ToLower().Contains("pellarex.estroaf.")) {
                        break;
                    }

                    frameId++;
                    prevMethod = new System.Diagnostics.StackFrame(frameId).GetMethod();
                    if (prevMethod == null || prevMethod.DeclaringType == null) {
                        break;
                    }
                    method = prevMethod;
                }

                // Logs the elapsed time, the declaring type name and method name found by the
                // frame walk, the SQL and its parameters.
                mLog.Log((DateTime.Now - now), method.DeclaringType.Name, method.Name, sqlStatement, parameters);
            }
            catch (Exception) {
                // Logger not initialize, cannot do anything
                return;
            }
            finally {
                // Once log every day, clear previous logged sqls
                ThreadPoolHelper.QueueUserWorkItem(() => {
                    // Runs on a worker thread. The log is cleared on the first run and then
                    // whenever more than one day has passed since the time stored in CacheManager;
                    // last clear at 10:00 one day and now at 11:00 the next gives 1.04 days, so it
                    // clears.
                    try {
                        const string LastLogCleanerName = "LastLogCleanTime";
                        bool needToClear = false;

                        if (CacheManager.ContainsKey(GetType(), LastLogCleanerName)) {
                            DateTime lastClear = CacheManager.Get<DateTime>(GetType(), LastLogCleanerName);
                            if ((now - lastClear).TotalDays > 1) {
                                needToClear = true;
                            }
                        }
                        else { needToClear = true; }

                        if (needToClear) {
                            mLog.ClearLog();
                            // The stored timestamp is the start time of the call that triggered
                            // the clear, and any error in this work item is swallowed.
                            CacheManager.Add(GetType(), LastLogCleanerName, now);
                        }
                    }
                    catch (Exception) { }
                });
            }
        }
    }
}
