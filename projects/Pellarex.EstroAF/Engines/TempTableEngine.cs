using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// TempTableEngine è la classe rappresenta il framework di gestione delle tabelle temporanee.
    /// </summary>
    /// <remarks>
    /// Le tabelle temporanee sono la pricipale risorsa atta a visualizare dati nel lato logico/visuale 
    /// del framework.</br>
    /// Attraverso questa libreria ogni utente può lavorare su una tabella temporanea in completa 
    /// isolamento.</br>
    /// Il lavoro può essere fatto direttamente sulle tabelle temporanee manualmente e richiamando o 
    /// produndo stored procedure, oppure si può utilizzare gli oggetti della libreria portale (TempTable)
    /// e con la libreria Infranet.Controls mostrare i dati in maniera dinamica.</br>
    /// La stessa classe incorpora il meccanismo di accesso concorrenziale alla stessa quando due 
    /// utenti modificano lo stesso record contemporaneamente.</br>
    /// Il meccanismo di gestione tabelle temporanee evita che le informazioni vengano sovrascritte nel 
    /// database e possa diventare inconsistente rispetto ai dati mostrati all'utente prima della modifica</br>
    /// Il controllo sulle modifiche viene fatto a livello di record. Il meccanismo tiene traccia delle 
    /// chiavi modificate per ogni record sulla base di un ID univoco che viene tenuto in un campo apposito
    /// della tabella. </br>
    /// Al momento della pubblicazione dei dati il meccanismo fa un confronto tra gli ID presenti in tabella
    /// e quelli utilizzati dall'utente o dal programmatore per scrivere sul record. Se sono diversi allora
    /// la modifica corrente viene rigettata e viene sollevata un eccezione di tipo concorrenza.</br>
    /// Cio' indica che qualcuno ha modificato i valori di quel record senza aggiornare quindi gli ID.</br>
    /// Se la modifica passa il controllo allora i dati vengono pubblicati.
    /// </remarks>
    public static class TempTableEngine
    {
        /// <summary>
        /// Each temp table is a real table in tempdb under a generated name, not a session #table,
        /// so it outlives the connection until something drops it. That is why every name is
        /// recorded in SysTempTables with user, client, item and date, and why the Drop methods go
        /// through that registry. Every table carries three fixed columns. IdColumn is an identity
        /// primary key used for paging and for writing rows back. IsSelected holds the grid
        /// selection. TempTableColumnState holds the row's pending state, so deleted rows stay in
        /// the table and every read filters them out. Create and CheckPlaceholder look for this
        /// marker with a case-sensitive search.
        /// </summary>
        private const string PLACEHOLDER = "TBL_NAME";

        /// <summary>
        /// Numero di record per pagina
        /// </summary>
        public static int TempTableRecordPerPage
        {
            get
            {
                // -1 means the setting has not been read yet. From then on the value is cached. A
                // missing key or a non-numeric value gives 0, which GetPageData treats as "no page
                // size". Concurrent first reads may both read the setting, and they store the same
                // value.
                if (mTempTableRecordPerPage == -1)
                {
                    string strRecordPerPage = ConfigurationManager.AppSettings["RecordPerPage"];
                    // This is set to 0 before parsing, so a missing key is cached as 0 and the
                    // configuration is not read again. TryParse also leaves 0 on failure.
                    mTempTableRecordPerPage = 0;
                    if (strRecordPerPage != null)
                    {
                        int.TryParse(strRecordPerPage, out mTempTableRecordPerPage);
                    }
                }
                return mTempTableRecordPerPage;
            }
        }

        /// <summary>
        /// Numero di record per pagina
        /// </summary>
        public static int TempMasterSlaveRecordPerPage
        {
            get
            {
                // Same caching as TempTableRecordPerPage, read from MasterSlaveRecordPerPage.
                if (mTempMasterSlaveRecordPerPage == -1)
                {
                    string strRecordPerPage = ConfigurationManager.AppSettings["MasterSlaveRecordPerPage"];
                    mTempMasterSlaveRecordPerPage = 0;
                    if (strRecordPerPage != null)
                    {
                        int.TryParse(strRecordPerPage, out mTempMasterSlaveRecordPerPage);
                    }
                }
                return mTempMasterSlaveRecordPerPage;
            }
        }

        #region Column State

        /// <summary>
        /// Effettua il reset dello stato di tutte le tabelle temporanee nel database
        /// </summary>
        /// <param name="tableList"></param>
        public static void ResetColumnState(List<TempTable> tableList)
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                db.BeginTransaction();
                // All tables are reset in one transaction, so one failure leaves every table
                // unchanged.
                foreach (TempTable tmpTable in tableList)
                {
                    db.ExecuteCommand(string.Format("UPDATE {0} SET TempTableColumnState=0", tmpTable.Name));
                }
                db.CommitTransaction();
            }
            catch (System.Exception)
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// Effettua il reset dello stato di tutte le tabelle temporanee nel database
        /// </summary>
        /// <param name="table"></param>
        public static void ResetColumnState(TempTable table)
        {
            // A null table does nothing. This overload runs without a transaction.
            if (table != null)
            {
                DataDB db = DataDBFactory.DBCreate();
                db.Open();
                db.ExecuteCommand(string.Format("UPDATE {0} SET TempTableColumnState=0", table.Name));
                db.Close();
            }
        }

        /// <summary>
        /// Restituisce il placeholder utilizzato per eseguire creazioni dinamiche di tabelle temporanee.
        /// </summary>
        public static string TablePlaceHolder
        {
            get
            {
                return PLACEHOLDER;
            }
        }

        /// <summary>
        /// Crea una nuova tabella temporanea popolata dall'istruzione sql.
        /// </summary>
        /// <param name="itemName">Nome dell'elemento.</param>
        /// <param name="sql">Sql con il quale popolare la tabella temporanea.</param>
        /// <param name="name">Nome della temp table.</param>
        /// <param name="parameters">Parametri da applicare alla query.</param>
        /// <param name="doNotReadFirstPage">Indica se non leggere la prima pagina dei dati durante la creazione della tabella temporanea.</param>
        /// <returns>Tabella temporanea creata.</returns>
        /// <remarks>
        /// Viene creata una nuova tabella temporanea sull'esecuzione dello <i>sql</i> e la popolarne i
        /// campi utilizzandolo.</br>
        /// All interno della query dovrebbe esserci il placeholder TBL_NAME per indicare dove 
        /// questa venga aggiunta in fase di esecuzione dinamica.</br>
        /// In oltre la tabella conterrà il campo "IdColumn" e il campo
        /// TempTableColumnState</br>
        /// </remarks>
        public static TempTable Create(string itemName, string sql, string name, DataParameters parameters, bool doNotReadFirstPage)
        {
            string tempTable = "";
            if (!CheckPlaceholder(sql))
            {
                throw new Exception(string.Format("Manca il table placeholder {0}", PLACEHOLDER));
            }

            DataDB db = DataDBFactory.DBCreate();
            try
            {
                // The name is registered before the table exists. The catch below can then both
                // drop a partly built table and remove its registry row.
                tempTable = SysTT_Add(db, itemName);
                GenerateTableAndFill(sql, tempTable, db, parameters);         
            }
            catch    // cleanup is going to be done, but we want this exception to continue up the call chain
            {
                SysTT_Remove(db, tempTable);                
                throw;
            }
            IPagedData retObj = new TempTable(tempTable, name);
            // Paging reuses the query's own trailing ORDER BY, with aliases removed, so pages come
            // back in the order the query declared.
            retObj.OrderBy = GetOrderByList(sql);
            
            if (doNotReadFirstPage)
            {
                // The caller gets an empty result without any query being run against the new
                // table.
                retObj.SetPagerResult(new PagerResult { DataTable = new DataTable() });
            }
            else
            {
                retObj.SetPagerResult(GetFirstPageData(retObj, TempTableRecordPerPage));
            }

            return (TempTable)retObj;
        }

        private static string GetOrderByList(string sql)
        {
            string orderBy = null;
            // The negative lookahead takes the ORDER BY with no later ORDER BY after it. Because
            // "." does not match a newline, "later" means later on the same line.
            Match match = Regex.Match(sql, @"order\s+by(?!.*order\s+by)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            if (match.Success)
            {
                orderBy = sql.Substring(match.Index + match.Length);
                // If the text after ORDER BY contains where, join, into or from, it is treated as
                // not being a trailing sort, and no ordering is kept. There are no word
                // boundaries, so a column name that merely contains one of these words, such as
                // DateFrom, also gives null.
                match = Regex.Match(orderBy, @"where|join|into|from", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                if (!match.Success)
                {
                    var temp = orderBy.Split(',');
                    List<string> lst = new List<string>();
                    foreach (var item in temp)
                    {
                        // Aliases are removed because the temp table has none. " t.Name DESC"
                        // becomes "Name DESC". "ISNULL(t.Code" becomes "ISNULL(Code", because the
                        // split on commas has already separated its second argument. Only the text
                        // between the first and second dot is kept, so "a.b.c" becomes "b".
                        if (item.Contains('.'))
                        {
                            List<string> itemParts = new List<string>();
                            var dotParts = item.Split('.');
                            int pos = dotParts[0].LastIndexOf('(');
                            if (pos != -1)
                            {
                                itemParts.Add(dotParts[0].Substring(0, pos).Trim());
                            }
                            itemParts.Add(dotParts[1].Trim());
                            lst.Add(string.Join("(", itemParts));
                        }
                        else
                        {
                            lst.Add(item);
                        }
                    }
                    orderBy = string.Join(",", lst);
                }
                else
                {
                    orderBy = null;
                }
            }

            return orderBy;
        }

        /// <summary>
        /// Crea e popola una TempTable dinamicamente (generica)
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        /// <param name="sql">Query SQL con la quale popolare la TempTable</param>
        /// <param name="name">Nome della TempTable</param>
        /// <param name="parameters">Eventuali parametri da applicare alla query</param>
        /// <returns>TempTable creata e popolata</returns>
        public static TempTable Create<T>(string itemName, string sql, string name, DataParameters parameters, bool doNotReadFirstPage) where T : class, ITempTableItem, new()
        {
            string realTableName = "";
            if (!CheckPlaceholder(sql))
            {
                throw new Exception(string.Format("Manca il table placeholder {0}", PLACEHOLDER));
            }

            DataDB db = DataDBFactory.DBCreate();
            try
            {
                realTableName = SysTT_Add(db, itemName);
                GenerateTableAndFill(sql, realTableName, db, parameters);                
            }
            catch    // cleanup is going to be done, but we want this exception to continue up the call chain
            {
                SysTT_Remove(db, realTableName);                
                throw;
            }

            IPagedData retObj = new TempTable(realTableName, name);
            retObj.OrderBy = GetOrderByList(sql);

            if (doNotReadFirstPage)
            {
                // The typed placeholder reports page 1 of 0 pages with no records, so a bound grid
                // shows an empty list.
                retObj.SetPagerResult(new PagerResult { Data = new ObservableList<T>(), Page = 1, Pages = 0, Records = 0 });
            }
            else
            {
                retObj.SetPagerResult(GetFirstPageData<T>(retObj, null, TempTableRecordPerPage));
            }

            return (TempTable)retObj;
        }

        private static void GenerateTableAndFill(string sql, string realTableName, DataDB db, DataParameters parameters)
        {
            // The pattern is not anchored. WITH followed by whitespace anywhere in the text, not
            // only a leading CTE, sends the query down this in-memory path. Every row is then read
            // into the client before it is inserted.
            if (System.Text.RegularExpressions.Regex.Match(sql, "\\s*;{0,1}WITH\\s", RegexOptions.IgnoreCase).Success)
            {
                // Only " INTO TBL_NAME " with whitespace on both sides is removed,
                // case-insensitively. Any other spelling stays in the query that is run.
                var sql2 = Regex.Replace(sql, "\\sINTO TBL_NAME\\s", " ", RegexOptions.IgnoreCase);

                DataTable dt = new DataTable();
                db.ExecuteRead(dt, sql2, parameters);
                dt.TableName = realTableName;

                // Rows must be in Added state for ExecuteUpdate to issue INSERTs into the new host
                // table. SetAdded is only allowed on rows in Unchanged state.
                dt.Rows.OfType<DataRow>().ToList().ForEach(a => { a.SetAdded(); });

                // lstCol is a lazy query over dt.Columns. Each FirstOrDefault below enumerates the
                // collection again, so it already sees IdColumn removed and any column added above
                // it.
                var lstCol = dt.Columns.OfType<DataColumn>();
                var colIdCol = lstCol.FirstOrDefault(a => a.ColumnName.ToUpper() == "IDCOLUMN");
                if (colIdCol != null)
                {
                    // The host table generates its own IdColumn identity, so a source IdColumn is
                    // dropped rather than inserted.
                    dt.Columns.Remove(colIdCol);
                }
                var colIsSelected = lstCol.FirstOrDefault(a => a.ColumnName.ToUpper() == "ISSELECTED");
                if (colIsSelected == null)
                {
                    dt.Columns.Add(new DataColumn("IsSelected", typeof(int)) { AllowDBNull = false, DefaultValue = 0 });
                }
                var colTempTableColState = lstCol.FirstOrDefault(a => a.ColumnName.ToUpper() == "TEMPTABLECOLUMNSTATE");
                if (colTempTableColState == null)
                {
                    dt.Columns.Add(new DataColumn("TempTableColumnState", typeof(int)) { AllowDBNull = false, DefaultValue = 0 });
                }

                // The schema is read again from sql2. CreateHostTable then skips IdColumn and
                // appends the three fixed columns itself.
                DataTable dtSchema = db.FillSchema2(sql2, parameters);
                CreateHostTable(realTableName, db, dtSchema);

                // The SELECT * gives the update its target table and columns. Every row is Added,
                // so all of them are inserted.
                db.ExecuteUpdate(dt, "SELECT * FROM " + realTableName);
            }
            else
            {
                string tempTable = null;
                string azSql = null;

                // The parser is created with quoted identifiers on, so double-quoted text is read
                // as an identifier, not as a string.
                TSql120Parser parser = new TSql120Parser(true);
                using (TextReader reader = new StringReader(sql))
                {
                    IList<ParseError> errors = new List<ParseError>();
                    TSqlFragment fragment = parser.Parse(reader, out errors);

                    // Throw exception if error
                    if (errors.Count > 0)
                    {
                        // Only the first parse error is reported, together with the whole query
                        // text.
                        throw new Exception(new TextItem("Errore nella query: {0}\nDettaglio:\n{1}", -1, new string[]
		         	{ sql, errors[0].Message }).Text);
                    }
                    else
                    {
                        // Check query
                        var visit = new Core.TempTableSelectVisitor();
                        fragment.Accept(visit);

                        // The TOP 0 statement is used only to read the schema. The insert uses the
                        // second query.
                        tempTable = visit.GetSelectTop0(null);
                        azSql = visit.GetQueryForAzure(db, new List<string>(new[] { "IdColumn" }));
                    }
                }

                DataTable dt = db.FillSchema2(tempTable, parameters);

                var cols = CreateHostTable(realTableName, db, dt);
                cols = cols.Select(a => string.Format("[{0}]", a)).ToList();

                // The column list comes from CreateHostTable: every source column except IdColumn,
                // bracketed, in schema order. The SELECT from the visitor must therefore yield
                // those same columns in the same order.
                var insertSql = string.Format("INSERT INTO {0}({1}) {2}", realTableName, string.Join(", ", cols.ToArray()), azSql);

                db.ExecuteCommand(insertSql, parameters);
            }
        }

        private static List<string> CreateHostTable(string realTableName, DataDB db, DataTable schema)
        {
            // String columns get the application database's collation instead of tempdb's default.
            // This way, comparisons and joins between the temp table and regular tables do not
            // fail on a collation mismatch.
            var collation = db.ExecuteScalar<string>(@"SELECT CONVERT (varchar(256), DATABASEPROPERTYEX('" + db.GetDatabaseInfo().DatabaseName + "','collation'));", (DataParameters)null);

            StringBuilder stmt = new StringBuilder();
            stmt.AppendFormat("CREATE TABLE {0}(", realTableName);

            List<string> cols = new List<string>();
            List<string> retCols = new List<string>();

            foreach (DataRow row in schema.Rows)
            {
                var colName = DataTableHelper.GetField<string>(row, "ColumnName");
                if (colName.ToUpper() == "IDCOLUMN")
                    continue;

                // The returned list holds IsSelected and TempTableColumnState when the source has
                // them, because it feeds the INSERT column list. Their definitions are not taken
                // from the source. The fixed ones below are used instead.
                retCols.Add(colName);

                if (colName.ToUpper() == "ISSELECTED")
                    continue;

                if (colName.ToUpper() == "TEMPTABLECOLUMNSTATE")
                    continue;

                var colDef = string.Format("[{0}] {1}", colName, GetSqlType(row));
                var dataType = DataTableHelper.GetField<Type>(row, "DataType");

                var defValue = GetDefaultType(dataType);
                if (defValue != "null")
                {
                    colDef += " default " + defValue;
                }

                if (dataType == typeof(string) && !string.IsNullOrEmpty(collation))
                {
                    colDef += " COLLATE " + collation;
                }

                cols.Add(colDef);
            }

            // These three are always the last columns, with fixed definitions. The identity starts
            // at 1 and is the key that paging and ExecuteUpdate use.
            cols.Add("[IdColumn] int NOT NULL IDENTITY (1, 1) PRIMARY KEY CLUSTERED");
            cols.Add("[IsSelected] int NOT NULL DEFAULT(0)");
            cols.Add("[TempTableColumnState] int NOT NULL DEFAULT(0)");

            stmt.Append(string.Join(", ", cols.ToArray()));
            stmt.Append(")");

            // The name is in [tempdb].[dbo].[...] form, so the statement must go through tempdb. A
            // single quote anywhere in the statement would end the embedded literal.
            ExecuteCommandOnTempdb(db, stmt.ToString());

            return retCols;
        }

        /// <summary>
        /// Numeric and boolean columns get a default of (0). Strings, dates and object get none.
        /// Any other framework type, such as Guid or byte[], throws NotSupportedException and stops
        /// the table from being created.
        /// </summary>
        private static string GetDefaultType(Type type)
        {
            switch (type.Name.ToLower())
            {
                case "string":
                    return "null";
                case "double":
                case "single":
                case "int16":
                case "int32":
                case "int64":
                case "boolean":
                case "decimal":
                    return "(0)";
                case "datetime":
                case "date":
                    return "null";
                case "object":
                    return "null";
                default:
                    throw new NotSupportedException(type.Name.ToLower());
            }
        }

        /// <summary>
        /// This maps a schema-table row to a column type. Examples: nvarchar with ColumnSize
        /// int.MaxValue gives nvarchar(max). varchar of 50 gives varchar(50). decimal with
        /// precision 18 and scale 2 gives decimal(18,2). money stays money. int or datetime is
        /// passed through by name.
        /// </summary>
        private static string GetSqlType(DataRow col)
        {

            var dataTypeName = DataTableHelper.GetField<string>(col, "DataTypeName");    // text, int, decimal, nchar, nvarchar
            var frameworkType = DataTableHelper.GetField<Type>(col, "DataType").Name.ToLower();     //  string, int,  decimal


            switch (frameworkType)
            {
                case "string":
                    if (dataTypeName == "text" || dataTypeName == "ntext")
                    {
                        return dataTypeName;
                    }

                    var colSize = DataTableHelper.GetField<int>(col, "ColumnSize");

                    if (colSize == int.MaxValue && dataTypeName == "varchar")
                    {
                        return "varchar(max)";
                    }
                    else if (colSize == int.MaxValue && dataTypeName == "nvarchar")
                    {
                        return "nvarchar(max)";
                    }
                    else
                    {
                        // Non-max sizes are capped at 8000, and nvarchar at 4000. A size above the
                        // cap is cut down, not rejected.
                        int size = System.Math.Min(8000, DataTableHelper.GetField<int>(col, "ColumnSize"));
                        if (dataTypeName == "nvarchar")
                        {
                            size = System.Math.Min(4000, size);
                        }
                        return dataTypeName + "(" + size + ")";
                    }
                case "decimal":
                case "numeric":
                    if (dataTypeName == "money")
                    {
                        return dataTypeName;
                    }
                    else
                        return string.Format("{0}({1},{2})", dataTypeName, DataTableHelper.GetField<short>(col, "NumericPrecision"), DataTableHelper.GetField<short>(col, "NumericScale"));
                default:
                    return dataTypeName;
            }
        }

        /// <summary>
        /// This applies to tables built by a stored procedure. Framework numeric columns, as mapped
        /// by DBHelper, get DEFAULT 0. The fixed columns the procedure did not create are added.
        /// The column scan has to finish before any fixed column is added.
        /// </summary>
        private static void SetDefaultValues(DataDB db, string tempTable)
        {
            bool addID = true;
            bool addTempTableColumnState = true;
            bool addSelected = true;
            DataTable dt = new DataTable();
            // TOP 0 together with 0=1 returns only the column metadata.
            db.ExecuteRead(dt, "select TOP 0 * from " + tempTable + " where 0=1");
            foreach (DataColumn col in dt.Columns)
            {
                addID = addID && (!col.ColumnName.ToLower().Equals("idcolumn"));
                addTempTableColumnState = addTempTableColumnState && (!col.ColumnName.ToLower().Equals("temptablecolumnstate"));
                addSelected = addSelected && (!col.ColumnName.ToLower().Equals("isselected"));

                if ((!col.ColumnName.ToLower().Equals("idcolumn")) &&
                    (!col.ColumnName.ToLower().Equals("temptablecolumnstate")) &&
                    (!col.ColumnName.ToLower().Equals("isselected")) &&
                    (col.DataType.FullName.StartsWith("System")))
                {
                    DataType datatype = DBHelper.GetDbColumnType(col.DataType);
                    if (datatype == DataType.Int || datatype == DataType.Decimal ||
                        datatype == DataType.Int || datatype == DataType.Int)
                    {
                        ExecuteCommandOnTempdb(db, "ALTER TABLE " + tempTable + " ADD DEFAULT 0 FOR [" + col.ColumnName + "] ");
                    }
                }
            }
            if (addID)
            {
                ExecuteCommandOnTempdb(db, "ALTER TABLE " + tempTable + " ADD IdColumn int NOT NULL IDENTITY (1, 1) ");
                // The constraint name is derived from the table name. For [tempdb].[dbo].[_0abc],
                // removing the brackets gives tempdb.dbo._0abc, and removing the prefix gives
                // PK_0abc. IdColumn must be added before the key that references it.
                ExecuteCommandOnTempdb(db, "ALTER TABLE " + tempTable + " ADD CONSTRAINT [PK" + tempTable.Replace("[", "").Replace("]", "").Replace("tempdb.dbo.", "") + "] PRIMARY KEY ([IdColumn]) ");
            }
            if (addSelected)
            {
                ExecuteCommandOnTempdb(db, "ALTER TABLE " + tempTable + " ADD IsSelected int NOT NULL DEFAULT(0) ");
            }
            if (addTempTableColumnState)
            {
                ExecuteCommandOnTempdb(db, "ALTER TABLE " + tempTable + " ADD TempTableColumnState int NOT NULL DEFAULT(0) ");
            }

        }

        public static void ExecuteCommandOnTempdb(this DataDB db, string sql)
        {
            // The statement runs through tempdb's sp_executesql, so it executes in tempdb and the
            // bracketed [tempdb].[dbo]. prefix can be stripped. For example, CREATE TABLE
            // [tempdb].[dbo].[_0x](...) becomes CREATE TABLE [_0x](...). Only that exact bracketed
            // form is removed. The text is embedded between single quotes unchanged, so callers
            // must pass any single quote already doubled, as SysTT_Remove does.
            db.ExecuteCommand("[tempdb]..[sp_executesql] N'" + sql.Replace("[tempdb].[dbo].", "") + "'");
        }

        private static bool CheckPlaceholder(string sql)
        {
            return (sql.IndexOf(PLACEHOLDER) != -1);
        }

        /// <summary>
        /// Effettua la pulizie di una tabella temporanea.
        /// </summary>
        /// <param name="itemName">Nome della tabella temporanea.</param>
        public static void Drop(string itemName)
        {
            // Without a user context nothing is dropped. Each registered table for this user,
            // client and item is removed separately, without a transaction.
            UserContext ctx = UserContext.Current;
            if (ctx == null)
            {
                return;
            }

            DataDB db = DataDBFactory.DBCreate();

            DataParameters ps = new DataParameters();
            ps.Add(new DataParameter("@CreatedUser", DataType.String, ctx.User));
            string client = (string)ctx.GetData("Client");
            if (string.IsNullOrEmpty(client))
            {
                client = "%";
            }
            ps.Add(new DataParameter("@Client", DataType.String, client));
            ps.Add(new DataParameter("@ItemName", DataType.String, itemName));
            string sql = " SELECT TableName FROM SysTempTables WHERE (CreatedUser = @CreatedUser and Client = @Client and ItemName = @ItemName) ";
            DataTable dtRes = new DataTable();
            db.ExecuteRead(dtRes, sql, ps);
            foreach (DataRow row in dtRes.Rows)
            {
                SysTT_Remove(db, DataTableHelper.GetField<string>(row, "tableName"));
            }
        }

        /// <summary>
        /// Effettua la pulizie di tutte le tabelle create per lo user.
        /// </summary>
        public static void DropUser()
        {
            UserContext ctx = UserContext.Current;

            DataDB db = DataDBFactory.DBCreate();

            DataParameters ps = new DataParameters();
            // Despite the name, this removes every registered table created more than three days
            // ago, for all users.
            ps.Add(new DataParameter("@Date", DataType.Date, DateTime.Now.AddDays(-3)));
            string sql = " SELECT TableName FROM SysTempTables WHERE CreatedDate < @Date";
            DataTable dtRes = new DataTable();
            try
            {
                db.Open();
                db.ExecuteRead(dtRes, sql, ps);
                db.BeginTransaction();
                // SysTT_Remove ignores drop errors, so only a failure deleting a registry row
                // rolls back the transaction.
                foreach (DataRow row in dtRes.Rows)
                {
                    SysTT_Remove(db, DataTableHelper.GetField<string>(row, "tableName"));
                }

                db.CommitTransaction();
            }
            catch
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// Effettua la pulizie di una lista di tabelle temporanee.
        /// </summary>
        /// <param name="tableList">Lista tabelle temporanee.</param>
        public static void Drop(List<TempTable> tableList)
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                // One transaction covers all the registry deletes. A failing drop is ignored
                // inside SysTT_Remove and does not cause a rollback.
                db.BeginTransaction();
                foreach (TempTable tmpTable in tableList)
                {
                    SysTT_Remove(db, tmpTable.Name);
                }
                db.CommitTransaction();
            }
            catch
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// Effettua la pulizie di una tabella temporanea.
        /// </summary>
        /// <param name="table">Tabella temporaena.</param>
        public static void Drop(TempTable table)
        {
            // A null table does nothing. The table is removed through its TableName.
            if (table != null)
            {
                DataDB db = DataDBFactory.DBCreate();
                db.Open();
                SysTT_Remove(db, ((TempTable)table).TableName);
                db.Close();
            }
        }

        #endregion

        #region Publish

        /// <summary>
        /// Pubblica i dati scritti in una forma di tabella temporanea o derivati.
        /// </summary>
        /// <param name="tempTable">Tabella temporanea.</param>
        /// <remarks>
        /// E' un metodo generale che utilizza l'oggeto attuale per riportare sul database le modifiche da 
        /// esso derivate. Utilizza le convenzioni note a questa classe per il collegamento dei dati al 
        /// database, per l'esecuzione dei controlli necessari e la pubblicazione finale</br>
        /// Preleva la lista dei tempTables presenti nella interfaccia, ed esegue l'operazione di update
        /// dei dati all'interno di questi.
        /// </remarks>
        public static void Update(IPagedData tempTable)
        {
            // Only rows in Added, Modified or Deleted state are stamped, so unchanged rows keep
            // whatever TempTableColumnState they already had. The stamp must come before
            // UpdateCore, because the column value is what gets written back.
            if (tempTable != null && tempTable.IsToUpdate)
            {
                #region migliorata 21/10/2011

                var tc = tempTable.Data as IListTrackingDelete;
                if (tc != null)
                {
                    foreach (IUpdatableEntity entity in tc.GetAll())
                    {
                        if (entity.State == EntityState.Added
                            || entity.State == EntityState.Deleted
                            || entity.State == EntityState.Modified)
                        {
                            switch (entity.State)
                            {
                                case EntityState.Added:
                                    ((IFieldAccessor)entity).Fields["TempTableColumnState"] = TempTableColumnState.Added;
                                    break;
                                case EntityState.Modified:
                                    ((IFieldAccessor)entity).Fields["TempTableColumnState"] = TempTableColumnState.Modified;
                                    break;
                                // Deleted entities are not removed from the temp table. They
                                // become Modified with TempTableColumnState = IsDeleted, so
                                // UpdateCore writes an UPDATE and every page query hides them.
                                // UpdateDeletedSlaveItems depends on exactly this pair, IsModified
                                // plus IsDeleted, to find them.
                                case EntityState.Deleted:
                                    //Se si cancella il record nel database si ricarica l'oggetto ed
                                    //il framework lo cancella
                                    entity.State = EntityState.Modified;
                                    //Viene aggiornato il valore del campo TempTableColumnState in modo
                                    //tale da rilevare in post, che si debba procedere con la cancellazione
                                    ((IFieldAccessor)entity).Fields["TempTableColumnState"] = TempTableColumnState.Deleted;
                                    break;
                            }
                        }
                    }

                }
                else if (tempTable.Data == null && tempTable.DataTable != null)
                {
                    foreach (DataRow row in tempTable.DataTable.Rows)
                    {
                        if (row.RowState == DataRowState.Added ||
                            row.RowState == DataRowState.Modified ||
                            row.RowState == DataRowState.Deleted
                           )
                        {

                            switch (row.RowState)
                            {
                                case DataRowState.Added:
                                    row["TempTableColumnState"] = TempTableColumnState.Added;
                                    break;
                                case DataRowState.Modified:
                                    row["TempTableColumnState"] = TempTableColumnState.Modified;
                                    break;
                                case DataRowState.Deleted:
                                    // The order matters. A Deleted row cannot be written to, and
                                    // SetModified is only allowed on an Unchanged row.
                                    // RejectChanges brings the row back first, then SetModified,
                                    // then the state field can be set. The row is kept and later
                                    // written as a soft delete.
                                    row.RejectChanges();
                                    row.SetModified();
                                    row["TempTableColumnState"] = TempTableColumnState.Deleted;
                                    break;
                            }
                        }
                    }
                }

                #endregion

                UpdateCore(tempTable);
            }
        }

        private static void UpdateCore(IPagedData tempTable)
        {
            // Nothing is written when the typed list is null.
            if (tempTable == null || tempTable.Data == null)
                return;

            var dataSource = tempTable.Data;

            var db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                var dtDs = tempTable.DataTable;
                //Rimozione della colonna aggiunte internamente al componente
                if (dtDs != null)
                {
                    // The grid adds an "N°" column that does not exist in the temp table.
                    // Columns.Remove throws if it is absent, so the DataTable must contain that
                    // column.
                    dtDs.Columns.Remove("N°");

                    //L'applicazione dell'updateDataTable è necessaria in quanto la ValueList restituita ha 
                    //un numero di colonne dipendente dalla configurazione dello schermo e 
                    //dal numero di riferimenti contenuti
                    //In pratica la propeietà della ValueCcolecton (ValueList) Columns non può essere utilizzata
                    db.ExecuteUpdate(dtDs, string.Format("select * from {0}", tempTable.TableName));
                }
                else
                {
                    //Viene passato il campo Id sulla base delle righe cambiate
                    //in questo modo la generazione della query è meno complessa e
                    //vengono aggiornati solo i record aggiunti o cambiati
                    db.ExecuteUpdate(dataSource, string.Format("select * from {0}", tempTable.TableName), "IdColumn");
                }

            }
            finally
            {
                db.Close();
            }
        }

        public static void RollbackAddNew(IPagedData tempTable)
        {
            if (tempTable.Data != null)
            {
                // Only rows that Update stamped as IsAdded are rolled back. Marking them deleted
                // and writing them removes them from the temp table.
                var ls = tempTable.Data.Cast<IUpdatableEntity>().Where(a => (int)((IFieldAccessor)a).Fields["TempTableColumnState"] == (int) TempTableColumnState.Added).ToList();

                foreach (var entity in ls)
                {
                    entity.State = EntityState.Deleted;
                }
                
                if (ls.Count() > 0)
                {
                    UpdateCore(tempTable);
                }
            }
            else
            {
                // Field<int> requires TempTableColumnState to be non-null in every row.
                var li = tempTable.DataTable.AsEnumerable().Where(a => a.Field<int>("TempTableColumnState") == (int)TempTableColumnState.Added).ToList();
                foreach (var row in li)
                {
                    row.Delete();
                }
                if (li.Count() > 0)
                {
                    UpdateCore(tempTable);
                }
            }
        }

        public static void RollbackAddNew(IPagedData1N tempMasterSlave)
        {
            if (tempMasterSlave != null)
            {
                RollbackAddNew(tempMasterSlave.Master);
                foreach (PagerResult item in tempMasterSlave.SlaveCache)
                {
                    var slave = tempMasterSlave.Slave;
                    // Each cached slave page is wrapped in a new TempTable over the slave's table
                    // name, so it is rolled back as its own page.
                    IPagedData t = new TempTable(slave.TableName, slave.Name);
                    t.OrderBy = slave.OrderBy;

                    t.SetPagerResult(item);
                    RollbackAddNew(t);
                }
            }
        }

        public static void RollbackAddNew(AbstractBindableEntity entity)
        {
            var lstTemp = TempTableUtility.GetTempTableList(entity);
            foreach (var item in lstTemp)
            {
                RollbackAddNew((IPagedData)item);
            }

            var lstMasterSlave = TempTableUtility.GetTempMasterSlaveList(entity);
            foreach (var item in lstMasterSlave)
            {
                RollbackAddNew((IPagedData1N)item);
            }
        }

        public static void RollbackAddNew(GenericParamEntity paramEntity)
        {
            var lstTemp = TempTableUtility.GetTempTableList(paramEntity);
            foreach (var item in lstTemp)
            {
                RollbackAddNew((IPagedData)item);
            }

            var lstMasterSlave = TempTableUtility.GetTempMasterSlaveList(paramEntity);
            foreach (var item in lstMasterSlave)
            {
                RollbackAddNew((IPagedData1N)item);
            }
        }

        /// <summary>
        /// Pubblica i dati scritti in una forma di tabella temporanea o derivati.
        /// </summary>
        /// <param name="paramEntity">Tabella temporanea,.</param>
        /// <remarks>
        /// E' un metodo generale che utilizza l'oggeto attuale per riportare sul database le modifiche da 
        /// esso derivate. Utilizza le convenzioni note a questa classe per il collegamento dei dati al 
        /// database, per l'esecuzione dei controlli necessari e la pubblicazione finale</br>
        /// Preleva la lista dei tempTables presenti nella interfaccia, ed esegue l'operazione di update
        /// dei dati all'interno di questi.
        /// </remarks>
        public static void Update(GenericParamEntity paramEntity)
        {
            if (paramEntity == null)
            {
                return;
            }
            IPagedData[] tmpTables = TempTableUtility.GetTempTableList(paramEntity).ToArray();
            Update(tmpTables);

            var tms = TempTableUtility.GetTempMasterSlaveList(paramEntity);
            foreach (var item in tms)
            {
                Update((IPagedData1N)item);
            }

        }

        /// <summary>
        /// Pubblica i dati scritti in una forma di tabella temporanea o derivati.
        /// </summary>
        /// <param name="entity">Tabella temporanea,.</param>
        /// <remarks>
        /// E' un metodo generale che utilizza l'oggeto attuale per riportare sul database le modifiche da 
        /// esso derivate. Utilizza le convenzioni note a questa classe per il collegamento dei dati al 
        /// database, per l'esecuzione dei controlli necessari e la pubblicazione finale</br>
        /// Preleva la lista dei tempTables presenti nella interfaccia, ed esegue l'operazione di update
        /// dei dati all'interno di questi.
        /// </remarks>
        public static void Update(AbstractBindableEntity entity)
        {
            IPagedData[] tmpTables = TempTableUtility.GetTempTableList(entity).ToArray();
            Update(tmpTables);

            var tms = TempTableUtility.GetTempMasterSlaveList(entity);
            foreach (var item in tms)
            {
                Update((IPagedData1N)item);
            }

        }

        public static void Update(IPagedData1N tempMasterSlave)
        {
            if (tempMasterSlave != null)
            {
                Update(tempMasterSlave.Master);

                // This must run after the master is written, because it reads the master's
                // IsDeleted state from the database. It must run before the slave pages are
                // written. It does nothing unless some master entity in memory carries the
                // IsModified plus IsDeleted mark left by Update.
                UpdateDeletedSlaveItems(tempMasterSlave);

                foreach (PagerResult item in tempMasterSlave.SlaveCache)
                {
                    var slave = tempMasterSlave.Slave;
                    // Each cached slave page is published as its own TempTable over the slave's
                    // table, sharing the slave's OrderBy.
                    IPagedData t = new TempTable(slave.TableName, slave.Name);
                    t.OrderBy = slave.OrderBy;

                    t.SetPagerResult(item);
                    Update(t);
                }
            }
        }

        private static void UpdateDeletedSlaveItems(IPagedData1N tempMasterSlave)
        {
            //Deve controllare se ci sono record di tutti gli elementi cancellati dall'utente
            var data = tempMasterSlave.Master.Data;
            if (data != null)
            {
                //Cerco la presenza di almeno un elemnto eliminato: se esiste questo significa che posso controllare la sincronizzazione, altrimenti esco.
                var dataDeleted = data.OfType<IUpdatableEntity>().FirstOrDefault(a => a.State == EntityState.Modified && ((IFieldAccessor)a).Field<TempTableColumnState>("TempTableColumnState") == TempTableColumnState.Deleted);
                //Efettua la ricerca degli elementi che sono ancora marcati come isDeleted, effettiva e li riporta come cancellati
                if (dataDeleted != null)
                {
                    var db = DataDBFactory.DBCreate();
                    string query = string.Format("UPDATE s SET TempTableColumnState = {0} " +
                          "FROM {1} m INNER JOIN {2} s ON m.IdColumn = s.IdColumn AND m.TempTableColumnState = {0}", (int)TempTableColumnState.Deleted,
                        tempMasterSlave.Master.TableName, tempMasterSlave.Slave.TableName);
                    db.ExecuteCommand(query);
                }
            }
        }

        /// <summary>
        /// Pubblica i dati scritti in una forma di tabella temporanea o derivati.
        /// </summary>
        /// <param name="tmpTables">Array delle tabelle temporanea che devono essere aggiornate nel database.</param>
        /// <remarks>
        /// E' un metodo generale che utilizza l'oggeto attuale per riportare sul database le modifiche da 
        /// esso derivate. Utilizza le convenzioni note a questa classe per il collegamento dei dati al 
        /// database, per l'esecuzione dei controlli necessari e la pubblicazione finale</br>
        /// Preleva la lista dei tempTables presenti passati come parametro ed esegue l'operazione di update
        /// dei dati all'interno di questi, direttamente sul database.
        /// </remarks>
        public static void Update(IPagedData[] tmpTables)
        {
            if (tmpTables != null)
            {
                foreach (IPagedData tt in tmpTables)
                {
                    // Every element must be a TempTable, or the cast throws. A null array does
                    // nothing.
                    Update((IPagedData)(TempTable)tt);
                }
            }
        }
        #endregion

        #region Impostazioni Tempo temporale

        /// <summary>
        /// Crea tabelle temporanee attraverso l'estensione delle stored procedure
        /// </summary>
        /// <param name="itemName">Nome dell'elemento stored</param>
        /// <param name="stored">Nome della stored procedure</param>
        /// <param name="names">Lista dei nomi delle tabelle temporanee</param>
        /// <param name="parameters">Parametri da passare alla stored procedure</param>
        /// <returns>Array delle tabelle temporanee create</returns>
        public static TempTable[] CreateSP(string itemName, string stored, string[] names, DataParameters parameters, string[] orderBy, bool doNotReadFirstPage)
        {
            // When orderBy is given, it must have exactly one entry per name.
            if (orderBy != null && names.Length != orderBy.Length)
            {
                throw new System.Exception("Definire una clausola orderby per ogni TempTable richiesta");
            }

            string tempTableName = "";
            List<TempTable> lstTempTables = new List<TempTable>();

            DataDB db = DataDBFactory.DBCreate();
            bool IsSqlAzureDB = DBHelper.IsSqlAzureDB(db.ConnectionString);

            for (int i = 0; i < names.Length; i++)
            {
                tempTableName = CreateNewName(IsSqlAzureDB);
                // The procedure receives one parameter per table, named "TT" plus the logical
                // name, whose value is the full tempdb name it must create. The caller's
                // DataParameters is added to, not copied. Reusing the same collection for a second
                // call adds the same parameter names again.
                parameters.Add(new DataParameter("TT" + names[i], DataType.String, tempTableName));

                if (orderBy == null)
                {
                    lstTempTables.Add(new TempTable(tempTableName, names[i]));
                }
                else
                {
                    TempTable tt = new TempTable(tempTableName, names[i]);
                    ((IPagedData)tt).OrderBy = orderBy[i];
                    lstTempTables.Add(tt);
                }
            }

            try
            {
                // The tables are registered only after the procedure succeeds. On failure, the
                // catch below removes whatever the procedure may have created under the generated
                // names. It also drops dbo tables named after the logical names.
                db.ExecuteStoredProc(stored, parameters);
                //Porto la sicurezza sul database che le tabelle restituite dalla SP non siano aperte in streaming
                foreach (var table in lstTempTables)
                {
                    // If the procedure created IdColumn, it only gets a primary key here. If not,
                    // SetDefaultValues adds both the column and the key. A procedure that already
                    // declares a primary key on a table with IdColumn makes this ALTER fail, which
                    // triggers the cleanup.
                    AdjustTempTableColumnOnTempdb(db, table.TableName);
                    SysTT_Add(db, itemName, table.TableName);
                    SetDefaultValues(db, table.TableName);
                }
            }
            catch
            {
                foreach (var table in lstTempTables)
                {
                    SysTT_Remove(db, table.TableName);
                }
                // DropTTtable looks up the logical names, not the generated tempdb names, in the
                // current database's dbo schema.
                DropTTtable(db, names);
                throw;
            }

            // Pages are read outside the try. A failure here leaves the tables created and
            // registered, to be removed later through the registry.
            foreach (var table in lstTempTables)
            {
                if (doNotReadFirstPage)
                {
                    ((IPagedData)table).SetPagerResult(new PagerResult { DataTable = new DataTable() });
                }
                else
                {
                    ((IPagedData)table).SetPagerResult(GetFirstPageData(table, TempTableRecordPerPage));
                }
            }

            return lstTempTables.ToArray();
        }

        private static void AdjustTempTableColumnOnTempdb(DataDB db, string tableName)
        {
            // The schema is read from a TOP 0 ... WHERE 0=1 query, which returns no rows. Only the
            // presence of a column named idcolumn, compared case-insensitively, is checked. Its
            // type and identity setting are not checked.
            var res = db.FillSchema2(string.Format("SELECT TOP 0 * FROM {0} WHERE 0=1", tableName), null).Rows.OfType<DataRow>().FirstOrDefault(a => DataTableHelper.GetField<string>(a, "ColumnName").ToLower() == "idcolumn");

            if (res != null)
            {
                // Same naming as in SetDefaultValues. For [tempdb].[dbo].[_0abc], the key is
                // PK_0abc.
                string sql = "ALTER TABLE " + tableName + " ADD CONSTRAINT [PK" + tableName.Replace("[", "").Replace("]", "").Replace("tempdb.dbo.", "") + "] PRIMARY KEY ([IdColumn])";
                ExecuteCommandOnTempdb(db, sql);
            }

        }

        /// <summary>
        /// Crea tabelle temporanea attraverso stored procedure
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        /// <param name="stored">Nome della stored</param>
        /// <param name="name">Nome della tabella temporanea</param>
        /// <param name="parameters">Parametri da applicare alla stored</param>
        /// <param name="orderby">Ordinamento</param>
        /// <returns>Tabella temporanea creata dopo avere eseguito la stored</returns>
        public static TempTable CreateSP<T>(string itemName, string stored, string name, DataParameters parameters, string orderBy, bool doNotReadFirstPage) where T : class, ITempTableItem, new()
        {
            // CoreCreateSP repeats CreateSP's steps without the page read, so changes to one must
            // be made to the other.
            TempTable table = CoreCreateSP(itemName, stored, new[] { name }, parameters, new[] { orderBy })[0];

            CoreFillTempTable<T>(doNotReadFirstPage, table);

            return table;
        }

        /// <summary>
        /// Crea due tabelle temporanea attraverso stored procedure
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        /// <param name="stored">Nome della stored</param>
        /// <param name="name">Nome della tabella temporanea</param>
        /// <param name="parameters">Parametri da applicare alla stored</param>
        /// <param name="orderby">Ordinamento</param>
        /// <returns>Tabella temporanea creata dopo avere eseguito la stored</returns>
        public static TempTable[] CreateSP<T1, T2>(string itemName, string stored, string[] names, DataParameters parameters, string[] orderby, bool doNotReadFirstPage)
            where T1 : class
            where T2 : class
        {
            // names must have at least as many entries as type parameters. Otherwise an index
            // error is thrown after the tables have already been created and registered.
            TempTable[] lstTables = CoreCreateSP(itemName, stored, names, parameters, orderby);

            CoreFillTempTable<T1>(doNotReadFirstPage, lstTables[0]);
            CoreFillTempTable<T2>(doNotReadFirstPage, lstTables[1]);

            return lstTables;
        }

        /// <summary>
        /// Crea due tabelle temporanea attraverso stored procedure
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        /// <param name="stored">Nome della stored</param>
        /// <param name="name">Nome della tabella temporanea</param>
        /// <param name="parameters">Parametri da applicare alla stored</param>
        /// <param name="orderby">Ordinamento</param>
        /// <returns>Tabella temporanea creata dopo avere eseguito la stored</returns>
        public static TempTable[] CreateSP<T1, T2, T3>(string itemName, string stored, string[] names, DataParameters parameters, string[] orderby, bool doNotReadFirstPage)
            where T1 : class
            where T2 : class
            where T3 : class
        {
            TempTable[] lstTables = CoreCreateSP(itemName, stored, names, parameters, orderby);

            CoreFillTempTable<T1>(doNotReadFirstPage, lstTables[0]);
            CoreFillTempTable<T2>(doNotReadFirstPage, lstTables[1]);
            CoreFillTempTable<T3>(doNotReadFirstPage, lstTables[2]);

            return lstTables;
        }

        /// <summary>
        /// Crea quattro tabelle temporanea attraverso stored procedure
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        /// <param name="stored">Nome della stored</param>
        /// <param name="name">Nome della tabella temporanea</param>
        /// <param name="parameters">Parametri da applicare alla stored</param>
        /// <param name="orderby">Ordinamento</param>
        /// <returns>Tabella temporanea creata dopo avere eseguito la stored</returns>
        public static TempTable[] CreateSP<T1, T2, T3, T4>(string itemName, string stored, string[] names, DataParameters parameters, string[] orderby, bool doNotReadFirstPage)
            where T1 : class
            where T2 : class
            where T3 : class
            where T4 : class
        {
            TempTable[] lstTables = CoreCreateSP(itemName, stored, names, parameters, orderby);

            CoreFillTempTable<T1>(doNotReadFirstPage, lstTables[0]);
            CoreFillTempTable<T2>(doNotReadFirstPage, lstTables[1]);
            CoreFillTempTable<T3>(doNotReadFirstPage, lstTables[2]);
            CoreFillTempTable<T4>(doNotReadFirstPage, lstTables[3]);

            return lstTables;
        }

        /// <summary>
        /// Crea quattro tabelle temporanea attraverso stored procedure
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        /// <param name="stored">Nome della stored</param>
        /// <param name="name">Nome della tabella temporanea</param>
        /// <param name="parameters">Parametri da applicare alla stored</param>
        /// <param name="orderby">Ordinamento</param>
        /// <returns>Tabella temporanea creata dopo avere eseguito la stored</returns>
        public static TempTable[] CreateSP<T1, T2, T3, T4, T5>(string itemName, string stored, string[] names, DataParameters parameters, string[] orderby, bool doNotReadFirstPage)
            where T1 : class
            where T2 : class
            where T3 : class
            where T4 : class
            where T5 : class
        {
            TempTable[] lstTables = CoreCreateSP(itemName, stored, names, parameters, orderby);

            CoreFillTempTable<T1>(doNotReadFirstPage, lstTables[0]);
            CoreFillTempTable<T2>(doNotReadFirstPage, lstTables[1]);
            CoreFillTempTable<T3>(doNotReadFirstPage, lstTables[2]);
            CoreFillTempTable<T4>(doNotReadFirstPage, lstTables[3]);
            CoreFillTempTable<T5>(doNotReadFirstPage, lstTables[4]);

            return lstTables;
        }

        /// <summary>
        /// Crea quattro tabelle temporanea attraverso stored procedure
        /// </summary>
        /// <param name="itemName">Nome dell'elemento</param>
        /// <param name="stored">Nome della stored</param>
        /// <param name="name">Nome della tabella temporanea</param>
        /// <param name="parameters">Parametri da applicare alla stored</param>
        /// <param name="orderby">Ordinamento</param>
        /// <returns>Tabella temporanea creata dopo avere eseguito la stored</returns>
        public static TempTable[] CreateSP<T1, T2, T3, T4, T5, T6>(string itemName, string stored, string[] names, DataParameters parameters, string[] orderby, bool doNotReadFirstPage)
            where T1 : class
            where T2 : class
            where T3 : class
            where T4 : class
            where T5 : class
            where T6 : class
        {
            TempTable[] lstTables = CoreCreateSP(itemName, stored, names, parameters, orderby);

            CoreFillTempTable<T1>(doNotReadFirstPage, lstTables[0]);
            CoreFillTempTable<T2>(doNotReadFirstPage, lstTables[1]);
            CoreFillTempTable<T3>(doNotReadFirstPage, lstTables[2]);
            CoreFillTempTable<T4>(doNotReadFirstPage, lstTables[3]);
            CoreFillTempTable<T5>(doNotReadFirstPage, lstTables[4]);
            CoreFillTempTable<T6>(doNotReadFirstPage, lstTables[5]);

            return lstTables;
        }

        /// <summary>
        /// The empty typed placeholder matches the one in Create&lt;T&gt;: page 1 of 0 pages, no
        /// records.
        /// </summary>
        private static void CoreFillTempTable<T>(bool doNotReadFirstPage, TempTable table) where T : class
        {
            if (doNotReadFirstPage)
            {
                ((IPagedData)table).SetPagerResult(new PagerResult { Data = new ObservableList<T>(), Page = 1, Pages = 0, Records = 0 });
            }
            else
            {
                ((IPagedData)table).SetPagerResult(GetFirstPageData<T>(table, TempTableRecordPerPage));
            }
        }

        private static TempTable[] CoreCreateSP(string itemName, string stored, string[] names, DataParameters parameters, string[] orderby)
        {
            if (orderby != null && names.Length != orderby.Length)
            {
                throw new System.Exception("Definire una clausola orderby per ogni TempTable richiesta");
            }

            string tempTableName = "";
            List<TempTable> lstTempTables = new List<TempTable>();

            DataDB db = DataDBFactory.DBCreate();
            bool IsSqlAzureDB = DBHelper.IsSqlAzureDB(db.ConnectionString);

            for (int i = 0; i < names.Length; i++)
            {
                tempTableName = CreateNewName(IsSqlAzureDB);
                // Same rule as in CreateSP. The procedure must create each table under the name
                // passed in "TT" plus the logical name, and the caller's parameter collection
                // grows by one entry per name.
                parameters.Add(new DataParameter("TT" + names[i], DataType.String, tempTableName));

                if (orderby == null)
                {
                    lstTempTables.Add(new TempTable(tempTableName, names[i]));
                }
                else
                {
                    TempTable tt = new TempTable(tempTableName, names[i]);
                    ((IPagedData)tt).OrderBy = orderby[i];
                    lstTempTables.Add(tt);
                }
            }

            try
            {
                db.ExecuteStoredProc(stored, parameters);
                //Porto la sicurezza sul database che le tabelle restituite dalla SP non siano aperte in streaming
                foreach (var table in lstTempTables)
                {
                    AdjustTempTableColumnOnTempdb(db, table.TableName);

                    SysTT_Add(db, itemName, table.TableName);
                    SetDefaultValues(db, table.TableName);
                }
            }
            catch
            {
                foreach (var table in lstTempTables)
                {
                    SysTT_Remove(db, table.TableName);
                }
                DropTTtable(db, names);
                throw;
            }

            return lstTempTables.ToArray();

        }

        private static void DropTTtable(DataDB db, string[] names)
        {
            // One parameter object is reused, and only its value changes per name. The check
            // requires exactly one matching base table before dropping it. Any ] in the name is
            // doubled inside the brackets.
            DataParameter filter = new DataParameter("TableName", DataType.String, string.Empty);
            string checkExists = @"SELECT COUNT(*) FROM [INFORMATION_SCHEMA].[TABLES] WHERE TABLE_TYPE = 'BASE TABLE' and TABLE_SCHEMA = 'dbo' and TABLE_NAME = @TableName";
            string dropTable = "DROP TABLE [{0}]";
            foreach (var name in names)
            {
                filter.Value = name;
                int res = db.ExecuteScalar<int>(checkExists, filter);
                if (res == 1)
                {
                    db.ExecuteCommand(string.Format(dropTable, name.Replace("]", "]]")));
                }

            }
        }

        /// <summary>
        /// Effettua il colegamento alla base dati, legge i dati
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="name"></param>
        /// <param name="stored"></param>
        /// <param name="masterName"></param>
        /// <param name="slaveName"></param>
        /// <param name="parameters"></param>
        /// <param name="relation"></param>
        /// <param name="masterOrderBy"></param>
        /// <param name="slaveOrderBy"></param>
        /// <param name="doNotReadFirstPage"></param>
        /// <returns></returns>
        public static TempTable1N CreateTempTable1NSP(
            string itemName, string name, string stored,
            string masterName, string slaveName,
            DataParameters parameters, PropertyRelation relation,
            string masterOrderBy, string slaveOrderBy, bool doNotReadFirstPage)
        {
            TempTable[] lstTables = CreateSP(itemName, stored, new[] { masterName, slaveName }, parameters, new[] { masterOrderBy, slaveOrderBy }, doNotReadFirstPage);

            IPagedData1N retObj = new TempTable1N(name);
            retObj.Relation = relation;
            retObj.Master = lstTables[0];
            retObj.Slave = lstTables[1];

            // The master page is read even when doNotReadFirstPage is set. That flag only skips
            // the per-row slave reads.
            PagerResult[] res = GetFirstPageData1N(retObj, null, doNotReadFirstPage);
            retObj.SetMasterPagerResult(res);
            retObj.MasterCurrentPosition = 0;

            return retObj as TempTable1N;
        }

        /// <summary>
        /// Effettua il colegamento alla base dati, legge i dati
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="stored"></param>
        /// <param name="master"></param>
        /// <param name="slave"></param>
        /// <param name="parameters"></param>
        /// <param name="orderMaster"></param>
        /// <param name="orderSlave"></param>
        /// <returns></returns>
        public static TempTable1N CreateTempTable1NSP<TM, TS>(
            string itemName, string name, string stored,
            string masterName, string slaveName,
            DataParameters parameters, PropertyRelation relation,
            string masterOrderBy, string slaveOrderBy, bool doNotReadFirstPage)
            where TM : class, ITempTableItem, new()
            where TS : class, ITempTableItem, new()
        {
            TempTable[] lstTables = CreateSP<TM, TS>(itemName, stored, new[] { masterName, slaveName }, parameters, new[] { masterOrderBy, slaveOrderBy }, doNotReadFirstPage);

            IPagedData1N retObj = new TempTable1N(name);
            retObj.Relation = relation;
            retObj.Master = lstTables[0];
            retObj.Slave = lstTables[1];

            // The typed master is always read at page 1 with no filters.
            PagerResult[] res = GetPageData1N<TM, TS>(retObj, null, doNotReadFirstPage);
            retObj.SetMasterPagerResult(res);
            retObj.MasterCurrentPosition = 0;

            return retObj as TempTable1N;
        }

        /// <summary>
        /// Effettua il colegamento alla base dati, legge i dati
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="sqlMaster"></param>
        /// <param name="master"></param>
        /// <param name="sqlSlave"></param>
        /// <param name="slave"></param>
        /// <param name="parameters"></param>
        /// <param name="orderMaster"></param>
        /// <param name="orderSlave"></param>
        /// <returns></returns>
        public static TempTable1N CreateTempTable1N(
            string itemName, string name, string sqlMaster, string masterName,
            DataParameters parametersMaster, string sqlSlave, string slaveName, DataParameters parametersSlave,
            PropertyRelation relation, bool doNotReadFirstPage)
        {

            TempTable master = Create(itemName, sqlMaster, masterName, parametersMaster, doNotReadFirstPage);
            TempTable slave = Create(itemName, sqlSlave, slaveName, parametersSlave, doNotReadFirstPage);

            IPagedData1N retObj = new TempTable1N(name);
            retObj.Relation = relation;
            retObj.Master = master;
            retObj.Slave = slave;

            PagerResult[] res = GetFirstPageData1N(retObj, null, doNotReadFirstPage);
            retObj.SetMasterPagerResult(res);
            retObj.MasterCurrentPosition = 0;


            return retObj as TempTable1N;
        }

        /// <summary>
        /// Effettua il colegamento alla base dati, legge i dati
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="sqlMaster"></param>
        /// <param name="master"></param>
        /// <param name="sqlSlave"></param>
        /// <param name="slave"></param>
        /// <param name="parameters"></param>
        /// <param name="orderMaster"></param>
        /// <param name="orderSlave"></param>
        /// <returns></returns>
        public static TempTable1N CreateTempTable1N<TM, TS>(
            string itemName, string name, string sqlMaster, string masterName,
            DataParameters parametersMaster, string sqlSlave, string slaveName, DataParameters parametersSlave,
            PropertyRelation relation, bool doNotReadFirstPage)
            where TM : class, ITempTableItem, new()
            where TS : class, ITempTableItem, new()
        {

            TempTable master = Create<TM>(itemName, sqlMaster, masterName, parametersMaster, doNotReadFirstPage);
            TempTable slave = Create<TS>(itemName, sqlSlave, slaveName, parametersSlave, doNotReadFirstPage);

            IPagedData1N retObj = new TempTable1N(name);
            retObj.Relation = relation;
            retObj.Master = master;
            retObj.Slave = slave;

            PagerResult[] res = GetPageData1N<TM, TS>(retObj, null, doNotReadFirstPage);
            retObj.SetMasterPagerResult(res);
            retObj.MasterCurrentPosition = 0;


            return retObj as TempTable1N;
        }

        private static string SysTT_Add(DataDB db, string itemName)
        {
            var tempTable = CreateNewName(DBHelper.IsSqlAzureDB(db.ConnectionString));
            SysTT_Add(db, itemName, tempTable);
            return tempTable;
        }

        private static string CreateNewName(bool isSqlAzureDB)
        {
            // A new GUID gives a unique name per call. Hyphens become underscores, and the "_0"
            // prefix means the name never starts with a digit. For example, GUID
            // 3f2a9c10-7b4d-4e21-9a0c-5d6e7f8a9b0c gives
            // [tempdb].[dbo].[_03f2a9c10_7b4d_4e21_9a0c_5d6e7f8a9b0c]. ExecuteCommandOnTempdb
            // depends on the bracketed [tempdb].[dbo]. prefix.
            string tempTable = "[tempdb].[dbo].[_0" + Guid.NewGuid().ToString().Replace("-", "_") + "]";
            return tempTable.Replace("-", "_");
        }

        private static void SysTT_Add(DataDB db, string itemName, string tempTable)
        {
            // This requires a current UserContext. The user and client recorded here are what
            // Drop(itemName) matches on later.
            UserContext ctx = UserContext.Current;
            string strUsr = ctx.User;
            string strClient = (string)ctx.GetData("Client");

            DataParameters ps = new DataParameters();
            ps.Add(new DataParameter("@TableName", DataType.String, tempTable));
            ps.Add(new DataParameter("@ItemName", DataType.String, itemName));
            ps.Add(new DataParameter("@CreatedUser", DataType.String, strUsr));
            ps.Add(new DataParameter("@CreatedDate", DataType.Date, DateTime.UtcNow.ToIt()));
            ps.Add(new DataParameter("@Client", DataType.String, strClient));

            try
            {
                string sql = " INSERT INTO SysTempTables (TableName, " +
                    "ItemName, CreatedUser, CreatedDate, Client) VALUES (@TableName, " +
                    "@ItemName, @CreatedUser, @CreatedDate, @Client) ";
                db.ExecuteCommand(sql, ps);
            }
            catch (System.Exception ex)
            {
                // Any insert failure is rethrown with the user name and the original message. The
                // original exception is not kept as the inner exception.
                throw new System.Exception("Anagrafica tabelle temporanee, fallita creazione nuovo riferimento per l'utente " +
                    strUsr + ". \n" + ex.Message);
            }
        }

        /// <summary>
        /// Drop errors are ignored, so a table that is already gone does not stop the registry row
        /// from being deleted.
        /// </summary>
        private static void SysTT_Remove(DataDB db, string table)
        {
            try
            {
                // The quotes are doubled because ExecuteCommandOnTempdb places this text inside
                // another N'...' literal. For a table [tempdb].[dbo].[_0x], tempdb runs IF NOT
                // (OBJECT_ID('[_0x]') IS NULL) EXEC('drop table [_0x]'). The table is dropped only
                // if it still exists.
                string sqlDrop = "IF NOT (OBJECT_ID(''" + table + "'') IS NULL) EXEC(''drop table " + table + "'')";
                ExecuteCommandOnTempdb(db, sqlDrop);
            }
            catch (System.Exception)
            {
                //Questo comando lancia una eccezione se la tabella non esiste
                //Questo risolve alcuni problemi di errori bloccanti nell'esecuzione della libreria.
            }


            DataParameter ps = new DataParameter("@TableName", DataType.String, table);
            string sql = "DELETE FROM SysTempTables WHERE TableName = @TableName";
            db.ExecuteCommand(sql, ps);
        }

        #endregion

        #region Get/Refresh

        private static PagerResult[] GetFirstPageData1N(IPagedData1N tempTable1N, DataParameters filters, bool doNotReadFirstPage)
        {
            return GetPageData1N(tempTable1N, filters, 1, doNotReadFirstPage);
        }

        private static PagerResult[] GetPageData1N(IPagedData1N tempTable1N, DataParameters filters, int page, bool doNotReadPage)
        {
            PagerResult master = GetPageData(tempTable1N.Master, filters, TempMasterSlaveRecordPerPage, page);

            PagerResult[] retVal = null;

            var lstMasterRows = master.Data;
            // Typed data is used when present. Otherwise the rows come from the DataTable's
            // DefaultView, which TypeHelper.GetValue reads for the relation column.
            if (lstMasterRows == null && master.DataTable != null)
            {
                lstMasterRows = master.DataTable.DefaultView;
            }

            // The result always has the master page at index 0 and at least one slave entry. With
            // no master rows, index 1 is a slave page filtered on the relation type's default
            // value. Otherwise, index i+1 holds the slave page for master row i.
            if (lstMasterRows.Count == 0)
            {
                //Viene restituita la prima metà con dati
                //La seconda metà viene restituita vuota (zero righe)
                //tale da permettere di interscegliere in un successivo metodo che debba offrire
                //questa funzionalità abbine automaticamente il master e la slave.

                retVal = new PagerResult[2];
                retVal[0] = master;

                DataParameters dataPs = new DataParameters();
                dataPs.Add(new DataParameter(tempTable1N.Relation.PropertySlave, tempTable1N.Relation.PropertySlave, "", tempTable1N.Relation.DataType,
                    Operator.Equal, DBHelper.GetDefaultValue(tempTable1N.Relation.DataType)));

                retVal[1] = GetFirstPageData(tempTable1N.Slave, dataPs, TempMasterSlaveRecordPerPage);
            }
            else
            {
                retVal = new PagerResult[lstMasterRows.Count + 1];
                int i = 0;
                retVal[i++] = master;
                foreach (var row in lstMasterRows)
                {
                    DataParameters dataPs = new DataParameters();
                    dataPs.Add(new DataParameter(tempTable1N.Relation.PropertySlave, tempTable1N.Relation.PropertySlave, "", tempTable1N.Relation.DataType,
                        Operator.Equal, TypeHelper.GetValue<object>(row, tempTable1N.Relation.PropertyMaster)));

                    // Only the per-row slave pages honor doNotReadPage. The master page and the
                    // empty-master slave read still run.
                    if (doNotReadPage)
                    {
                        retVal[i++] = new PagerResult { DataTable = new DataTable(), Page = 1, Pages = 0, Records = 0 };
                    }
                    else
                    {
                        retVal[i++] = GetFirstPageData(tempTable1N.Slave, dataPs, TempMasterSlaveRecordPerPage);
                    }
                }
            }

            return retVal;
        }

        private static PagerResult[] GetPageData1N<TM, TS>(IPagedData1N masterSlave, DataParameters filters, bool doNotReadFirstPage)
            where TS : class
            where TM : class
        {
            PagerResult master = GetFirstPageData<TM>(masterSlave.Master, filters, TempMasterSlaveRecordPerPage);

            PagerResult[] retVal = null;

            // Same layout as the untyped version: the master at index 0, then one slave result per
            // master row. The master is always read at page 1.
            if (master.Data.Count == 0)
            {
                //Viene restituita la prima metà con dati
                //La seconda metà viene restituita vuota (zero righe)
                //tale da permettere di interscegliere in un successivo metodo che debba offrire
                //questa funzionalità abbine automaticamente il master e la slave.

                retVal = new PagerResult[2];
                retVal[0] = master;
                retVal[1] = new PagerResult { Data = new ObservableList<TS>(), Page = 1, Pages = 1, Records = 0 };
            }
            else
            {
                retVal = new PagerResult[master.Data.Count + 1];
                int i = 0;
                retVal[i++] = master;
                foreach (IFieldAccessor row in master.Data.Cast<IFieldAccessor>())
                {
                    DataParameters dataPs = new DataParameters();
                    dataPs.Add(new DataParameter(masterSlave.Relation.PropertySlave, masterSlave.Relation.PropertySlave, "", masterSlave.Relation.DataType,
                        Operator.Equal, row.Fields[masterSlave.Relation.PropertyMaster]));

                    if (doNotReadFirstPage)
                    {
                        retVal[i++] = new PagerResult { Data = new ObservableList<TS>(), Page = 1, Pages = 1, Records = 0 };
                    }
                    else
                    {
                        retVal[i++] = GetFirstPageData<TS>(masterSlave.Slave, dataPs, TempMasterSlaveRecordPerPage);
                    }
                }
            }

            return retVal;
        }

        private static PagerResult[] GetPageData1NCurrent<TM, TS>(IPagedData1N masterSlave, DataParameters filters)
            where TS : class
            where TM : class
        {
            PagerResult master = GetPageData<TM>(masterSlave.Master, filters, TempMasterSlaveRecordPerPage, masterSlave.Master.Page);

            PagerResult[] retVal = null;

            if (master.Data.Count == 0)
            {
                retVal = new PagerResult[2];
                retVal[0] = master;
                retVal[1] = new PagerResult { Data = new ObservableList<TS>(), Page = 1, Pages = 1, Records = 0 };
            }
            else
            {
                retVal = new PagerResult[master.Data.Count + 1];
                int i = 0;

                retVal[i++] = master;
                //Non controllo i valori dei master perchè dovrebbero essere univoci
                //Ho in quel punto o non ho un valore
                var currentSlave = Convert.ToString(masterSlave.CurrentMasterRowValue);

                foreach (IFieldAccessor row in master.Data.Cast<IFieldAccessor>())
                {
                    DataParameters dataPs = new DataParameters();

                    dataPs.Add(new DataParameter(masterSlave.Relation.PropertySlave, masterSlave.Relation.PropertySlave, "", masterSlave.Relation.DataType,
                        Operator.Equal, row.Fields[masterSlave.Relation.PropertyMaster]));

                    //Leggo il valore corrente nella slave...tanto non include il valore null perchè la testata non include valori null

                    if (currentSlave == Convert.ToString(row.Properties[masterSlave.Relation.PropertyMaster]))
                    {
                        // Only the slave of the current master row keeps its page. The slaves of
                        // all other rows restart at page 1.
                        retVal[i++] = GetPageData<TS>(masterSlave.Slave, dataPs, TempMasterSlaveRecordPerPage, masterSlave.Slave.Page);
                    }
                    else
                    {
                        retVal[i++] = GetFirstPageData<TS>(masterSlave.Slave, dataPs, TempMasterSlaveRecordPerPage);
                    }


                }
            }

            return retVal;
        }

        private static PagerResult GetFirstPageData(IPagedData tempTable, int recordPerPage)
        {
            return GetFirstPageData(tempTable, null, recordPerPage);
        }

        private static PagerResult GetFirstPageData(IPagedData tempTable, DataParameters filters, int recordPerPage)
        {
            return GetPageData(tempTable, filters, recordPerPage, 1);
        }

        private static PagerResult GetPageData(IPagedData tempTable, DataParameters filters, int recordPerPage, int page)
        {
            PagerEngine eng = null;
            // Soft-deleted rows are hidden from every page. IdColumn is the paging key.
            string sql = string.Format("select * from {0} where TempTableColumnState <> {1}", tempTable.TableName,
                (int)TempTableColumnState.Deleted);
            // Zero or less, which is what a missing or unparsable setting gives, uses the
            // PagerEngine overload without a page size.
            if (recordPerPage > 0)
            {
                eng = new PagerEngine(sql, "IdColumn", tempTable.OrderBy, recordPerPage);
            }
            else
            {
                eng = new PagerEngine(sql, "IdColumn", tempTable.OrderBy);
            }

            var res = eng.GetPageCore(page, filters, true);

            res.SelectedRecords = GetSelected(tempTable.TableName, res, filters);
            return res;
        }

        public static int GetSelected(string tempTableName, PagerResult result, DataParameters filters)
        {
            string countCmd = string.Format("select count(IdColumn) from {0} where TempTableColumnState <> {1} and IsSelected = {2}", tempTableName, (int)TempTableColumnState.Deleted, (int)TempTableColumnIsSelected.Selected);

            if (filters != null)
            {
                // Entries whose name starts with #USER_ORDERBY are sort hints, not conditions.
                // Filters made only of those add no WHERE clause.
                if (filters.Cast<DataParameter>().Count(a => !a.Name.StartsWith("#USER_ORDERBY")) > 0)
                {
                    countCmd += " AND " + DataParametersConverter.ToDbWhereStatement(filters);
                }
            }

            int globalRecordsSelected = (int)DataDBFactory.DBCreate().ExecuteScalar(countCmd, filters);

            // The selected rows on the current page are subtracted, so the value counts only
            // selections outside the loaded page. For example, 10 selected rows in the table with
            // 3 of them on the page gives 7. The result is -1 when the page has neither a list nor
            // a DataTable.
            if (result.Data != null)
            {
                //Alla globalità si toglie quanto si è letto in bufffer (che viene riletto)
                return globalRecordsSelected - result.Data.Cast<IFieldAccessor>().Count(a => a.Field<TempTableColumnIsSelected>("IsSelected") == TempTableColumnIsSelected.Selected);
            }
            else if (result.Data == null && result.DataTable != null)
            {
                //Alla globalità si toglie quanto si è letto in bufffer (che viene riletto)
                return globalRecordsSelected - result.DataTable.Rows.OfType<DataRow>().Count(a => DataTableHelper.GetField<int>(a, "IsSelected") == 1);

            }

            return -1;
        }

        private static PagerResult GetFirstPageData<T>(IPagedData tempTable, int recordPerPage) where T : class
        {
            return GetFirstPageData<T>(tempTable, null, recordPerPage);
        }

        private static PagerResult GetFirstPageData<T>(IPagedData tempTable, DataParameters filters, int recordPerPage) where T : class
        {
            return GetPageData<T>(tempTable, filters, recordPerPage, 1);
        }

        private static PagerResult GetPageData<T>(IPagedData tempTable, DataParameters filters, int recordPerPage, int page) where T : class
        {
            PagerEngine eng = null;
            string sql = string.Format("select * from {0} where TempTableColumnState <> {1}", tempTable.TableName,
                (int)TempTableColumnState.Deleted);
            if (recordPerPage > 0)
            {
                eng = new PagerEngine(sql, "IdColumn", tempTable.OrderBy, recordPerPage);
            }
            else
            {
                eng = new PagerEngine(sql, "IdColumn", tempTable.OrderBy);
            }

            var res = eng.GetPageCore<T>(page, filters, true);

            res.SelectedRecords = GetSelected(tempTable.TableName, res, filters);

            return res;
        }

        #endregion

        #region IsSelected

        public static PagerResult SelectAll(IPagedData tempTable, DataParameters filters)
        {
            return SetIsSelected(tempTable, filters, true);
        }

        public static PagerResult UnselectAll(IPagedData tempTable, DataParameters filters)
        {
            return SetIsSelected(tempTable, filters, false);
        }

        public static PagerResult[] SelectAll(IPagedData1N tempTable1N, int masterPosition, bool applyOnMaster, DataParameters filters)
        {
            return SetIsSelected(tempTable1N, true, masterPosition, applyOnMaster, filters);
        }



        public static PagerResult[] UnselectAll(IPagedData1N tempTable1N, int masterPosition, bool applyOnMaster, DataParameters filters)
        {
            return SetIsSelected(tempTable1N, false, masterPosition, applyOnMaster, filters);
        }

        private static PagerResult SetIsSelected(IPagedData tempTable, DataParameters uiFilters, bool isSelected)
        {

            DataParameters ps = null;

            string strAnd = null;

            if (uiFilters != null && uiFilters.Count > 0)
            {

                // The reduced clone is only used to decide whether any real filter remains. The
                // WHERE text and the parameters are then built from a full clone of uiFilters.
                var userOrderBy = uiFilters.OfType<DataParameter>().Where(a => a.Name.StartsWith("#USER_ORDERBY")).ToList();
                if (userOrderBy.Count > 0)
                {
                    var cloneParam = uiFilters.Clone() as DataParameters;
                    foreach (var item in userOrderBy)
                    {
                        cloneParam.Remove(cloneParam.FindByName(item.Name));
                    }
                    if (cloneParam.Count > 0)
                    {
                        cloneParam = uiFilters.Clone() as DataParameters;
                        strAnd = " AND (" + DataParametersConverter.ToDbWhereStatement(cloneParam) + ")";
                        ps = cloneParam;
                    }
                }
                else
                {
                    var cloneParam = uiFilters.Clone() as DataParameters;
                    strAnd = " AND (" + DataParametersConverter.ToDbWhereStatement(cloneParam) + ")";
                    ps = cloneParam;
                }
            }



            var ii = isSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected;
            // Every non-deleted row matching the filters gets the new IsSelected value. It also
            // becomes IsModified unless it is IsAdded, so a selection change is published like an
            // edit, and a new row stays a new row.
            string cmd = string.Format(
                @"UPDATE {0} SET IsSelected = {4}, TempTableColumnState = case TempTableColumnState when {3} then TempTableColumnState else {1} end where TempTableColumnState <> {2}{5}",
                tempTable.TableName, (int)TempTableColumnState.Modified, (int)TempTableColumnState.Deleted,
                  (int)TempTableColumnState.Added, (int)ii, strAnd ?? string.Empty);

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(cmd, ps);

            PagerResult result = null;
            var pagedData = (IPagedData)tempTable;

            //Prendo quelli dalla testata (solo una parte)
            ps = pagedData.Filters ?? new DataParameters();
            //Qui ci entano sempre di fatto i filtri per pagina, oltre a quelli della testata
            if (uiFilters != null && uiFilters.Count > 0)
            {
                foreach (DataParameter item in uiFilters)
                {
                    ps.Add(item);
                }
            }


            if (pagedData.DataTable != null)
            {
                result = GetPageData(pagedData, ps, TempTableRecordPerPage, pagedData.Page);
            }
            else
            {
                // A typed list is reloaded through a reflective call closed over ListItemType, and
                // a DataTable through the untyped reader. The page number is kept.
                result = GetPageData(pagedData.ListItemType.AssemblyQualifiedName, tempTable, ps, TempTableRecordPerPage, pagedData.Page);
            }

            return result;
        }

        /// <summary>
        /// Imposta lo stato su tutti gli items in spopra e non solo quelli in pagina
        /// </summary>
        /// <param name="tempTable1N"></param>
        /// <param name="isSelected"></param>
        /// <param name="masterPosition"></param>
        /// <returns></returns>
        private static PagerResult[] SetIsSelected(IPagedData1N tempTable1N, bool isSelected, int masterPosition, bool applyOnMaster, DataParameters uiFilters)
        {
            DataParameters ps = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            var ii = isSelected ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected;
            string cmd = null;
            PagerResult[] result = null;
            // The position is stored before any update. The slave-only branch reads the current
            // master row through it.
            tempTable1N.MasterCurrentPosition = masterPosition;
            string strAnd = null;
            if (uiFilters != null && uiFilters.Count > 0)
            {
                var cloneParam = uiFilters.Clone() as DataParameters;
                var stmt = DataParametersConverter.ToDbWhereStatement(cloneParam);
                if (!string.IsNullOrEmpty(stmt))
                {
                    strAnd = " AND (" + stmt + ")";
                    ps = cloneParam;
                }
                else
                {
                    ps = uiFilters;
                }
            }

            // On the master, all filtered master rows are updated, then their slave rows. Without
            // a filter, every slave row is updated. With a filter, only slaves joined to a master
            // whose IsSelected now equals the new value are updated. On the slave, only rows of
            // the current master are updated. That key is read from Master.Data at
            // MasterCurrentPosition, so that branch needs the typed list.
            if (applyOnMaster)
            {
                //Costruisce la query per tutte le righe del master, dopo aver applicato i filtri interni
                cmd = string.Format(
                    @"UPDATE {0} SET IsSelected = {4}, TempTableColumnState = case TempTableColumnState when {3} then TempTableColumnState else {1} end where TempTableColumnState <> {2}{5}",
                    ((TempTable)tempTable1N.Master).TableName, (int)TempTableColumnState.Modified, (int)TempTableColumnState.Deleted,
                     (int)TempTableColumnState.Added, (int)ii, strAnd ?? string.Empty);

                db.ExecuteCommand(cmd, ps);

                //Se il filtro su filtroInterno è null/vuoto allora posso applicare il filtro su tutta la tabella.
                if (string.IsNullOrEmpty(strAnd))
                {
                    cmd = string.Format(
                        @"UPDATE {0} SET IsSelected = {4}, TempTableColumnState = case TempTableColumnState when {3} then TempTableColumnState else {1} end where TempTableColumnState <> {2}",
                        ((TempTable)tempTable1N.Slave).TableName, (int)TempTableColumnState.Modified, (int)TempTableColumnState.Deleted,
                         (int)TempTableColumnState.Added, (int)ii);
                }
                else
                {
                    // The join uses the relation's slave and master columns. Placeholders 5 and 4
                    // stand for the new IsSelected value and the IsAdded state.
                    cmd = string.Format(
@"
                        UPDATE s 
                        SET s.[IsSelected] = {5}, s.[TempTableColumnState] = case s.[TempTableColumnState] when {4} then s.[TempTableColumnState] else {2} end 
                        FROM {0} s INNER JOIN {1} m ON s.[{6}] = m.[{7}] 
                        WHERE s.[TempTableColumnState] <> {3} AND m.[IsSelected] = {5}",
                        ((TempTable)tempTable1N.Slave).TableName, ((TempTable)tempTable1N.Master).TableName, (int)TempTableColumnState.Modified, (int)TempTableColumnState.Deleted,
                         (int)TempTableColumnState.Added, (int)ii, tempTable1N.Relation.PropertySlave, tempTable1N.Relation.PropertyMaster
                        );
                }

                db.ExecuteCommand(cmd);

                //ATTENZIONE!!! In questo caso reimposto gli stessi filtri della master table
                ps = tempTable1N.Master.Filters ?? new DataParameters();
                if (uiFilters != null)
                {
                    foreach (DataParameter item in uiFilters)
                    {
                        ps.Add(item);
                    }
                }

                if (tempTable1N.Master.DataTable != null)
                {
                    result = GetPageData1N(tempTable1N, ps, tempTable1N.Master.Page, false);
                }
                else
                {
                    result = GetPageData1N(tempTable1N.Master.ListItemType.AssemblyQualifiedName
                        , tempTable1N.Slave.ListItemType.AssemblyQualifiedName, tempTable1N, ps, tempTable1N.Master.Page, false);
                }
            }
            else
            {
                //Costruisce la query per tutte le righe del slave, con il master corrente, dopo aver applicato i filtri interni
                cmd = string.Format(
                    @"UPDATE {0} SET IsSelected = {4}, TempTableColumnState = case TempTableColumnState when {3} then TempTableColumnState else {1} end where TempTableColumnState <> {2}{5}",
                    tempTable1N.Slave.TableName, (int)TempTableColumnState.Modified, (int)TempTableColumnState.Deleted,
                     (int)TempTableColumnState.Added, (int)ii, strAnd ?? string.Empty);

                //Recupero il valore del master
                object values = ((IFieldAccessor)tempTable1N.Master.Data[tempTable1N.MasterCurrentPosition]).Fields[tempTable1N.Relation.PropertyMaster];
                DataParameters tps = new DataParameters();
                tps.Add(new DataParameter(@"MasterKeyValue", tempTable1N.Relation.PropertySlave, tempTable1N.Slave.TableName, tempTable1N.Relation.DataType,
                Operator.Equal, values));
                cmd = cmd + " AND " + DataParametersConverter.ToDbWhereStatement(tps);
                if (uiFilters != null)
                {
                    foreach (DataParameter pp in ps)
                    {
                        tps.Add(pp);
                    }
                }
                db.ExecuteCommand(cmd, tps);

                {
                    //ATTENZIONE!!! In questo caso reimposto gli stessi filtri della slave table
                    List<PagerResult> lsRes = new List<PagerResult>();
                    {
                        //Questa è la soluzione che impone di rileggere una sola riga di slave, non tutte quelle che possano rientrare nel 
                        //corrente filtro in pagina.
                        tps = new DataParameters();
                        tps.Add(new DataParameter(@"MasterKeyValue", tempTable1N.Relation.PropertySlave, tempTable1N.Slave.TableName, tempTable1N.Relation.DataType,
                            Operator.Equal, values));
                        cmd = cmd + " AND " + DataParametersConverter.ToDbWhereStatement(tps);
                        if (tempTable1N.Slave.Filters != null)
                        {
                            foreach (DataParameter pp in tempTable1N.Slave.Filters)
                            {
                                tps.Add(pp);
                            }
                            foreach (DataParameter pp in uiFilters)
                            {
                                tps.Add(pp);
                            }
                        }

                        if (tempTable1N.Slave.DataTable != null)
                        {
                            lsRes.Add(GetPageData(tempTable1N.Slave, tps, TempTableRecordPerPage, tempTable1N.Slave.Page));
                        }
                        else
                        {
                            lsRes.Add(GetPageData(tempTable1N.Slave.ListItemType.AssemblyQualifiedName, tempTable1N.Slave, tps, TempTableRecordPerPage, tempTable1N.Slave.Page));
                        }

                        result = lsRes.ToArray();
                    }
                }
            }

            return result;
        }

        private static PagerResult[] GetPageData1N(string rowMasterType, string rowSlaveType, IPagedData1N tempTable1N, DataParameters filters, int page, bool doNotReadPage)
        {
            // The method is found by its name as a string and closed over the two types resolved
            // from the assembly-qualified names. Renaming or changing the signature of
            // GetPageData1NT breaks this only at run time. Tools will also show GetPageData1NT as
            // unreferenced.
            return MethodHelper.CallDynamicFunc<IPagedData1N, DataParameters, int, bool, PagerResult[]>(rowMasterType, rowSlaveType, typeof(TempTableEngine), "GetPageData1NT", tempTable1N, filters, page, doNotReadPage);
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Effettua un refresh della tabella temporanea e ne restituisce un'altra collegata
        /// </summary>
        /// <param name="tempTable">Tabella temporanea corrente</param>
        /// <param name="keepControlState">Mantiene lo stato del controllo, se vero abbina (nella grafica) la posizione precedente</param>
        /// <returns>Tabella temporanea derivata dalla precedente</returns>
        public static void Refresh(IPagedData tempTable, bool keepControlState = false)
        {
            // An untyped table reloads straight from its DataTable. With keepControlState, the
            // current page is reloaded with the last filters used. Otherwise it goes back to page
            // 1 with no filters.
            tempTable.KeepControlState = keepControlState;
            if (tempTable.DataTable != null && tempTable.Data == null)
            {
                PagerResult result = null;
                if (keepControlState)
                {
                    result = GetPageData(tempTable, tempTable.LastUsedFilters ?? new DataParameters(), TempTableRecordPerPage, tempTable.Page);
                }
                else
                {
                    result = GetFirstPageData(tempTable, new DataParameters(), TempTableRecordPerPage);
                }
                tempTable.SetPagerResult(result);
            }
            else
            {
                Refresh(TypeHelper.GetRowType(tempTable.Data).AssemblyQualifiedName, tempTable, keepControlState);
            }
        }

        private static void Refresh(string typeName, IPagedData tempTable, bool keepControlState = false)
        {
            MethodHelper.CallDynamicAction<IPagedData, bool>(typeName, typeof(TempTableEngine), "RefreshT", tempTable, keepControlState);
        }

        private static PagerResult GetPageData(string typeName, IPagedData tempTable, DataParameters filters, int recordPerPage, int page)
        {
            // GetPageDataT is reached only through this string, and RefreshT and RefreshT1N only
            // through the strings in the Refresh overloads. Keep the names and parameter lists in
            // step, or the call fails at run time.
            return MethodHelper.CallDynamicFunc<IPagedData, DataParameters, int, int, PagerResult>(typeName, typeof(TempTableEngine), "GetPageDataT", tempTable, filters, recordPerPage, page);
        }

        private static PagerResult GetPageDataT<T>(IPagedData tempTable, DataParameters filters, int recordPerPage, int page) where T : class, ITempTableItem, new()
        {
            return GetPageData<T>(tempTable, filters, recordPerPage, page);
        }

        private static PagerResult[] GetPageData1NT<TM, TS>(IPagedData1N tempTable, DataParameters filters, int page, bool doNotReadPage)
            where TS : class, ITempTableItem, new()
            where TM : class, ITempTableItem, new()
        {
            return GetPageData1N<TM, TS>(tempTable, filters, false);
        }

        private static void Refresh(string typeMaster, string typeSlave, IPagedData1N tempTable1N, RefreshOptions refreshOptions, bool keepControlState)
        {
            MethodHelper.CallDynamicAction<IPagedData1N, RefreshOptions, bool>(typeMaster, typeSlave, typeof(TempTableEngine), "RefreshT1N", tempTable1N, refreshOptions, keepControlState);
        }

        /// <summary>
        /// Effettua un refresh della tabella temporanea e ne restituisce un'altra collegata
        /// </summary>
        /// <param name="tempTable">Tabella temporanea corrente</param>
        /// <param name="keepControlState">Mantiene lo stato del controllo, se vero abbina (nella grafica) la posizione precedente</param>
        /// <returns>Tabella temporanea derivata dalla precedente</returns>
        public static void Refresh(IPagedData1N tempTable1N, RefreshOptions refreshOptions = RefreshOptions.MasterAndSlave, bool keepControlState = false)
        {
            tempTable1N.KeepControlState = keepControlState;
            // The untyped path is taken when the master has a DataTable or has no typed list. Only
            // the typed case goes through RefreshT1N.
            if (tempTable1N.Master.DataTable != null || tempTable1N.Master.Data == null)
            {
                PagerResult[] res = null;
                switch (refreshOptions)
                {
                    case RefreshOptions.MasterAndSlave:
                        if (keepControlState)
                        {
                            res = GetPageData1N(tempTable1N, tempTable1N.Master.LastUsedFilters, tempTable1N.Master.Page, false);
                        }
                        else
                        {
                            res = GetFirstPageData1N(tempTable1N, null, false);
                        }
                        break;
                    // The master result is reused as it is, and only the slaves are read again.
                    // The array size assumes SlaveCache holds one entry per master row on the
                    // page. In res[0], Records is the row count of the page, not of the table.
                    case RefreshOptions.OnlySlave:
                        //A questo punto ciclo su tutte le righe, ma per il solo slave
                        res = new PagerResult[tempTable1N.SlaveCache.Count + 1];

                        if (keepControlState)
                        {
                            //Per ogni elemento di master devo andare a leggere suò slave.
                            res[0] = new PagerResult
                            {
                                Page = tempTable1N.Master.Page,
                                Pages = (int)tempTable1N.Master.Pages,
                                DataTable = tempTable1N.Master.DataTable,
                                Records = tempTable1N.Master.DataTable.Rows.Count
                            };

                            int i = 1;
                            foreach (DataRow row in tempTable1N.Master.DataTable.Rows)
                            {
                                DataParameters slaveFilters = tempTable1N.Slave.LastUsedFilters ?? new DataParameters();

                                slaveFilters.Add(new DataParameter(tempTable1N.Relation.PropertySlave, tempTable1N.Relation.PropertySlave, "", tempTable1N.Relation.DataType,
                                  Operator.Equal, row.Field<object>(tempTable1N.Relation.PropertyMaster)));

                                res[i++] = GetPageData(tempTable1N.Slave, slaveFilters, TempMasterSlaveRecordPerPage, 1);
                            }
                        }
                        else
                        {

                            //Per ogni elemento di master devo andare a leggere suò slave.
                            //Refresh solo del master e poi accodo su tutte le righe i riferimenti letti come pagina 1 per lo slave.
                            res[0] = new PagerResult
                            {
                                Page = 1,
                                Pages = (int)tempTable1N.Master.Pages,
                                DataTable = tempTable1N.Master.DataTable,
                                Records = tempTable1N.Master.DataTable.Rows.Count
                            };

                            int i = 1;
                            foreach (DataRow row in tempTable1N.Master.DataTable.Rows)
                            {
                                DataParameters slaveFilters = new DataParameters();

                                slaveFilters.Add(new DataParameter(tempTable1N.Relation.PropertySlave, tempTable1N.Relation.PropertySlave, "", tempTable1N.Relation.DataType,
                                  Operator.Equal, row.Field<object>(tempTable1N.Relation.PropertyMaster)));

                                res[i++] = GetFirstPageData(tempTable1N.Slave, slaveFilters, TempMasterSlaveRecordPerPage);
                            }
                        }



                        break;
                }
                tempTable1N.SetMasterPagerResult(res);
            }
            else
            {
                //Logica per tipo
                Type masterType = TypeHelper.GetRowType(tempTable1N.Master.Data);
                Type slaveType = TypeHelper.GetRowType(tempTable1N.Slave.Data);

                Refresh(masterType.AssemblyQualifiedName, slaveType.AssemblyQualifiedName, tempTable1N, refreshOptions, keepControlState);
            }
        }

        private static void RefreshT<T>(IPagedData tempTable, bool keepControlState) where T : class, ITempTableItem, new()
        {
            PagerResult result = null;
            if (keepControlState)
            {
                result = GetPageData<T>(tempTable, tempTable.LastUsedFilters, TempTableRecordPerPage, tempTable.Page);
            }
            else
            {
                result = GetFirstPageData<T>(tempTable, new DataParameters(), TempTableRecordPerPage);
            }

            tempTable.SetPagerResult(result);

        }

        private static void RefreshT1N<TM, TS>(IPagedData1N masterSlave, RefreshOptions refreshOptions, bool keepControlState)
            where TM : class, ITempTableItem, new()
            where TS : class, ITempTableItem, new()
        {
            PagerResult[] res = null;
            switch (refreshOptions)
            {
                case RefreshOptions.MasterAndSlave:
                    if (keepControlState)
                    {
                        // The master keeps its page and filters. Only the current master row's
                        // slave keeps its page.
                        res = GetPageData1NCurrent<TM, TS>(masterSlave, masterSlave.Master.LastUsedFilters ?? new DataParameters());
                    }
                    else
                    {
                        res = GetPageData1N<TM, TS>(masterSlave, new DataParameters(), false);
                    }

                    break;
                case RefreshOptions.OnlySlave:
                    //A questo punto ciclo su tutte le righe, ma per il solo slave
                    res = new PagerResult[masterSlave.SlaveCache.Count + 1];

                    if (keepControlState)
                    {
                        //Per ogni elemento di master devo andare a leggere suò slave.
                        res[0] = new PagerResult
                        {
                            Page = masterSlave.Master.Page,
                            Pages = (int)masterSlave.Master.Pages,
                            Data = masterSlave.Master.Data,
                            Records = masterSlave.Master.Data.Count
                        };
                        int i = 1;
                        foreach (IFieldAccessor row in masterSlave.Master.Data.Cast<IFieldAccessor>())
                        {
                            DataParameters slaveFilters = new DataParameters();
                            slaveFilters.Add(new DataParameter(masterSlave.Relation.PropertySlave, masterSlave.Relation.PropertySlave, "", masterSlave.Relation.DataType,
                                Operator.Equal, row.Fields[masterSlave.Relation.PropertyMaster]));

                            //aggiunge le ultime parametrizzazioni usate, perchè la sola relazione, non 
                            //ha tutti i filtri applicati che devono essere ri-usati quale doppioni delle ultime applicazioni.
                            if (masterSlave.Slave.LastUsedFilters != null)
                            {
                                foreach (DataParameter item in masterSlave.Slave.LastUsedFilters)
                                {
                                    // The relation filter already added is kept, and a last-used
                                    // filter with the same name is skipped.
                                    if (!slaveFilters.Contains(item.Name))
                                    {
                                        slaveFilters.Add(item);
                                    }
                                }
                            }


                            res[i] = GetPageData<TS>(masterSlave.Slave, slaveFilters, TempMasterSlaveRecordPerPage, 1);
                            i++;
                        }
                    }
                    else
                    {
                        //Per ogni elemento di master devo andare a leggere suò slave.
                        //Refresh solo del master e poi accodo su tutte le righe i riferimenti letti come pagina 1 per lo slave.
                        res[0] = new PagerResult
                        {
                            Page = 1,
                            Pages = (int)masterSlave.Master.Pages,
                            Data = masterSlave.Master.Data,
                            Records = masterSlave.Master.Data.Count
                        };
                        int i = 1;
                        foreach (IFieldAccessor row in masterSlave.Master.Data.Cast<IFieldAccessor>())
                        {
                            DataParameters slaveFilters = new DataParameters();

                            slaveFilters.Add(new DataParameter(masterSlave.Relation.PropertySlave, masterSlave.Relation.PropertySlave, "", masterSlave.Relation.DataType,
                              Operator.Equal, row.Fields[masterSlave.Relation.PropertyMaster]));

                            res[i] = GetFirstPageData<TS>(masterSlave.Slave, slaveFilters, TempMasterSlaveRecordPerPage);
                            i++;
                        }
                    }



                    break;
            }
            masterSlave.SetMasterPagerResult(res);
        }


        #endregion

        #region Get impl

        public static PagerResult GetTempTableData(IPagedData tmpTable, DataParameters filters, int page, bool isMasterSlave, int recordPerPage)
        {
            PagerEngine eng = null;
            // Only the master-slave case passes recordPerPage. Otherwise the PagerEngine uses its
            // own default page size.
            if (isMasterSlave)
            {
                eng = new PagerEngine(PrepareSelectStatement(tmpTable), "IdColumn", tmpTable.OrderBy, recordPerPage);
            }
            else
            {
                eng = new PagerEngine(PrepareSelectStatement(tmpTable), "IdColumn", tmpTable.OrderBy);
            }

            Type rowType = tmpTable.ListItemType;

            PagerResult res = eng.GetPageCore(rowType, page, filters, false);
            res.SelectedRecords = GetSelected(tmpTable.TableName, res, filters);

            return res;
        }

        public static PagerResult[] GetTempTableDataArray(IPagedData[] tmpTable, DataParameters[] filters, int[] page, int recordPerPage)
        {
            // filters and page are read by the same index, so both arrays must be at least as long
            // as tmpTable.
            PagerResult[] retVal = new PagerResult[tmpTable.Length];
            PagerEngine eng = null;
            for (int i = 0; i < tmpTable.Length; i++)
            {
                eng = new PagerEngine(PrepareSelectStatement(tmpTable[i]), "IdColumn", tmpTable[i].OrderBy, recordPerPage);
                Type rowType = tmpTable[i].ListItemType;
                retVal[i] = eng.GetPageCore(rowType, page[i], filters[i], true);
                retVal[i].SelectedRecords = GetSelected(tmpTable[i].TableName, retVal[i], filters[i]);
            }

            return retVal;
        }

        /// <summary>
        /// Legge la pagina del master e la prima pagina della slave per ogni riga del master
        /// </summary>
        /// <param name="pagedData1N"></param>
        /// <param name="filters"></param>
        /// <param name="page"></param>
        /// <param name="recordPerPage"></param>
        /// <returns></returns>
        public static PagerResult[] TempTable1NRead(IPagedData1N pagedData1N, DataParameters filters, int page, int recordPerPage)
        {
            PagerEngine eng = new PagerEngine(PrepareSelectStatement(pagedData1N.Master), "IdColumn", pagedData1N.Master.OrderBy, recordPerPage);

            Type rowType = pagedData1N.Master.ListItemType;
            PagerResult master = eng.GetPageCore(rowType, page, filters, false);
            master.SelectedRecords = GetSelected(pagedData1N.Master.TableName, master, filters);

            // Index 0 holds the master page, and index i+1 holds page 1 of the slave for master
            // row i.
            PagerResult[] retVal = new PagerResult[master.Data.Count + 1];
            int i = 0;
            retVal[i++] = master;

            rowType = pagedData1N.Slave.ListItemType;

            foreach (IFieldAccessor row in master.Data.Cast<IFieldAccessor>())
            {
                eng = new PagerEngine(PrepareSelectStatement(pagedData1N.Slave), "IdColumn", pagedData1N.Slave.OrderBy, recordPerPage);

                DataParameters dataPs = new DataParameters();
                dataPs.Add(new DataParameter(pagedData1N.Relation.PropertySlave, pagedData1N.Relation.PropertySlave, pagedData1N.Slave.TableName,
                    pagedData1N.Relation.DataType,
                    Operator.Equal, row.Fields[pagedData1N.Relation.PropertyMaster]));

                retVal[i] = eng.GetPageCore(rowType, 1, dataPs, true);
                retVal[i].SelectedRecords = GetSelected(pagedData1N.Slave.TableName, retVal[i], dataPs);
                i++;
            }

            return retVal;
        }

        private static string PrepareSelectStatement(IPagedData tmpTable)
        {
            return string.Format(@"select * from {0} where TempTableColumnState <> {1}", tmpTable.TableName, (int)TempTableColumnState.Deleted);
        }

        public static PagerResult GetRecordCount(IPagedData tmpTable, DataParameters filters)
        {
            PagerEngine eng = new PagerEngine(PrepareSelectStatement(tmpTable), "IdColumn");
            return eng.GetRecordCount(filters);
        }

        public static PagerResult GetMasterRecordCount(IPagedData1N pagedData1N, DataParameters filters)
        {
            PagerEngine eng = new PagerEngine(PrepareSelectStatement(pagedData1N.Master), "IdColumn");
            return eng.GetRecordCount(filters);
        }

        public static PagerResult GetSlaveRecordCount(IPagedData1N pagedData1N, int masterCurrentPosition, DataParameters filters)
        {
            PagerEngine eng = new PagerEngine(PrepareSelectStatement(pagedData1N.Slave), "IdColumn");

            var lstMasterRows = pagedData1N.Master.Data;
            if (lstMasterRows == null && pagedData1N.Master.DataTable != null)
            {
                lstMasterRows = pagedData1N.Master.DataTable.DefaultView;
            }
            // masterCurrentPosition indexes the rows of the loaded master page, not the whole
            // table.
            var row = lstMasterRows[masterCurrentPosition];

            DataParameters dataPs2 = new DataParameters();
            dataPs2.Add(new DataParameter(pagedData1N.Relation.PropertySlave, pagedData1N.Relation.PropertySlave, pagedData1N.Slave.TableName, pagedData1N.Relation.DataType,
              Operator.Equal, TypeHelper.GetValue<object>(row, pagedData1N.Relation.PropertyMaster)));

            // filters must be non-null. They are added after the relation filter.
            foreach (DataParameter item in filters)
            {
                dataPs2.Add(item);
            }

            return eng.GetRecordCount(dataPs2);
        }

        #endregion

        /// <summary>
        /// -1 marks a value not read yet. See TempTableRecordPerPage.
        /// </summary>
        private static int mTempTableRecordPerPage = -1;
        private static int mTempMasterSlaveRecordPerPage = -1;
    }
}
