/*
 * Extension methods on DataDB that read SQL Server catalog metadata into entity lists and that run
 * SQL script files against a database. The metadata readers cover tables, indexes, foreign keys,
 * columns, computed columns, default constraints, triggers and programmable modules. Each reader
 * builds a key from the lower-cased connection string plus its own name, returns the
 * JSON-deserialized value from CacheManager when that key is present, and otherwise queries the
 * catalog, maps the rows and stores the result as JSON. CreateStructTemplateCache collects every
 * list from one database, and SetStructTemplateCache writes such a snapshot under another
 * database's keys so its later reads come from the snapshot, while ClearFieldsCache removes those
 * keys. Scripts flow from ApplyZippedScript to ApplyFolderScript to ExecFile: unzip to a temporary
 * folder, pick the .sql files, optionally decrypt them, split them at GO lines and execute each
 * batch.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Engines.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.Engines
{
    /// <summary>
    /// Holds no state of its own; cached results live in CacheManager under the DataDBExt type and
    /// keys from GetCacheKey, so every method here that reads or writes a key shares entries with
    /// the others for the same connection string.
    /// </summary>
    internal static class DataDBExt
    {
        /// <summary>
        /// Returns the dbo tables of the database, from cache when present. On a miss it calls
        /// sp_tables and drops the sysdiagrams and dtproperties tables. It stores Name with its
        /// lower-case copy LName, which ClearFieldsCache and CreateStructTemplateCache use to build
        /// the per-table field key.
        /// </summary>
        public static List<TableEntity> GetTables(this DataDB instance)
        {
            string key = GetCacheKey(instance, "GetTables");
            // GetFromCache returns default(T), which is null for a list, when the key is missing;
            // that null is the signal to query the database.
            List<TableEntity> list = GetFromCache<List<TableEntity>>(key);
            if (list == null)
            {
                DataTable dtSetting = new DataTable();
                // The value for table_type includes the single quotes, because sp_tables takes a
                // comma-separated list of quoted type names.
                instance.ExecuteStoredProc(dtSetting, "sp_tables", new DataParameter("table_type", DataType.String, "'TABLE'"));
                // The TABLE check repeats the procedure's filter on the client side. The
                // upper-case comparisons make the owner and excluded-name checks case-insensitive,
                // so a table named SysDiagrams is dropped as well.
                List<TableEntity> entityList = (from a in dtSetting.Rows.Cast<DataRow>()
                                                where DataTableHelper.GetField<string>(a, "TABLE_TYPE") == "TABLE" && DataTableHelper.GetField<string>(a, "TABLE_OWNER").ToUpper() == "DBO" && DataTableHelper.GetField<string>(a, "TABLE_NAME").ToUpper() != "SYSDIAGRAMS" && DataTableHelper.GetField<string>(a, "TABLE_NAME").ToUpper() != "DTPROPERTIES"
                                                select new TableEntity
                                                {
                                                    Name = DataTableHelper.GetField<string>(a, "TABLE_NAME"),
                                                    LName = DataTableHelper.GetField<string>(a, "TABLE_NAME").ToLower()
                                                }).ToList();
                // The list is cached before it is returned, so a later call with the same
                // connection string reads it from CacheManager instead of calling sp_tables again.
                SetCache(key, entityList);
                list = entityList;
            }
            return list;
        }

        #region Index

        /// <summary>
        /// Returns one IndexEntity per index on dbo tables and views, with key and included columns
        /// flattened to bracketed, comma-separated strings. A single catalog query yields one row
        /// per index column. The rows are grouped into indexes, and then each index's rows are
        /// scanned again to build its column strings.
        /// </summary>
        public static List<IndexEntity> GetAllIndexes(this DataDB instance)
        {
            string cacheKey = GetCacheKey(instance, "GetAllIndexes");
            List<IndexEntity> list = GetFromCache<List<IndexEntity>>(cacheKey);
            if (list == null)
            {
                // Joins sys.indexes to its owning object and to sys.index_columns, so an index
                // appears once per column it holds; hypothetical indexes are left out. CLUSTERED
                // is true only for index_id 1, and COLUMNSTORE only for index types 5 and 6. A
                // heap has no rows in sys.index_columns, so it produces no row at all.
                string sql = "select " +
                    "TABLE_NAME = o.name, " +
                    "INDEX_NAME = x.name, " +
                    "PRIMARY_KEY = x.is_primary_key, " +
                    "[UNIQUE] = x.is_unique, " +
                    "[CLUSTERED] = convert(bit,case when x.index_id = 1 then 1 else 0 end), " +
                    "COLUMN_NAME = col_name(o.object_id, s_ic.column_id), " +
                    "COLUMN_INDEX = s_ic.index_column_id, " +
                    "DESCENDING = s_ic.is_descending_key, " +
                    "HAS_FILTER = x.has_filter, " +
                    "FILTER_DEFINITION = x.filter_definition, " +
                    "[COLUMNSTORE] = CONVERT(bit, case when x.type = 6 then 1 when x.type = 5 then 1 else 0 end), " +
                    "[IS_INCLUDED_COLUMN] = s_ic.is_included_column " +
                    "from sys.indexes x inner join sys.objects o on " +
                    "( " +
                    "x.object_id = o.object_id " +
                    "and x.is_hypothetical = 0 " +
                    "and o.type in (N'U', N'V') " +
                    ") " +
                    "inner join sys.index_columns s_ic on " +
                    "( " +
                    "x.index_id = s_ic.index_id " +
                    "and o.object_id = s_ic.object_id " +
                    ") " +
                    "where schema_name(o.schema_id) = 'dbo' " +
                    "and (lower(o.name) <> 'sysdiagrams' and lower(o.name) <> 'dtproperties')";

                List<IndexEntity> entityList = new List<IndexEntity>();
                DataTable dwEstroSetting = new DataTable();
                instance.ExecuteRead(dwEstroSetting, sql);
                // allRows is used twice below, first for grouping and then once per index to
                // collect its columns. Each flag maps booleans to 0 or 1 and takes Min, so it is
                // true only when every row of the group is true. These flags belong to the index,
                // so all its rows agree and Min just picks the shared value.
                List<DataRow> allRows = dwEstroSetting.Rows.Cast<DataRow>().ToList();
                //Il gruppo composto da nome indice + nome tabella individua univocamente l'indice per tabella
                List<IndexEntity> indexEntries = allRows.GroupBy(b => DataTableHelper.GetField<string>(b, "INDEX_NAME") + DataTableHelper.GetField<string>(b, "TABLE_NAME")).Select(c => new IndexEntity
                {
                    Name = DataTableHelper.GetField<string>(c.First(), "INDEX_NAME"),
                    LName = DataTableHelper.GetField<string>(c.First(), "INDEX_NAME").ToLower(),
                    IsPrimaryKey = c.Min(d => DataTableHelper.GetField<bool>(d, "PRIMARY_KEY") ? 1 : 0) == 1,
                    IsClustered = c.Min(d => DataTableHelper.GetField<bool>(d, "CLUSTERED") ? 1 : 0) == 1,
                    IsUnique = c.Min(d => DataTableHelper.GetField<bool>(d, "UNIQUE") ? 1 : 0) == 1,
                    TableName = c.Min(f => DataTableHelper.GetField<string>(f, "TABLE_NAME")),
                    LTableName = c.Min(f => DataTableHelper.GetField<string>(f, "TABLE_NAME")).ToLower(),
                    HasFilter = DataTableHelper.GetField<bool> (c.First(), "HAS_FILTER"),
                    FilterDefinition = DataTableHelper.GetField<string> (c.First(), "FILTER_DEFINITION"),
                    IsColumnStore = c.Min(d => DataTableHelper.GetField<bool>(d, "COLUMNSTORE") ? 1 : 0) == 1
                }).ToList();

                // For each index, the rows that belong to it are found again by index and table
                // name. Example: an index on A ascending and B descending that includes C gives
                // Columns "[A],[B]", IncludedColumns "[C]" and IndexDefinition "[A],[B] DESC".
                foreach (IndexEntity entry in indexEntries)
                {
                    // Both names are matched because index names are unique only within one table,
                    // and two tables may each have an index with the same name.
                    IEnumerable<DataRow> cols = allRows.Where(a => DataTableHelper.GetField<string>(a, "INDEX_NAME") == entry.Name && DataTableHelper.GetField<string>(a, "TABLE_NAME") == entry.TableName);
                    //ORDINA PER indice di colonna
                    IEnumerable<DataRow> indexCols = cols.Where(a => !DataTableHelper.GetField<bool>(a, "IS_INCLUDED_COLUMN")).OrderBy(o => DataTableHelper.GetField<int>(o, "COLUMN_INDEX"));
                    // Included columns are kept apart from key columns and are not part of
                    // IndexDefinition.
                    IEnumerable<DataRow> includedCols = cols.Where(a => DataTableHelper.GetField<bool>(a, "IS_INCLUDED_COLUMN")).OrderBy(o => DataTableHelper.GetField<int>(o, "COLUMN_INDEX"));
                    // Columns and IndexDefinition list the same key columns in the same order;
                    // they differ only in the DESC suffix that IndexDefinition adds for descending
                    // columns.
                    entry.Columns = string.Join(",", indexCols.Select(b => string.Format("[{0}]", DataTableHelper.GetField<string>(b, "COLUMN_NAME"))).ToArray());
                    entry.IncludedColumns = string.Join(",", includedCols.Select(b => string.Format("[{0}]", DataTableHelper.GetField<string>(b, "COLUMN_NAME"))).ToArray());
                    entry.IndexDefinition = string.Join(",", indexCols.Select(b => !DataTableHelper.GetField<bool>(b, "DESCENDING") ? string.Format("[{0}]", DataTableHelper.GetField<string>(b, "COLUMN_NAME")) : string.Format("[{0}] {1}", DataTableHelper.GetField<string>(b, "COLUMN_NAME"), "DESC")).ToArray());
                }
                entityList.AddRange(indexEntries);
                SetCache(cacheKey, entityList);
                list = entityList;
            }
            return list;
        }

        #endregion Index

        #region Relation

        /// <summary>
        /// Returns one RelationEntity per foreign key, with the referencing and referenced table
        /// names and their column lists. The catalog query gives one row per column pair of each
        /// constraint. The rows are grouped per constraint, and then the column strings are built
        /// for each group.
        /// </summary>
        public static List<RelationEntity> GetRelations(this DataDB instance)
        {
            string cacheKey = GetCacheKey(instance, "GetRelations");
            List<RelationEntity> list = GetFromCache<List<RelationEntity>>(cacheKey);
            if (list == null)
            {
                List<RelationEntity> entityList = new List<RelationEntity>();
                // Each row pairs a foreign-key column (FKCOLUMN_NAME, at position FKORDER) with
                // the referenced column it points to. UPDATE_RULE and DELETE_RULE are 0 when the
                // constraint cascades and 1 otherwise, which is why the mapping below compares
                // with 0.
                string sql = "select convert(sysname,o1.name) PKTABLE_NAME, convert(sysname,o2.name) FKTABLE_NAME, convert(smallint, case ObjectProperty(f.object_id, 'CnstIsUpdateCascade') when 1 then 0 else 1 end) UPDATE_RULE, convert(smallint, case ObjectProperty(f.object_id, 'CnstIsDeleteCascade') when 1 then 0 else 1 end) DELETE_RULE , convert(sysname,object_name(f.object_id)) FK_NAME, convert(sysname,c1.name) PKCOLUMN_NAME, convert(sysname,c2.name) FKCOLUMN_NAME, c1.column_id PKORDER, k.constraint_column_id FKORDER from sys.objects o1, sys.objects o2, sys.columns c1, sys.columns c2, sys.foreign_keys f inner join sys.foreign_key_columns k on (k.constraint_object_id = f.object_id) inner join sys.indexes i on (f.referenced_object_id = i.object_id and f.key_index_id = i.index_id) where o1.object_id = f.referenced_object_id and o2.object_id = f.parent_object_id and c1.object_id = f.referenced_object_id and c2.object_id = f.parent_object_id and c1.column_id = k.referenced_column_id and c2.column_id = k.parent_column_id ";
                DataTable dbStudio = new DataTable();
                instance.ExecuteRead(dbStudio, sql);
                List<DataRow> allRows = dbStudio.Rows.Cast<DataRow>().ToList();
                // The group key joins the constraint name with both table names. UpdateRule and
                // DeleteRule end up true exactly when the rule cascades. Example: for ON DELETE
                // CASCADE, DELETE_RULE is 0 on every row of the group, so Min gives 0 and
                // DeleteRule is true; otherwise Min gives 1 and it is false.
                List<RelationEntity> relationEntries = allRows.GroupBy(a => DataTableHelper.GetField<string>(a, "FK_NAME") + DataTableHelper.GetField<string>(a, "FKTABLE_NAME") + DataTableHelper.GetField<string>(a, "PKTABLE_NAME")).Select(b => new RelationEntity
                {
                    Name = DataTableHelper.GetField<string>(b.First(), "FK_NAME"),
                    LName = DataTableHelper.GetField<string>(b.First(), "FK_NAME").ToLower(),
                    ForeignTable = b.Min(c => DataTableHelper.GetField<string>(c, "FKTABLE_NAME")),
                    LForeignTable = b.Min(c => DataTableHelper.GetField<string>(c, "FKTABLE_NAME")).ToLower(),
                    ReferencedTable = b.Min(c => DataTableHelper.GetField<string>(c, "PKTABLE_NAME")),
                    LReferencedTable = b.Min(c => DataTableHelper.GetField<string>(c, "PKTABLE_NAME")).ToLower(),
                    UpdateRule = (b.Min(c => DataTableHelper.GetField<short>(c, "UPDATE_RULE")) == 0),
                    DeleteRule = (b.Min(c => DataTableHelper.GetField<short>(c, "DELETE_RULE")) == 0)
                }).ToList();

                foreach (RelationEntity entry in relationEntries)
                {
                    // Foreign-key and referenced columns are both ordered by their position in the
                    // constraint, so they pair up. Both are bracketed and comma-separated.
                    entry.ForeingColumns = string.Join(",", allRows.Where(a => entry.Name == DataTableHelper.GetField<string>(a, "FK_NAME")).OrderBy(o => DataTableHelper.GetField<int>(o, "FKORDER")).Select(b => string.Format("[{0}]", DataTableHelper.GetField<string>(b, "FKCOLUMN_NAME"))).ToArray());
                    entry.ReferencedColumns = string.Join(",", allRows.Where(a => entry.Name == DataTableHelper.GetField<string>(a, "FK_NAME")).OrderBy(o => DataTableHelper.GetField<int>(o, "FKORDER")).Select(b => string.Format("[{0}]", DataTableHelper.GetField<string>(b, "PKCOLUMN_NAME"))).ToArray());
                    // The lower-case copies are taken after the bracketed strings are built, so
                    // they keep the brackets and commas; for example "[CustomerId]" becomes
                    // "[customerid]".
                    entry.LForeingColumns = entry.ForeingColumns.ToLower();
                    entry.LReferencedColumns = entry.ReferencedColumns.ToLower();
                }
                entityList.AddRange(relationEntries);
                SetCache(cacheKey, entityList);
                list = entityList;
            }
            return list;
        }

        #endregion Relation

        #region Field

        /// <summary>
        /// Returns the columns of one table from sys.sp_columns_100, with computed columns flagged
        /// and given their definitions. The cache key includes the table name, and GetCacheKey
        /// lower-cases the whole key. So GetFields("Orders") and GetFields("orders") share one
        /// entry, which lets ClearFieldsCache and SetStructTemplateCache reach it through the
        /// lower-case name.
        /// </summary>
        public static List<FieldEntity> GetFields(this DataDB instance, string tableName)
        {
            string cacheKey = GetCacheKey(instance, "GetFields", tableName);
            List<FieldEntity> list = GetFromCache<List<FieldEntity>>(cacheKey);
            if (list == null)
            {
                //ottengo le eventuali colonne virtuali
                List<ComputedColumn> computedFields = GetAllComputedFields(instance);
                List<FieldEntity> entityList = new List<FieldEntity>();
                entityList = new List<FieldEntity>();
                DataTable dtSetting = new DataTable();
                // The table name goes in as a parameter value, not as part of the statement text.
                instance.ExecuteStoredProc(dtSetting, "[sys].[sp_columns_100]", new DataParameter("table_name", DataType.String, tableName));
                List<FieldEntity> fieldEntries = (from a in dtSetting.Rows.Cast<DataRow>().ToList()
                                                  select new FieldEntity
                                                  {
                                                      // LENGTH, PRECISION and SCALE are copied as the
                                                      // procedure reports them. Every column starts as not
                                                      // computed; the loop below flags the computed ones.
                                                      Name = DataTableHelper.GetField<string>(a, "COLUMN_NAME"),
                                                      LName = DataTableHelper.GetField<string>(a, "COLUMN_NAME").ToLower(),
                                                      TableName = tableName,
                                                      LTableName = tableName.ToLower(),
                                                      SqlType = DataTableHelper.GetField<string>(a, "TYPE_NAME"),
                                                      Size = DataTableHelper.GetField<int>(a, "LENGTH"),
                                                      IsNullable = DataTableHelper.GetField<short>(a, "NULLABLE") == 1,
                                                      DefaultValue = DataTableHelper.GetField<string>(a, "COLUMN_DEF"),
                                                      Precision = DataTableHelper.GetField<int>(a, "PRECISION"),
                                                      Scale = DataTableHelper.GetField<short>(a, "SCALE"),
                                                      IsComputed = false
                                                  }).ToList();
                // Computed columns come from the database-wide list of GetAllComputedFields, which
                // has its own cache entry, and are matched to this table by lower-case table name.
                // Each one must appear among the sp_columns_100 rows under the same lower-case
                // column name; First throws InvalidOperationException when none matches.
                foreach (var computedColumn in computedFields.Where(a => a.LTableName == tableName.ToLower()).ToList())
                {
                    FieldEntity field = fieldEntries.First(a => a.LName == computedColumn.LName);
                    field.IsComputed = true;
                    field.ComputedDefinition = computedColumn.Definition;
                }
                entityList.AddRange(fieldEntries);
                SetCache(cacheKey, entityList);
                list = entityList;
            }
            return list;
        }

        /// <summary>
        /// Lists every computed column in the database with its table name, its definition text and
        /// lower-case copies of both names for matching in GetFields. The table name comes from
        /// object_name, so it has no schema part. The list has its own cache key, so it is read
        /// once per connection string until that key is cleared.
        /// </summary>
        public static List<ComputedColumn> GetAllComputedFields(this DataDB instance)
        {
            string cacheKey = GetCacheKey(instance, "GetAllComputedFields");
            List<ComputedColumn> list = GetFromCache<List<ComputedColumn>>(cacheKey);
            if (list == null)
            {
                List<ComputedColumn> computedColumns = null;
                string sql = "SELECT object_name([object_id]) tablename, name, [definition] FROM sys.computed_columns";
                DataTable dbStudio = new DataTable();
                instance.ExecuteRead(dbStudio, sql);
                computedColumns = dbStudio.Rows.Cast<DataRow>().Select(a => new ComputedColumn
                {
                    TableName = DataTableHelper.GetField<string>(a, "tablename"),
                    LTableName = DataTableHelper.GetField<string>(a, "tablename").ToLower(),
                    Name = DataTableHelper.GetField<string>(a, "name"),
                    LName = DataTableHelper.GetField<string>(a, "name").ToLower(),
                    Definition = DataTableHelper.GetField<string>(a, "definition")
                }).ToList();
                SetCache(cacheKey, computedColumns);
                list = computedColumns;
            }
            return list;
        }
        #endregion Field

        #region DefaultValues

        /// <summary>
        /// Returns each default constraint on a user table with its table, column and definition
        /// text. The inner join with sys.tables keeps only constraints whose parent is a table. The
        /// two excluded names are compared inside the SQL, so the comparison follows the database
        /// collation.
        /// </summary>
        public static List<DefaultValueEntity> GetDefaultValues(this DataDB instance)
        {
            string cacheKey = GetCacheKey(instance, "GetDefaultValues");
            List<DefaultValueEntity> list = GetFromCache<List<DefaultValueEntity>>(cacheKey);
            if (list == null)
            {
                List<DefaultValueEntity> defs = new List<DefaultValueEntity>();
                DataTable dwEstroserviceSetting = new DataTable();
                instance.ExecuteRead(dwEstroserviceSetting,
                    @"
select 
    sys.default_constraints.name, 
    object_name(sys.default_constraints.parent_object_id) as tablename, 
    col_name(sys.default_constraints.parent_object_id, parent_column_id) as columnname, 
    [definition] 
from 
    sys.default_constraints 
        inner join sys.tables on sys.tables.[object_id] = sys.default_constraints.parent_object_id
where 
    object_name(sys.default_constraints.parent_object_id) <> 'SYSDIAGRAMS' and object_name(sys.default_constraints.parent_object_id) <> 'DTPROPERTIES'");
                List<DataRow> allRows = dwEstroserviceSetting.Rows.Cast<DataRow>().ToList();
                // One catalog row is one constraint, so the rows map one to one to entities with
                // no grouping.
                defs.AddRange(allRows.Select(a => new DefaultValueEntity
                {
                    Name = DataTableHelper.GetField<string>(a, "name"),
                    LName = DataTableHelper.GetField<string>(a, "name").ToLower(),
                    TableName = DataTableHelper.GetField<string>(a, "tablename"),
                    LTableName = DataTableHelper.GetField<string>(a, "tablename").ToLower(),
                    ColumnName = DataTableHelper.GetField<string>(a, "columnname"),
                    LColumnName = DataTableHelper.GetField<string>(a, "columnname").ToLower(),
                    Value = DataTableHelper.GetField<string>(a, "definition")
                }));
                SetCache(cacheKey, defs);
                list = defs;
            }
            return list;
        }
        #endregion DefaultValues

        #region Triggers

        /// <summary>
        /// Returns the triggers attached to tables, read from the sysobjects view. The joins with
        /// sys.tables and sys.schemas supply each table's schema, and they drop any trigger whose
        /// parent is not a table.
        /// </summary>
        public static List<TriggerEntity> GetTriggers(this DataDB instance)
        {
            string cacheKey = GetCacheKey(instance, "GetTriggers");
            List<TriggerEntity> list = GetFromCache<List<TriggerEntity>>(cacheKey);
            if (list == null)
            {
                List<TriggerEntity> entityList = new List<TriggerEntity>();
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT sysobjects.name AS TriggerName ");
                sb.Append(",USER_NAME(sysobjects.uid) AS TriggerOwner ");
                sb.Append(",s.name AS TableSchema ");
                sb.Append(",OBJECT_NAME(parent_obj) AS TableName ");
                sb.Append("FROM sysobjects ");
                sb.Append("INNER JOIN sysusers ON sysobjects.uid = sysusers.uid ");
                sb.Append("INNER JOIN sys.tables t ON sysobjects.parent_obj = t.object_id ");
                sb.Append("INNER JOIN sys.schemas s ON t.schema_id = s.schema_id ");
                sb.Append("WHERE sysobjects.type = 'TR' ");

                DataTable dwEstroserviceSetting = new DataTable();
                instance.ExecuteRead(dwEstroserviceSetting, sb.ToString());
                List<DataRow> allRows = dwEstroserviceSetting.Rows.Cast<DataRow>().ToList();
                entityList.AddRange(allRows.Select(a => new TriggerEntity
                {
                    TriggerName = DataTableHelper.GetField<string>(a, "TriggerName"),
                    LTriggerName = DataTableHelper.GetField<string>(a, "TriggerName").ToLower(),
                    TableName = DataTableHelper.GetField<string>(a, "TableName"),
                    LTableName = DataTableHelper.GetField<string>(a, "TableName").ToLower(),
                    TableSchema = DataTableHelper.GetField<string>(a, "TableSchema")
                }));
                SetCache(cacheKey, entityList);
                list = entityList;
            }

            return list;
        }
        #endregion Triggers

        /// <summary>
        /// Each of these overloads writes the statement text to the log before running it, so a
        /// statement that throws has already been logged. A null log skips the logging and only
        /// executes.
        /// </summary>
        public static void ExecuteCommand(this DataDB db, IDatabaseUpdaterLog log, string statement, DataParameters parameters)
        {
            if (log != null)
                log.Sql(statement);
            db.ExecuteCommand(statement, parameters);
        }

        /// <summary>
        /// Only the SQL text is logged, never the parameter value.
        /// </summary>
        public static void ExecuteCommand(this DataDB db, IDatabaseUpdaterLog log, string statement, DataParameter parameter)
        {
            if (log != null)
                log.Sql(statement);
            db.ExecuteCommand(statement, parameter);
        }

        public static void ExecuteCommand(this DataDB db, IDatabaseUpdaterLog log, string statement)
        {
            if (log != null)
                log.Sql(statement);
            db.ExecuteCommand(statement);
        }

        /// <summary>
        /// Logs the procedure name only, not the values in parameters.
        /// </summary>
        public static void ExecuteStoredProc(this DataDB db, IDatabaseUpdaterLog log, string statement, DataParameters parameters)
        {
            if (log != null)
                log.Sql(statement);
            db.ExecuteStoredProc(statement, parameters);
        }

        /// <summary>
        /// Logs first, then passes on the result of the scalar call unchanged.
        /// </summary>
        public static T ExecuteScalar<T>(this DataDB db, IDatabaseUpdaterLog log, string statement)
        {
            if (log != null)
                log.Sql(statement);
            return db.ExecuteScalar<T>(statement);
        }

        /// <summary>
        /// Runs the .sql files found anywhere under fixDbUnzippedPath, optionally narrowed to some
        /// subfolders, then optionally stamps the release in SysRelease. An exception from any file
        /// stops the loop. The files already run stay applied, and SysRelease is not updated.
        /// </summary>
        public static void ApplyFolderScript(this DataDB db, string fixDbUnzippedPath, IDatabaseUpdaterLog log = null, string includeFolders = null, bool updateRelease = false, string updateToRelease = null)
        {
            DirectoryInfo di = new DirectoryInfo(fixDbUnzippedPath);
            FileInfo[] files = di.GetFiles("*.sql", SearchOption.AllDirectories);

            // The count covers every file found, before the includeFolders filter.
            if (log != null)
                log.Info("Rilevati {0} file(s) da eseguire", files.Count());
            //  se è stato specificato qualche cartella dal quale recuperare i file, estrapolo solamente i file all'interno di queste cartelle
            if (!string.IsNullOrEmpty(includeFolders))
            {
                List<FileInfo> includedFiles = new List<FileInfo>();
                //  si potrebbe generare errore se specificato 'update' che corrisponde a una sottocartella di 'update_files_to_check'
                string[] folders = (from a in includeFolders.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList() select string.Format(@"\{0}\", a.Trim())).ToArray();
                // Each folder name is trimmed and wrapped in backslashes, so "data, views" becomes
                // \data\ and \views\, and a file is kept when its full path contains one of them.
                // The check is case-sensitive. The new list follows the order of includeFolders,
                // and a path that contains two listed folders is added twice and so runs twice.
                foreach (string folder in folders )
                {
                    List<FileInfo> fList = files.Where(a => a.FullName.Contains(folder)).ToList();
                    includedFiles.AddRange(fList);
                }
                files = includedFiles.ToArray();
            }
            ZipIni zipIni = ZipIni.Load(fixDbUnzippedPath);
            // Decryption is applied when ZipIni.Load returns null or when the loaded settings say
            // Crypted. So only an explicit non-crypted setting leaves the files as plain text.
            bool toDecrypt = zipIni == null || zipIni.Crypted;
            
            foreach (FileInfo file in files)
            {
                // The file sysattivafulltext.sql, in any letter case, runs only when
                // DatabaseHelper.IsFullTextInstalled returns true; every other file runs
                // regardless. That check is made again for each file.
                if (DatabaseHelper.IsFullTextInstalled(db) || !file.Name.ToLower().EndsWith("sysattivafulltext.sql"))
                {
                    if (log != null)
                        log.Info("Esecuzione file {0}\\{1}", file.Directory.Name, file.Name);
                    ExecFile(db, log, file.FullName, toDecrypt);
                }
            }
            // The release is written only when updateRelease is true and updateToRelease is not
            // blank. The UPDATE has no WHERE clause, so every row of SysRelease gets the value.
            if (updateRelease && !string.IsNullOrWhiteSpace(updateToRelease))
            {
                DataParameter assignedParam = new DataParameter("@ReleaseDataBase", DataType.String, updateToRelease);
                db.ExecuteCommand("UPDATE SysRelease SET ReleaseDataBase = @ReleaseDataBase", assignedParam);
            }
        }

        /// <summary>
        /// Unzips sqlZipFile into a new folder under the system temp path, named by a fresh GUID so
        /// separate runs do not share a folder. It applies the folder with ApplyFolderScript and
        /// then deletes it recursively. The delete runs only after ApplyFolderScript returns
        /// normally; an exception from the scripts leaves this method before it. A missing zip is
        /// only logged, and the closing message is logged in both cases.
        /// </summary>
        public static void ApplyZippedScript(this DataDB db, string sqlZipFile, IDatabaseUpdaterLog log = null, string includeFolders = null, bool updateRelease = false, string updateToRelease = null)
        {
            FileInfo fiZip = new FileInfo(sqlZipFile);

            if (fiZip.Exists)
            {
                if (log != null)
                    log.Info("Unzip del file {0}", fiZip.FullName);
                string unzipFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ZipHelper.Unzip(fiZip.FullName, unzipFolder);
                if (log != null)
                    log.Info("Completato unzip del file {0}", fiZip.FullName);
                ApplyFolderScript(db, unzipFolder, log, includeFolders, updateRelease, updateToRelease);
                Directory.Delete(unzipFolder, true);
            }
            else if (log != null)
            {
                log.Info("File {0} non presente", sqlZipFile);
            }
            if (log != null)
                log.Info("Fine aggiornamento tramite script");
        }

        /// <summary>
        /// Reads one script file, decrypts it when toDecrypt is set, splits it into batches and
        /// runs each batch in order. A missing or zero-length file is skipped without any message.
        /// Read and decrypt failures are logged, then rethrown wrapped with the folder and file
        /// name and the original exception as inner exception. A failing batch throws from
        /// ExecuteCommand and stops the remaining batches.
        /// </summary>
        public static void ExecFile(this DataDB dbTarget, IDatabaseUpdaterLog log, string sqlFile, bool toDecrypt = true)
        {
            string sqlContent = null;
            FileInfo fi = new FileInfo(sqlFile);
            if (fi.Exists && fi.Length > 0)
            {
                try
                {
                    sqlContent = File.ReadAllText(sqlFile);
                }
                catch (Exception exc)
                {
                    if (log != null)
                        log.Info("Non è stato possibile leggere il file {0}\\{1}", fi.Directory.Name, fi.Name);
                    throw new Exception(string.Format("Non è stato possibile leggere il file {0}\\{1}", fi.Directory.Name, fi.Name), exc);
                }
                if (toDecrypt)
                {
                    try
                    {
                        sqlContent = CryptFolderHelper.Decrypt(sqlContent);
                    }
                    catch (Exception exc)
                    {
                        if (log != null)
                            log.Info("Non è stato possibile decriptare il contenuto del file {0}\\{1}", fi.Directory.Name, fi.Name);
                        throw new Exception(string.Format("Non è stato possibile decriptare il contenuto del file {0}\\{1}", fi.Directory.Name, fi.Name), exc);
                    }
                }

                // GO is a batch separator for client tools, not T-SQL. The script is split at
                // every line beginning with the word GO in any case, and each batch is sent separately.
                // Pieces that are blank after trimming are skipped.
                string[] commands = Regex.Split(sqlContent, "^GO\\b", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                foreach (string command in commands)
                {
                    string execInfo = command.Trim();
                    // Example: "CREATE TABLE T(a int)\nGO\nSELECT 1\ngo\n" splits into "CREATE
                    // TABLE T(a int)\n", "\nSELECT 1\n" and "\n", and the last piece trims to
                    // empty and is skipped. A line starting with GOTO is not split, because of the
                    // word boundary. Text after GO on the same line, such as a count, stays at the
                    // start of the next batch.
                    if (!string.IsNullOrEmpty(execInfo))
                    {
                        //Problema relativo alla gestione degli script su database Azure
                        if (IsSqlAzureDB(dbTarget))
                        {
                            // When DBHelper.IsSqlAzureDB reports an Azure database, every WITH
                            // ENCRYPTION clause, with any whitespace between the two words, is
                            // replaced by a space before execution. The Azure check is repeated
                            // for each non-empty batch.
                            if(Regex.Match(execInfo, @"WITH\s+ENCRYPTION", RegexOptions.IgnoreCase).Success)
                            {
                                execInfo = Regex.Replace(execInfo, @"WITH\s+ENCRYPTION", " ", RegexOptions.IgnoreCase);
                            }
                        }
                        dbTarget.ExecuteCommand(execInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the query succeeds and yields a true bit. Any exception, whether
        /// from opening the connection or from running the query, is caught and reported as false.
        /// </summary>
        public static bool TestConnection(this DataDB instance)
        {
            try
            {
                return instance.ExecuteScalar<bool>("select cast(1 as bit)");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Decided from the connection string alone; no query is sent.
        /// </summary>
        public static bool IsSqlAzureDB(this DataDB instance)
        {
            return DBHelper.IsSqlAzureDB(instance.ConnectionString);
        }
        /// <summary>
        /// Ordina le tabelle per dipendenza di esportazione. 
        /// </summary>
        public static List<string> OrderByRelations(this DataDB instance, List<string> tables, List<RelationEntity> relations)
        {
            // Moves every table that references a table listed after it, unless that table refers
            // back to it, to the end of the list and leaves a null in its old slot. The loop runs
            // over the growing list, so a moved table
            // is checked again at its new position. Example: [orders, customers], where orders
            // references customers, becomes [null, customers, orders] and then [customers,
            // orders]. The lookup uses the lower-cased referenced name, so it only finds entries
            // stored in lower case. The list passed in is changed in place and returned.
            for (int i = 0; i < tables.Count; i++)
            {
                // LeadsTo walks the referenced tables starting from the one referenced here and
                // asks whether they lead back to the current table. Example: orders references
                // customers and customers references orders; the walk from customers reaches
                // orders, so neither table moves, which keeps a cycle from being pushed to the end
                // over and over. A self-reference never moves a table, because LeadsTo starts at
                // the target itself and returns true at once.
                if (relations.FirstOrDefault(a => a.LForeignTable == tables[i].ToLower() && tables.IndexOf(a.ReferencedTable.ToLower()) > i && !LeadsTo(t => relations.Where(r => r.LForeignTable == t).Select(r => r.LReferencedTable), a.LReferencedTable, a.LForeignTable, new HashSet<string>())) != null)
                {
                    tables.Add(tables[i]);
                    tables[i] = null;
                }
            }
            // The nulls left by moved tables are removed only after the loop, so positions stay
            // stable while it runs. IsNullOrWhiteSpace also drops any blank names that were passed
            // in.
            tables.RemoveAll(a => string.IsNullOrWhiteSpace(a));
            return tables;
        }

        /// <summary>
        /// Turns each DataParameter into a provider parameter by calling the non-public instance
        /// method GetDbParameter of instance through reflection, with the command and the parameter
        /// as arguments, and adds the result to sqlCommnd. The method is looked up once per call.
        /// If GetMethod does not find it on the runtime type, mi is null and the first Invoke
        /// throws NullReferenceException. An empty parameters collection invokes nothing.
        /// </summary>
        public static void AddDataParameters(this DataDB instance, DbCommand sqlCommnd, DataParameters parameters)
        {
            MethodInfo mi = instance.GetType().GetMethod("GetDbParameter", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (DataParameter parameter in parameters)
            {
                sqlCommnd.Parameters.Add(mi.Invoke(instance, new object[] { sqlCommnd, parameter }));
            }
        }

        /// <summary>
        /// Joins the connection string, the method name and the optional parameter with no
        /// separator and lower-cases the result. Keys therefore differ between databases and
        /// between tables, but not by letter case. Example: connection "Server=A", method GetFields
        /// and table Orders give "server=agetfieldsorders".
        /// </summary>
        private static string GetCacheKey(DataDB dataDB, string methodName, string specificParam=null)
        {
            return (dataDB.ConnectionString + methodName + (specificParam!=null?specificParam:"")).ToLower();
        }

        /// <summary>
        /// Cached values are JSON strings. A hit is deserialized to T on every read, and a miss
        /// returns default(T), which is null for the list and dictionary types used here.
        /// </summary>
        private static T GetFromCache<T>(string key)
        {
            if (CacheManager.ContainsKey(typeof(DataDBExt), key))
            {
                return  JsonHelper.Deserialize<T>(CacheManager.Get<string>(typeof(DataDBExt), key));
            }
            return default(T);
        }
        /// <summary>
        /// The value is serialized before it is stored, so later changes to the object passed in do
        /// not reach the cached text.
        /// </summary>
        private static void SetCache(string key, object value)
        {
            CacheManager.Add(typeof(DataDBExt), key, JsonHelper.Serialize(value));
        }

        /// <summary>
        /// Despite its name, removes every cache entry this class writes for the connection: the
        /// field list of each known table, then the table, index, relation, default, trigger,
        /// computed-column and script lists. The table list is fetched first because it is needed
        /// to build the per-table keys. If it was not cached, GetTables queries and caches it, and
        /// that entry is removed again just below. Field entries for tables missing from that list
        /// stay in the cache.
        /// </summary>
        public static void ClearFieldsCache(this DataDB instance)
        {
            foreach (var t in GetTables(instance))
            {
                RemoveCache(GetCacheKey(instance, "GetFields", t.LName));
            }

            RemoveCache(GetCacheKey(instance, "GetTables"));

            RemoveCache(GetCacheKey(instance, "GetAllIndexes"));

            RemoveCache(GetCacheKey(instance, "GetRelations"));

            RemoveCache(GetCacheKey(instance, "GetDefaultValues"));

            RemoveCache(GetCacheKey(instance, "GetTriggers"));

            RemoveCache(GetCacheKey(instance, "GetAllComputedFields"));

            RemoveCache(GetCacheKey(instance, "GetAllScripts"));
        }

        /// <summary>
        /// Collects every metadata list of dbSource into one snapshot through the cached getters,
        /// so values already cached are reused and the rest are queried and cached along the way.
        /// Fields are keyed by lower-case table name, and Dictionary.Add throws if two tables share
        /// one. GetAllScripts runs with its own StringLog and throws
        /// InvalidObjectInsideDatabaseException when a module fails validation; in that case no
        /// snapshot is returned.
        /// </summary>
        public static StructTemplateCache CreateStructTemplateCache(this DataDB dbSource)
        {
            StructTemplateCache cache = new StructTemplateCache();
            cache.Tables = dbSource.GetTables();
            cache.Indexes = dbSource.GetAllIndexes();
            cache.Relations = dbSource.GetRelations();
            cache.Defaults = dbSource.GetDefaultValues();
            cache.Triggers = dbSource.GetTriggers();
            cache.AllTableFields = new Dictionary<string, List<FieldEntity>>();
            foreach (var table in cache.Tables)
            {
                List<FieldEntity> fields = dbSource.GetFields(table.Name);
                cache.AllTableFields.Add(table.LName, fields);
            }
            cache.ComputedColumns = dbSource.GetAllComputedFields();
            cache.Scripts = dbSource.GetAllScripts(null);
            return cache;
        }

        /// <summary>
        /// Stores a snapshot under the keys of instance, which may point at a different database
        /// from the one the snapshot came from. Afterwards the getters on instance return the
        /// snapshot without querying. Field lists go under their dictionary keys, and since
        /// GetCacheKey lower-cases those keys they match the keys GetFields builds.
        /// </summary>
        public static void SetStructTemplateCache(this DataDB instance, StructTemplateCache structTemplateCache)
        {
            SetCache(GetCacheKey(instance, "GetTables"), structTemplateCache.Tables);
            SetCache(GetCacheKey(instance, "GetAllIndexes"), structTemplateCache.Indexes);
            SetCache(GetCacheKey(instance, "GetRelations"), structTemplateCache.Relations);
            SetCache(GetCacheKey(instance, "GetDefaultValues"), structTemplateCache.Defaults);
            SetCache(GetCacheKey(instance, "GetTriggers"), structTemplateCache.Triggers);
            foreach (var entry in structTemplateCache.AllTableFields)
            {
                SetCache(GetCacheKey(instance, "GetFields", entry.Key), entry.Value);
            }
            SetCache(GetCacheKey(instance, "GetAllComputedFields"), structTemplateCache.ComputedColumns);
            SetCache(GetCacheKey(instance, "GetAllScripts"), structTemplateCache.Scripts);
        }

        private static void RemoveCache(string cacheKey)
        {
            CacheManager.Remove(typeof(DataDBExt), cacheKey);
        }

        /// <summary>
        /// Builds drop and create statements for user functions, views, stored procedures and table
        /// types, keyed by lower-case name and ordered so that each module follows the modules it
        /// depends on, with table types first. Functions, views and procedures are also checked
        /// with CheckScriptItem. Failures are collected, then logged and thrown as
        /// InvalidObjectInsideDatabaseException after the whole pass, and nothing is cached in that
        /// case. log is not part of the cache key, so a cached result comes back without any
        /// messages.
        /// </summary>
        public static Dictionary<string, ScriptStatement> GetAllScripts(this DataDB dbSource, IDatabaseUpdaterLog log = null)
        {
            List<string> errors = new List<string>();
            string cacheKey = GetCacheKey(dbSource, "GetAllScripts");
            Dictionary<string, ScriptStatement> script = GetFromCache<Dictionary<string, ScriptStatement>>(cacheKey);
            if (script == null)
            {
                Dictionary<string, ScriptStatement> scriptDictionary = new Dictionary<string, ScriptStatement>();
                if (log == null)
                    log = new StringLog();
                log.Section("Lettura Function");
                DataTable dt = new DataTable();
                dbSource.ExecuteRead(dt, @"
                SELECT name, object_definition(object_id) as [Definition]
                    FROM sys.objects 
                    WHERE type =  'FN' and is_ms_shipped = 0
                ");
                // Each drop template is formatted with the object name and first checks that the
                // object exists by type and name, so it does nothing on a database without that
                // object.
                string dropScriptTemplateFunction = @"
IF EXISTS(SELECT 1 FROM [sys].[objects] WHERE [type] = 'FN' AND [name] = N'{0}')
BEGIN
    DROP FUNCTION [{0}]
END
";
                foreach (DataRow dr in dt.Rows)
                {
                    log.Info(string.Format("Function: {0}", DataTableHelper.GetField<string>(dr, "Name")));
                    string name = DataTableHelper.GetField<string>(dr, "Name");
                    // Dictionary.Add throws ArgumentException when two objects share a lower-case
                    // name, such as the same name in two schemas, since none of these queries
                    // filters by schema.
                    scriptDictionary.Add(name.ToLower(),
                        new ScriptStatement
                        {
                            Name = name,
                            DropStatement = string.Format(dropScriptTemplateFunction, DataTableHelper.GetField<string>(dr, "Name")),
                            CreateStatement = DataTableHelper.GetField<string>(dr, "Definition"),
                            TipoScript = TipoScript.Function
                        });
                    // sys.sp_refreshsqlmodule runs on the live database, so reading the scripts
                    // also refreshes each module's metadata.
                    CheckScriptItem(name, dbSource, errors);
                }


                log.Section("Lettura Scalar Function");
                dt = new DataTable();
                dbSource.ExecuteRead(dt, @"
                SELECT name, object_definition(object_id) as [Definition]
                    FROM sys.objects 
                    WHERE type in ('IF', 'TF') and is_ms_shipped = 0
                ");
                dropScriptTemplateFunction = @"
IF EXISTS(SELECT 1 FROM [sys].[objects] WHERE [type] in ('IF', 'TF') AND [name] = N'{0}')
BEGIN
	DROP FUNCTION [{0}]
END
";
                foreach (DataRow dr in dt.Rows)
                {
                    log.Info(string.Format("Scalar Function: {0}", DataTableHelper.GetField<string>(dr, "Name")));
                    string name = DataTableHelper.GetField<string>(dr, "Name");
                    string create = DataTableHelper.GetField<string>(dr, "Definition");
                    // Objects whose definition is null or empty are neither added nor validated;
                    // object_definition returns null, for example, for encrypted modules.
                    if (!string.IsNullOrEmpty(create))
                    {
                        scriptDictionary.Add(name.ToLower(),
                       new ScriptStatement
                       {
                           Name = name,
                           DropStatement = string.Format(dropScriptTemplateFunction, DataTableHelper.GetField<string>(dr, "Name")),
                           CreateStatement = create,
                           TipoScript = TipoScript.ScalarFunction
                       });
                        CheckScriptItem(name, dbSource, errors);
                    }
                }


                log.Section("Lettura Views");
                dt = new DataTable();
                dbSource.ExecuteRead(dt, @"
                SELECT name, object_definition(object_id) as [Definition]
                    FROM sys.objects 
                    WHERE type='V' and is_ms_shipped = 0
                ");
                dropScriptTemplateFunction = @"
IF EXISTS(SELECT 1 FROM [sys].[objects] WHERE [type] = 'V' AND [name] = N'{0}')
BEGIN
	DROP VIEW [{0}]
END
";
                foreach (DataRow dr in dt.Rows)
                {
                    // One view name is excluded outright. For the other views, validation runs
                    // even when the definition is empty and no entry is added.
                    if (DataTableHelper.GetField<string>(dr, "Name").ToLower() != "database_firewall_rules")
                    {
                        log.Info(string.Format("View: {0}", DataTableHelper.GetField<string>(dr, "Name")));
                        string name = DataTableHelper.GetField<string>(dr, "Name");
                        string create = DataTableHelper.GetField<string>(dr, "Definition");
                        if (!string.IsNullOrEmpty(create))
                        {
                            scriptDictionary.Add(name.ToLower(),
                               new ScriptStatement
                               {
                                   Name = name,
                                   DropStatement = string.Format(dropScriptTemplateFunction, DataTableHelper.GetField<string>(dr, "Name")),
                                   CreateStatement = create,
                                   TipoScript = TipoScript.View
                               });
                        }
                        CheckScriptItem(name, dbSource, errors);
                    }
                }

                log.Section("Lettura Stored Procedure");
                dt = new DataTable();
                dbSource.ExecuteRead(dt, @"
                SELECT name, object_definition(object_id) as [Definition]
                    FROM sys.objects 
                    WHERE type='P' and is_ms_shipped = 0
                ");
                dropScriptTemplateFunction = @"
IF EXISTS(SELECT 1 FROM [sys].[objects] WHERE [type] = 'P' AND [name] = N'{0}')
BEGIN
	DROP PROCEDURE [{0}]
END
";
                foreach (DataRow dr in dt.Rows)
                {
                    log.Info(string.Format("Procedure: {0}", DataTableHelper.GetField<string>(dr, "Name")));
                    string create = DataTableHelper.GetField<string>(dr, "Definition");
                    if (!string.IsNullOrEmpty(create))
                    {
                        string procName = DataTableHelper.GetField<string>(dr, "Name").ToLower();
                        // && binds tighter than ||, so a name is excluded when it starts with dt_,
                        // or when it starts with sp_ and contains diagram. Example: dt_setup and
                        // sp_creatediagram are excluded, while sp_getorders is kept.
                        if (procName.StartsWith("dt_") || procName.StartsWith("sp_") && procName.Contains("diagram"))
                        {
                            if (log != null)
                                log.Info("Procedure " + DataTableHelper.GetField<string>(dr, "Name") + " ESCLUSA");
                        }
                        else
                        {
                            string name = DataTableHelper.GetField<string>(dr, "Name");
                            scriptDictionary.Add(name.ToLower(),
                               new ScriptStatement
                               {
                                   Name = name,
                                   DropStatement = string.Format(dropScriptTemplateFunction, DataTableHelper.GetField<string>(dr, "Name")),
                                   CreateStatement = create,
                                   TipoScript = TipoScript.Procedure
                               });
                            CheckScriptItem(name, dbSource, errors);
                        }
                    }
                }

                log.Section("Lettura UserType");
                dt = new DataTable();
                // Table types appear in sys.objects as objects of type TT whose names embed the
                // type name; each type is rebuilt below from that object's columns.
                dbSource.ExecuteRead(dt, @"
                    select * FROM sys.objects where type = 'TT'
                ");

                // Unlike the other templates, the existence check matches the TT_ object name with
                // LIKE, while DROP TYPE uses the plain type name.
                dropScriptTemplateFunction = @"
IF EXISTS(SELECT 1 FROM [sys].[objects] WHERE [type] = 'TT' AND [name] like N'TT_{0}_%')
BEGIN
	DROP TYPE [{0}]
END
";

                foreach (DataRow dr in dt.Rows)
                {
                    DataTable colDt = new DataTable();
                    // Reads the columns of one table type by object_id. The CASE returns
                    // max_length where precision is 0, as for character and binary types. Since
                    // max_length is smallint and precision tinyint, the result is smallint, which
                    // is why it is read as Int16 later.
                    dbSource.ExecuteRead(colDt, @"
                    SELECT type_name(system_type_id) as [type], c.name, c.is_nullable, c.scale, precision = case 
                        when c.precision = 0 THEN c.max_length
	                        ELSE c.precision
	                        END 
                         FROM sys.objects o INNER JOIN sys.columns c ON o.object_id = c.object_id WHERE o.object_id = @id
                ", new DataParameter("@id", DataType.Int, dr["object_id"]));

                    var sBuilder = new StringBuilder();
                    var userTypeName = RetrieveUserTypeName(dr["name"].ToString());
                    // Example: the object TT_OrderLines_1A2B3C with columns a and b gives "CREATE
                    // TYPE [dbo].[OrderLines] AS TABLE(a-definition,b-definition)".
                    sBuilder.AppendFormat("CREATE TYPE [dbo].[{0}] AS TABLE(", userTypeName);
                    foreach (DataRow row in colDt.Rows)
                    {
                        sBuilder.AppendFormat("{0},", RetriveUserTypeDefintion(row));
                    }
                    // Drops the comma after the last column definition before the parenthesis is
                    // closed.
                    sBuilder.Remove(sBuilder.Length - 1, 1);
                    sBuilder.AppendLine(")");
                    log.Info(string.Format("UserType: {0}", userTypeName));
                    // Table types are not passed to CheckScriptItem.
                    scriptDictionary.Add(userTypeName.ToLower(),
                        new ScriptStatement
                        {
                            Name = userTypeName,
                            DropStatement = string.Format(dropScriptTemplateFunction, userTypeName),
                            CreateStatement = sBuilder.ToString(),
                            TipoScript = TipoScript.UserType
                        });
                }

                //rimuovo i userType -> me lo trovo in cima al risultato e mi invalida l'ordinamento per dipendenze
                List<KeyValuePair<string, ScriptStatement>> userTypes = scriptDictionary.Where(a => a.Value.TipoScript == TipoScript.UserType).ToList();
                // The dependency query below covers only functions, views and procedures, so table
                // types are kept aside. They are added first to the ordered result, ahead of the
                // modules that may use them.
                userTypes.ForEach(x => scriptDictionary.Remove(x.Key));

                // Module-to-module dependencies come from sys.sql_dependencies, lower-cased to
                // match the dictionary keys. Any dependency whose module or target is not among
                // scriptKeys, such as an excluded procedure, never matches during ordering.
                List<ScriptDependency> dependencies = dbSource.ExecuteRead<List<ScriptDependency>>(@"
                 SELECT DISTINCT lower(object_name(o.[object_id])) as [Name], lower(object_name(o.[referenced_major_id])) as [DependsOn]
                 FROM sys.sql_dependencies o 
		                INNER JOIN sys.objects x on o.[object_id] = x.[object_id] 
		                INNER JOIN sys.objects y on o.[referenced_major_id] = y.[object_id]
                 WHERE x.[type] IN ('FN', 'IF', 'TF', 'V', 'P') AND y.[type] IN ('FN', 'IF', 'TF', 'V', 'P')
                  AND x.[is_ms_shipped] = 0
            ");
                List<string> scriptKeys = scriptDictionary.Keys.ToList();
                // Same reordering as OrderByRelations, on lower-case keys. A module that depends
                // on a module placed after it, which does not depend back on it, is appended to the
                // end, and its slot is set to null.
                // Example: keys [v1, f1], where v1 depends on f1, become [null, f1, v1], so f1 is
                // created first.
                for (int i = 0; i < scriptKeys.Count; i++)
                {
                    // A target missing from scriptKeys gives IndexOf -1 and never moves the
                    // module. LeadsTo walks forward from the target through the dependencies. If
                    // it reaches the current module the two form a cycle and neither is moved, so
                    // a mutual pair is not pushed back and forth.
                    if (dependencies.FirstOrDefault(a => a.LName == scriptKeys[i] && scriptKeys.IndexOf(a.LDependsOn) > i && !LeadsTo(s => dependencies.Where(d => d.LName == s).Select(d => d.LDependsOn), a.LDependsOn, a.LName, new HashSet<string>())) != null)
                    {
                        scriptKeys.Add(scriptKeys[i]);
                        scriptKeys[i] = null;
                    }
                }
                // The null slots left by moved keys are removed only after the loop, so positions
                // stay stable while it runs.
                scriptKeys.RemoveAll(a => string.IsNullOrEmpty(a));

                Dictionary<string, ScriptStatement> orderedScriptDictionary = new Dictionary<string, ScriptStatement>(); ;

                userTypes.ForEach(x => orderedScriptDictionary.Add(x.Key, x.Value));
                foreach (var key in scriptKeys)
                {
                    // Every remaining key was taken from scriptDictionary.Keys, so the indexer
                    // always finds it.
                    ScriptStatement ss = scriptDictionary[key];
                    orderedScriptDictionary.Add(key, ss);
                }

                // The error check comes after ordering, so a failing run still performs every
                // query and validation before it throws, and only a successful run is cached.
                if (errors.Count > 0)
                {
                    log.Error("Il database da esportare contiente oggetti non validi.");
                    foreach (var error in errors)
                    {
                        log.Error(error);
                    }
                    throw new InvalidObjectInsideDatabaseException("Il database da esportare contiente oggetti non validi. Vedere log per dettagli.");
                }
                SetCache(cacheKey, orderedScriptDictionary);
                script = orderedScriptDictionary;
            }
            return script;
        }

        /// <summary>
        /// Validates one module by running sys.sp_refreshsqlmodule with its lower-cased name, after
        /// dropping a trailing .sql. Any exception is recorded as "name: message" with the original
        /// name instead of being thrown, so every module is checked before GetAllScripts reports.
        /// </summary>
        private static void CheckScriptItem(string name, DataDB db, List<string> errors)
        {
            try
            {
                string objName = name.ToLower();
                if (objName.EndsWith(".sql"))
                    objName = objName.Substring(0, objName.Length - 4);
                db.ExecuteStoredProc("sys.sp_refreshsqlmodule", new DataParameter("name", DataType.String, objName));
            }
            catch (Exception exc)
            {
                errors.Add(name + ": " + exc.Message);
            }
        }


        /// <summary>
        /// Substring starts after a three-character prefix and needs an underscore after it. For a
        /// name like TT_x, LastIndexOf returns 2, the length is negative and Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string RetrieveUserTypeName(string objectName)
        {
            // Takes the segment between the first and last underscore of the sys.objects name.
            // Example: "TT_OrderLines_1A2B3C" gives "OrderLines".
            return objectName.Substring(3, objectName.LastIndexOf('_') - 3);
        }

        /// <summary>
        /// Depth-first search that returns true when target can be reached from from by following
        /// next; from itself counts as reached. visited is shared by all branches of one search, so
        /// each name is expanded once and cycles end. A name met again returns false, which is
        /// correct: its first expansion either found the target, which ends the search, or did not.
        /// </summary>
        private static bool LeadsTo(Func<string, IEnumerable<string>> next, string from, string target, HashSet<string> visited)
        {
            if (from == target)
                return true;
            if (!visited.Add(from))
                return false;
            return next(from).Any(n => LeadsTo(next, n, target, visited));
        }

        /// <summary>
        /// Maps one column row of a table type to a FieldEntity and lets ToSqlColumnDefinition
        /// write the column definition. row.Field&lt;T&gt; needs the exact column types: precision
        /// is smallint from the CASE and scale is tinyint, hence Int16 and byte. A mismatch throws
        /// InvalidCastException.
        /// </summary>
        private static string RetriveUserTypeDefintion(DataRow row)
        {
            FieldEntity field = new FieldEntity
            {
                IsNullable = row.Field<bool>("is_nullable"),
                Name = row.Field<string>("name"),
                Precision = row.Field<Int16>("precision"),
                Scale = row.Field<byte>("scale"),
                SqlType = row.Field<string>("type")
            };
            return field.ToSqlColumnDefinition();
        }

        
    }
}
