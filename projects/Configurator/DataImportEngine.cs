/*
 * Copies rows of selected tables from one SQL Server database into another, adding only source
 * rows whose primary key is not yet in the destination. CheckEntity first rejects the Execute
 * action when the two data sources resolve to different servers. Action then runs Import, which
 * turns the entity's flags into a table list and checks each table's shape in both databases. For
 * each table it builds an insert…select anti-join on the destination primary key and refreshes
 * SysCounters where a counter is mapped. Every table goes through one connection and one
 * transaction, reaching both databases by three-part names, and error text collects in
 * mSqlExceptionDetail for the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    /// <summary>
    /// Action engine whose only handled action is Execute; the entity must be a DataImportEntity
    /// carrying the Source and Destination data sources, their database names and one boolean flag
    /// per group of tables.
    /// </summary>
    public class DataImportEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Error text handed back under the key Detail. Analogy errors are appended to whatever it
        /// already holds, a SqlException replaces it with the exception message, and a successful
        /// commit empties it.
        /// </summary>
        private string mSqlExceptionDetail = string.Empty;

        /// <summary>
        /// Private, so instances cannot be created with new from outside this class.
        /// </summary>
        private DataImportEngine(string itemName)
            : base(itemName)
        {
        }

        private DataImportEntity Entity
        {
            get
            {
                // Direct cast: if the base entity is of another type this throws
                // InvalidCastException rather than returning null.
                return (DataImportEntity)mEntity;
            }
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            // Only Execute gets the same-server check, because Import reaches both databases
            // through a single connection using three-part names.
            if (action == "Execute")
            {
                DBSourceDataLayer dataLayer = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
                DBSourceInfoResult dest = dataLayer.GetDBSourceInformation(Entity.Destination);
                DBSourceInfoResult source = dataLayer.GetDBSourceInformation(Entity.Source);

                // Lowercasing makes the comparison case-insensitive; both Server values must be
                // non-null here or ToLower throws.
                string destServer = dest.Server.ToLower();
                string sourceServer = source.Server.ToLower();

                // If either server name is blank the check is skipped and no error is added.
                if (!string.IsNullOrWhiteSpace(destServer) && !string.IsNullOrWhiteSpace(sourceServer))
                {
                    // "(local)" is replaced with this machine's host name so an alias and the
                    // explicit name compare equal, e.g. "(local)\sql" and "MyHost\SQL" both become
                    // "myhost\sql".
                    destServer = destServer.Replace("(local)", Dns.GetHostName().ToLower()).Trim();
                    sourceServer = sourceServer.Replace("(local)", Dns.GetHostName().ToLower()).Trim();

                    // Different servers add an error, which stops the Execute action before Import
                    // runs.
                    if (destServer != sourceServer)
                    {
                        messageList.Add(new MessageItem("Impossibile continuare, le aziende di Sorgente e Destinazione non si trovano sullo stesso Server SQL", -1, MessageType.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Action names other than Execute fall through and return an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            DataImportEntity myEntity = this.mEntity as DataImportEntity;
            ResultEntity res = new ResultEntity();

            switch (actionName)
            {
                case "Execute":
                    // Import's message list goes into the result; Detail is read only after Import
                    // returns, so it holds whatever Import left in mSqlExceptionDetail.
                    res.MessageList.Add(this.Import(myEntity));
                    res.Data.Add("Detail", this.mSqlExceptionDetail);
                    break;
            }

            return res;
        }

        /// <summary>
        /// Doubles every closing bracket so the name can sit inside [...] in T-SQL, e.g. "a]b"
        /// becomes "a]]b"; null stays null.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Returns info and error messages rather than throwing for schema mismatches and SQL
        /// failures; any exception type other than SqlException propagates after the connection is
        /// closed.
        /// </summary>
        private MessageList Import(DataImportEntity entity)
        {
            List<string> _tablesToImport = this.TablesToImport(entity);
            MessageList retList = new MessageList();

            // With no flag set, the method returns before any connection is opened.
            if (_tablesToImport.Count == 0)
            {
                retList.Add(new MessageItem("Nessuna tabella da importare!", -1, MessageType.Info));

                return retList;
            }

            // Connection details come from the Source data source; the destination database is
            // reached by name on that same server.
            DBSourceInfoResult _dbs = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer").GetDBSourceInformation(entity.Source);
            // DBCreate receives the password in encrypted form.
            string encryptedPassword = Base64Helper.Encrypt(_dbs.Password);
            bool isMultiTenant = false;
            if (UserContextCore.Current.IdTenant != 1)
            {
                isMultiTenant = true;
            }
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));

            ParameterEntity _params = AppConfig.GetParameter(UserContextCore.Current.IdTenant);

            // The command timeout is the larger of the configured operation timeout and the
            // source's own timeout, e.g. 300 and 60 give 300.
            DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, _dbs.Server, _dbs.Database, _dbs.User, encryptedPassword, Math.Max(_params.ConfiguratorOperationTimeout, _dbs.CommandTimeOut));

            DataTable dt = null;
            StringBuilder sb = null;

            string table = string.Empty;
            // Database names are bracket-escaped; table names come from the fixed list in
            // TablesToImport.
            string sourceDatabase = EscapeIdentifier(entity.SourceDatabase);
            string destinationDatabase = EscapeIdentifier(entity.DestinationDatabase);

            db.Open();

            try
            {
                // A single transaction covers every table, so a SqlException on a later table
                // rolls back rows already inserted for earlier ones.
                db.BeginTransaction();

                foreach (string _table in _tablesToImport)
                {
                    // Kept outside the loop so the catch block can name the table that failed.
                    table = _table;

                    MessageList checkAnalogyMessageList = this.CheckAnalogy(db, _table, sourceDatabase, destinationDatabase);

                    // On any mismatch the method returns from inside the try: the commit below is
                    // skipped and finally still closes the connection.
                    if (checkAnalogyMessageList.HasErrors)
                    {
                        retList.Add(new MessageItem("Non è possibile procedere all'importazione causa incongruenze tra i due DataBase!", -1, MessageType.Error));

                        foreach (MessageItem item in checkAnalogyMessageList)
                        {
                            // Only error items are copied into the detail text, each followed by a
                            // blank line.
                            if (item.Type == MessageType.Error)
                            {
                                if (string.IsNullOrEmpty(this.mSqlExceptionDetail))
                                {
                                    this.mSqlExceptionDetail = string.Format("{0}\r\n\r\n", item.Text);
                                }
                                else
                                {
                                    this.mSqlExceptionDetail = string.Format("{0}{1}\r\n\r\n", this.mSqlExceptionDetail, item.Text);
                                }
                            }
                        }

                        return retList;
                    }

                    // Reads the primary-key columns of the table in the destination database, one
                    // row per key column, by joining sys.tables and sys.indexes (is_primary_key =
                    // 1) to sys.index_columns and sys.columns.
                    sb = new StringBuilder();
                    sb.Append("select	TI.TABLE_NAME, C.name as COLUMN_NAME ");
                    sb.AppendFormat("from	[{0}].[sys].[index_columns] IC, [{0}].[sys].[columns] C, ", destinationDatabase);
                    sb.Append("		(select T.name as TABLE_NAME, T.object_id as TABLE_ID, I.name as INDEX_NAME, I.index_id as INDEX_ID ");
                    sb.AppendFormat("		from	[{0}].[sys].[tables] T inner join [{0}].[sys].[indexes] I on T.[object_id] = I.[object_id] ", destinationDatabase);
                    sb.Append("		where	I.is_primary_key = 1 ");
                    sb.Append("				and I.name is not null ");
                    sb.AppendFormat("				and T.name = '{0}') TI ", _table);
                    sb.Append("where	TI.TABLE_ID = IC.object_id  ");
                    sb.Append("		and TI.INDEX_ID = IC.index_id ");
                    sb.Append("		and IC.column_id = C.column_id ");
                    sb.Append("		and TI.TABLE_ID = C.object_id   ");
                    dt = new DataTable();
                    db.ExecuteRead(dt, sb.ToString());

                    string srcCondition = string.Empty;
                    string dstCondition = string.Empty;

                    // Builds the join and filter from the key columns; for key (IdA, IdB) this
                    // yields " S.[IdA] = D.[IdA]  and S.[IdB] = D.[IdB] " and " D.[IdA] is null
                    // and D.[IdB] is null ". If the table has no primary key both stay empty, the
                    // statement below has no join condition, and SQL Server's error ends in the
                    // SqlException path.
                    foreach (DataRow row in dt.Rows)
                    {
                        // Reference comparison with the first row picks the first key column,
                        // which starts each condition without a leading "and".
                        if (row == dt.Rows[0])
                        {
                            srcCondition = string.Format(" S.[{0}] = D.[{0}] ", row.Field<string>("COLUMN_NAME"));
                            dstCondition = string.Format(" D.[{0}] is null ", row.Field<string>("COLUMN_NAME"));
                        }
                        else
                        {
                            srcCondition = string.Format("{0} and S.[{1}] = D.[{1}] ", srcCondition, row.Field<string>("COLUMN_NAME"));
                            dstCondition = string.Format("{0} and D.[{1}] is null ", dstCondition, row.Field<string>("COLUMN_NAME"));
                        }
                    }

                    string selField;
                    string insertInto;

                    // Column lists come from the source table and leave out identity and computed
                    // columns, in matching order for insert and select.
                    GetSelectField(db, sourceDatabase, _table, entity, out selField, out insertInto);

                    sb = new StringBuilder();
                    sb.Clear();
                    // Left outer join plus "is null" on the destination key inserts only source
                    // rows with no matching key in the destination; rows already there are left
                    // untouched.
                    sb.AppendFormat("insert into [{0}].[dbo].[{1}] ({2}) ", destinationDatabase, _table, insertInto);
                    sb.AppendFormat("select {0} from [{1}].[dbo].[{2}] as S ", selField, sourceDatabase, _table);
                    sb.AppendFormat("left outer join [{0}].[dbo].[{1}] as D on {2} ", destinationDatabase, _table, srcCondition);
                    sb.AppendFormat("where {0} ", dstCondition);
                    db.ExecuteCommand(sb.ToString());

                    // Runs inside the same transaction, after the table's insert, so the counter
                    // reflects the newly inserted rows.
                    this.AggiornaSysCounters(_table, db, destinationDatabase);
                }

                db.CommitTransaction();

                // Detail is emptied only after a successful commit.
                this.mSqlExceptionDetail = string.Empty;
            }
            catch (SqlException ex)
            {
                retList.Add(new MessageItem("Fallita importazione tabella \"{0}\"!", -1, MessageType.Error, new[] { table }));

                this.mSqlExceptionDetail = ex.Message;

                // Rolls back every table processed so far in this run.
                db.RollbackTransaction();
            }
            finally
            {
                db.Close();
                db = null;
            }

            // The success message is added only when no error was recorded, so an analogy failure
            // returns before reaching it.
            if (!retList.HasErrors)
            {
                retList.Add(new MessageItem("Importazione eseguita correttamente!", -1, MessageType.Info));
            }

            return retList;
        }

        /// <summary>
        /// For a fixed set of tables, sets the SysCounters row for the table to the current maximum
        /// of its id column in the given database (Import passes the destination), inserting the
        /// row if missing; other tables return without touching the database.
        /// </summary>
        private void AggiornaSysCounters(string table, DataDB db, string dataBase)
        {
            string idName = string.Empty;
            if (table == "COGBilanciTeste")
            {
                idName = "IdBilancio";
            }

            // All four numbering tables share the id column name IdNumerazione.
            if (table == "COGNumerazioniContabili" || table == "COGNumerazioniDistinte" || table == "COGNumerazioniExtra" || table == "COGNumerazioniIva")
            {
                idName = "IdNumerazione";
            }

            if (table == "STDBollettari")
            {
                idName = "IdBollettario";
            }

            if (table == "STDClassiOrdini")
            {
                idName = "IdClasse";
            }

            if (table == "STDAnagrafiche")
            {
                idName = "IdAnagrafica";
            }

            if (idName == string.Empty)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Clear();
            // MAX over an empty table returns one row holding NULL.
            sb.AppendFormat("SELECT MAX([{0}]) as Id FROM [{1}].[dbo].[{2}]", idName, dataBase, table);
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString());
            object id = 0;

            if (dt.Rows.Count != 0)
            {
                id = dt.Rows[0].GetField<object>("Id");
            }

            // NULL or a missing row both become 0, so e.g. an empty STDBollettari gets IDCounter 0
            // and one whose highest IdBollettario is 1250 gets 1250.
            if (id == null || id == DBNull.Value)
            {
                id = 0;
            }

            sb.Clear();
            // IF EXISTS/UPDATE/ELSE INSERT keeps one SysCounters row per TableName within a single
            // command.
            sb.AppendFormat("IF EXISTS (SELECT * FROM [{0}].[dbo].[SysCounters] WHERE TableName = '{1}') ", dataBase, table);
            sb.AppendFormat("UPDATE [{0}].[dbo].[SysCounters] SET IDCounter = {1} WHERE TableName = '{2}' ", dataBase, id, table);
            sb.Append("ELSE ");
            sb.AppendFormat("INSERT INTO [{0}].[dbo].[SysCounters](TableName, IDCounter) VALUES ('{1}', {2}) ", dataBase, table, id);
            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Builds matching column lists for the insert: select gets "S.[col], ..." and insertInto
        /// gets "[col], ...", in the same row order, read from the source database's catalog
        /// without identity and computed columns.
        /// </summary>
        private void GetSelectField(DataDB db, string entitySourceDB, string table, DataImportEntity entity, out string select, out string insertInto)
        {
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();

            sb.Append("SELECT Tabella = T.name, Campo = C.name ");
            sb.AppendFormat("FROM [{0}].[sys].[tables] T ", entitySourceDB);
            sb.AppendFormat("INNER JOIN [{0}].[sys].[columns] C ", entitySourceDB);
            sb.Append("ON T.[object_id] = C.[object_id] ");
            sb.AppendFormat("INNER JOIN [{0}].[sys].[types] TT ", entitySourceDB);
            sb.Append("ON C.system_type_id =  TT.system_type_id and C.user_type_id = TT.user_type_id ");
            sb.AppendFormat("WHERE T.name = '{0}' and C.is_computed = 0 and C.is_identity = 0 ", table);

            db.ExecuteRead(dt, sb.ToString());

            StringBuilder strSel = new StringBuilder();
            StringBuilder strIntoSel = new StringBuilder();
            bool copyField = false;

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    copyField = true;

                    // The check is on the entity, not the table: when any of these six numbering
                    // flags is set, the four columns below are skipped for every table imported in
                    // that run.
                    if (entity.ImportSezionaliContabili ||
                        entity.ImportClassiDistinte ||
                        entity.ImportSezionaliProvvisori ||
                        entity.ImportSezionaliIva ||
                        entity.ImportBollettari ||
                        entity.ImportClassiOrdini)
                    {
                        if (dr.GetField<string>("Campo") == "UltimoProtocollo" ||
                            dr.GetField<string>("Campo") == "UltimaData" ||
                            dr.GetField<string>("Campo") == "UltimoNr" ||
                            dr.GetField<string>("Campo") == "UltimoNumero")
                        {
                            copyField = false;
                        }
                    }

                    if (copyField)
                    {
                        // Separators are added before every column except the first, so both lists
                        // stay aligned position by position.
                        if (strSel.Length > 0)
                        {
                            strSel.Append(", ");
                            strIntoSel.Append(", ");
                        }

                        strSel.Append("S.[" + dr.GetField<string>("Campo") + "]");
                        strIntoSel.Append("[" + dr.GetField<string>("Campo") + "]");
                    }
                }
            }

            // With no catalog rows both outputs are empty strings.
            select = strSel.ToString();
            insertInto = strIntoSel.ToString();
        }

        /// <summary>
        /// Compares one table across both databases and returns error items for every difference;
        /// the caller treats any error as a reason to stop the whole import.
        /// </summary>
        private MessageList CheckAnalogy(DataDB db, string table, string sourceDatabase, string destinationDatabase)
        {
            DataTable dtSource = new DataTable();
            DataTable dtDestination = new DataTable();
            MessageList msgList = new MessageList();

            // Verifico se esiste la stessa tabella su entrambi i database

            string recordSetSource = string.Format("select name as TABLE_NAME from [{0}].[sys].[tables] where name = '{1}' ", sourceDatabase, table);
            string recordSetDestination = string.Format("select name as TABLE_NAME from [{0}].[sys].[tables] where name = '{1}' ", destinationDatabase, table);

            db.ExecuteRead(dtSource, recordSetSource);
            db.ExecuteRead(dtDestination, recordSetDestination);

            // A missing source table returns at once with a single error, before the destination
            // is checked.
            if (dtSource.Rows.Count == 0)
            {
                msgList.Add(new MessageItem("All'interno della base dati sorgente \"{0}\" non esiste la tabella \"{1}\"!", -1, MessageType.Error, new[] { sourceDatabase, table }));

                return msgList;
            }

            if (dtDestination.Rows.Count == 0)
            {
                msgList.Add(new MessageItem("All'interno della base dati destinazione \"{0}\" non esiste la tabella \"{1}\"!", -1, MessageType.Error, new[] { destinationDatabase, table }));

                return msgList;
            }

            // Se esistono, verifico colonne e tipi dati  

            recordSetSource = string.Format("select top 1 * from [{0}].[dbo].[{1}]", sourceDatabase, table);
            recordSetDestination = string.Format("select top 1 * from [{0}].[dbo].[{1}]", destinationDatabase, table);

            db.ExecuteRead(dtSource, recordSetSource);
            db.ExecuteRead(dtDestination, recordSetDestination);

            // Fewer destination columns is reported on its own, in addition to the per-column
            // messages below.
            if (dtDestination.Columns.Count < dtSource.Columns.Count)
            {
                msgList.Add(new MessageItem("La tabella \"{0}\" di destinazione su base dati \"{1}\" è costituita da meno colonne dell'analoga tabella sorgente su base dati \"{2}\"!", -1, MessageType.Error, new[] { table, destinationDatabase, sourceDatabase }));
            }

            // Each destination column must exist in the source with the same .NET type.
            for (int i = 0; i < dtDestination.Columns.Count; i++)
            {
                if (!dtSource.Columns.Contains(dtDestination.Columns[i].ColumnName))
                {
                    msgList.Add(new MessageItem("La colonna \"{0}\" della tabella \"{1}\" su base dati destinazione \"{2}\" non trova corrispondenza su base dati sorgente \"{3}\"!", -1, MessageType.Error, new[] { dtDestination.Columns[i].ColumnName, table, destinationDatabase, sourceDatabase }));
                }
                else if (dtDestination.Columns[i].DataType != dtSource.Columns[dtDestination.Columns[i].ColumnName].DataType)
                {
                    msgList.Add(new MessageItem("Il tipo di dato assegnato alla colonna \"{0}\" della tabella \"{1}\" su base dati destinazione \"{2}\" non corrisponde con l'analoga su base dati sorgente \"{3}\"!", -1, MessageType.Error, new[] { dtDestination.Columns[i].ColumnName, table, destinationDatabase, sourceDatabase }));
                }
            }

            // The reverse pass catches source columns missing in the destination; a type mismatch
            // on a column present on both sides is reported once by each pass, so twice in all.
            for (int j = 0; j < dtSource.Columns.Count; j++)
            {
                if (!dtDestination.Columns.Contains(dtSource.Columns[j].ColumnName))
                {
                    msgList.Add(new MessageItem("La colonna \"{0}\" della tabella \"{1}\" su base dati sorgente \"{2}\" non trova corrispondenza su base dati destinazione \"{3}\" !", -1, MessageType.Error, new[] { dtSource.Columns[j].ColumnName, table, sourceDatabase, destinationDatabase }));
                }
                else if (dtSource.Columns[j].DataType != dtDestination.Columns[dtSource.Columns[j].ColumnName].DataType)
                {
                    msgList.Add(new MessageItem("Il tipo di dato assegnato alla colonna \"{0}\" della tabella \"{1}\" su base dati sorgente \"{2}\" non corrisponde con l'analoga su base dati destinazione \"{3}\" !", -1, MessageType.Error, new[] { dtSource.Columns[j].ColumnName, table, sourceDatabase, destinationDatabase }));
                }
            }

            return msgList;
        }

        /// <summary>
        /// Maps each import flag to its tables in a fixed order; Import processes them in the order
        /// of the returned list.
        /// </summary>
        private List<string> TablesToImport(DataImportEntity entity)
        {
            List<string> _tablesToImport = new List<string>();

            if (entity.ImportAliquoteIva)
            {
                _tablesToImport.Add("STDIva");
            }

            if (entity.ImportCondizioniDiPagamento)
            {
                _tablesToImport.Add("STDCondizioniPagamentoTeste");
                _tablesToImport.Add("STDCondizioniPagamentoRighe");
            }

            if (entity.ImportPianoDeiConti)
            {
                _tablesToImport.Add("STDPianoDeiConti");
            }

            if (entity.ImportSchemaBilancioCEE)
            {
                _tablesToImport.Add("COGBilanciTeste");
                _tablesToImport.Add("COGBilanciRighe");
                _tablesToImport.Add("COGBilanciLink");
            }

            if (entity.ImportAnagraficaArticoli)
            {
                _tablesToImport.Add("MAGAnagraficaArticoli");
                _tablesToImport.Add("MAGAnagraficaNote");
                _tablesToImport.Add("MAGArticoliBarCode");
                _tablesToImport.Add("MAGArticoliDatiIntra");
                _tablesToImport.Add("MAGArticoliEquivalenti");
                _tablesToImport.Add("MAGArticoliLingue");
                _tablesToImport.Add("MAGArticoliProduzione");
                _tablesToImport.Add("MAGArticoliRAEE");
            }

            if (entity.ImportCausaliDiMagazzino)
            {
                _tablesToImport.Add("MAGCausaliMagazzino");
            }

            if (entity.ImportCategorieMerceologiche)
            {
                _tablesToImport.Add("MAGCategorieMerceologiche");
            }

            if (entity.ImportCategorieStatistiche)
            {
                _tablesToImport.Add("MAGCategorieStatistiche");
            }

            if (entity.ImportClasseArticoli)
            {
                _tablesToImport.Add("MAGClasseArticoli");
            }

            if (entity.ImportNaturaArticoli)
            {
                _tablesToImport.Add("MAGNaturaArticoli");
            }

            if (entity.ImportFamiglieArticoli)
            {
                _tablesToImport.Add("MAGFamiglie");
            }

            if (entity.ImportDepositi)
            {
                _tablesToImport.Add("MAGDepositi");
            }

            if (entity.ImportMagazzini)
            {
                _tablesToImport.Add("MAGMagazzini");
            }

            if (entity.ImportUnitaDiMisura)
            {
                _tablesToImport.Add("MAGUnitaMisura");
                _tablesToImport.Add("MAGUnitaMisuraDefaultRighe");
                _tablesToImport.Add("MAGUnitaMisuraDefaultTeste");
            }

            if (entity.ImportAree)
            {
                _tablesToImport.Add("STDAree");
            }

            // Clients, suppliers, contacts, carriers and agents share STDAnagrafiche and the
            // address tables, so several flags add the same names.
            if (entity.ImportAnagraficheClienti)
            {
                _tablesToImport.Add("STDAnagrafiche");
                _tablesToImport.Add("STDAnagraficaClienti");
                _tablesToImport.Add("STDAnagraficaClientiNote");
                _tablesToImport.Add("STDAnagIndirizzi");
                _tablesToImport.Add("STDAnagRiferimenti");
            }

            if (entity.ImportAnagraficheFornitori)
            {
                _tablesToImport.Add("STDAnagrafiche");
                _tablesToImport.Add("STDAnagraficaFornitori");
                _tablesToImport.Add("STDAnagraficaFornitoriNote");
                _tablesToImport.Add("STDAnagIndirizzi");
                _tablesToImport.Add("STDAnagRiferimenti");
            }

            if (entity.ImportAnagraficheContatti)
            {
                _tablesToImport.Add("STDAnagrafiche");
                _tablesToImport.Add("STDAnagraficaContatti");
                _tablesToImport.Add("STDAnagIndirizzi");
                _tablesToImport.Add("STDAnagRiferimenti");
            }

            if (entity.ImportAnagraficheVettori)
            {
                _tablesToImport.Add("STDAnagrafiche");
                _tablesToImport.Add("STDAnagraficaVettori");
                _tablesToImport.Add("STDAnagIndirizzi");
            }

            if (entity.ImportAnagraficheAgenti)
            {
                _tablesToImport.Add("STDAnagrafiche");
                _tablesToImport.Add("STDAnagraficaAgenti");
                _tablesToImport.Add("STDAnagIndirizzi");
            }

            if (entity.ImportCausaliTrasporto)
            {
                _tablesToImport.Add("STDCausaliTrasporto");
            }

            if (entity.ImportCategorieClienti)
            {
                _tablesToImport.Add("STDCategorieClienti");
            }

            if (entity.ImportCategorieFornitori)
            {
                _tablesToImport.Add("STDCategorieFornitori");
            }

            if (entity.ImportCategorieAgenti)
            {
                _tablesToImport.Add("STDCategorieAgenti");
            }

            if (entity.ImportDivise)
            {
                _tablesToImport.Add("STDDivise");
            }

            if (entity.ImportLingue)
            {
                _tablesToImport.Add("STDLingue");
            }

            if (entity.ImportNazioni)
            {
                _tablesToImport.Add("STDNazioni");
            }

            if (entity.ImportPorti)
            {
                _tablesToImport.Add("STDPorti");
            }

            if (entity.ImportRegioni)
            {
                _tablesToImport.Add("STDRegioni");
            }

            if (entity.ImportSezionaliContabili)
            {
                _tablesToImport.Add("COGNumerazioniContabili");
            }

            if (entity.ImportClassiDistinte)
            {
                _tablesToImport.Add("COGNumerazioniDistinte");
            }

            if (entity.ImportSezionaliProvvisori)
            {
                _tablesToImport.Add("COGNumerazioniExtra");
            }

            if (entity.ImportSezionaliIva)
            {
                _tablesToImport.Add("COGNumerazioniIva");
            }

            if (entity.ImportBollettari)
            {
                _tablesToImport.Add("STDBollettari");
            }

            if (entity.ImportClassiOrdini)
            {
                _tablesToImport.Add("STDClassiOrdini");
            }

            // Distinct removes those repeats, e.g. clients and suppliers together still import
            // STDAnagrafiche, STDAnagIndirizzi and STDAnagRiferimenti once each.
            List<string> tablesToImportFinal = _tablesToImport.Distinct().ToList();

            return tablesToImportFinal;
        }
    }
}
