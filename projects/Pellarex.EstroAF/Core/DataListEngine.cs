/*
 * Serves paged, counted and single-record reads over data list views, and edits a view's select
 * list with a sample preview. Each read resolves a DataListView by list name and then branches. A
 * view defined in config has its SQL parsed by SqlSelectHelper so that filter aliases map to field
 * names. A catalog view's SQL is fetched through SysCustomViewDAL and its filter table names are
 * cleared. Both branches build a PagerEngine from the SQL, primary key, order-by and page size,
 * and leave paging or counting to it. Config must be assigned before any call, and failures get
 * list and view context added before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Engine behind one data list item; derived engines pass the item name through the protected
    /// constructor, and the view definitions come from Config.
    /// </summary>
    public class DataListEngine : TempTableSupportBase
    {
        /// <summary>
        /// Every public method reads the views from this field, so it must be assigned through
        /// Config before any of them is called.
        /// </summary>
        private DataListConfig mConfig;

        protected DataListEngine(string itemName)
            : base(itemName)
        {
            // Turns on the inherited mDoNotReadFirstPagePolicy flag for every instance of this
            // engine.
            this.mDoNotReadFirstPagePolicy = true;
        }

        /// <summary>
        /// Plain accessor with no validation; assigning null makes the next read fail on the view
        /// lookup.
        /// </summary>
        internal DataListConfig Config
        {
            get { return this.mConfig; }

            set { this.mConfig = value; }
        }

        /// <summary>
        /// Returns the page of the named list that PagerEngine.GetPageCore builds for the given
        /// page number and filters. Unlike the other reads, an unknown list name does not fail
        /// here: it falls back to the first configured view.
        /// </summary>
        public PagerResult GetData(string listName, DataParameters filters, int page)
        {
            // This lookup runs before the try block, so a failure here gets none of the context
            // the catch below adds.
            DataListView dlView = mConfig.Views[listName];
            if (dlView == null)
            {
                // ElementAt(0) throws when the configuration holds no views at all.
                dlView = mConfig.Views.ElementAt(0);
            }
            
            try
            {
                int pageSize = GetDataListPageSize();
                // Prefix that qualifies the key column for the pager. For example, TableName
                // Orders and key Id give "Orders.Id", while an empty TableName leaves just "Id".
                string tblPrefix = "";
                if (!string.IsNullOrEmpty(dlView.TableName))
                {
                    tblPrefix = dlView.TableName + ".";
                }
                if (!dlView.IsFromCatalog)
                {
                    // Parses the configured SQL to read its ORDER BY and to map filter aliases
                    // back to field names.
                    var helper = new SqlSelectHelper(dlView.Sql);
                    var orderBy = helper.OrderBy;
                    if (filters != null && filters.Count > 0)
                    {
                        foreach (DataParameter item in filters)
                        {
                            // Rewrites the caller's DataParameter objects in place, so after the
                            // call the caller sees the mapped FieldName rather than the alias.
                            item.FieldName = helper.GetFieldNameFromAlias(item.FieldName);
                        }
                    }
                    PagerEngine pagerEngine;
                    // The two constructions differ only in that an empty order-by is passed as
                    // null.
                    if (string.IsNullOrEmpty(orderBy))
                    {
                        pagerEngine = new PagerEngine(dlView.Sql, tblPrefix + dlView.PrimaryKeyColumn, null, pageSize);
                    }
                    else
                    {
                        pagerEngine = new PagerEngine(dlView.Sql, tblPrefix + dlView.PrimaryKeyColumn, orderBy, pageSize);
                    }
                    
                    return pagerEngine.GetPageCore(page, filters);
                }
                else
                {
                    // Catalog views are keyed by the item name and list name; for example, item
                    // Orders and list Main give "Orders_Main".
                    var dao = new Engines.Core.SysCustomViewDAL("DL");
                    var result = dao.GetSqlView(mItemName + "_" + listName, dlView.Sql, false);
                    PagerEngine pagerEngine;
                    if (string.IsNullOrEmpty(result.OrderBy))
                    {
                        // In the catalog branch the key column stays unqualified, matching the
                        // filter table names cleared below.
                        pagerEngine = new PagerEngine(result.Sql, dlView.PrimaryKeyColumn, null, pageSize);
                    }
                    else
                    {
                        pagerEngine = new PagerEngine(result.Sql, dlView.PrimaryKeyColumn, result.OrderBy, pageSize);
                    }
                    if (filters != null)
                    {
                        // Only filters that carry a table name are changed, and the changes land
                        // on the caller's objects.
                        foreach (var item in filters.Cast<DataParameter>().Where(a => !string.IsNullOrEmpty(a.TableName)))
                        {
                            item.TableName = null; //Se select from view non ha senso lasciare la table name sul predicato dovuto alla table/storico
                        }
                    }

                    return pagerEngine.GetPageCore(page, filters);
                }
            }
            catch (Exception ex)
            {
                // Context is attached through AddInfo, and the bare throw below rethrows with the
                // original stack trace.
                if (this.mConfig != null)
                {
                    ex.AddInfo("itemName", this.mConfig.ItemName);
                }
                else
                {
                    ex.AddInfo("Config", "n.a.");
                }

                ex.AddInfo("listName", listName);
                if (dlView != null)
                {
                    // Adds the "view" note only when the view actually used differs, ignoring
                    // case, from the name requested, which happens after the fallback at the top.
                    if (!string.IsNullOrEmpty(dlView.ListName) &&
                        !string.IsNullOrEmpty(listName) &&
                        dlView.ListName.ToLower() != listName.ToLower())
                    {
                        ex.AddInfo("view", "utilizzata " + dlView.ListName);
                    }

                    ex.AddInfo("Personalizzato", dlView.IsFromCatalog);
                }
                
                throw;
            }
        }

        /// <summary>
        /// The page size defaults to 30 and is replaced by the user's DataListPageSize only when
        /// settings exist and the value is positive. For example, missing settings or a value of 0
        /// give 30, while 50 gives 50.
        /// </summary>
        private int GetDataListPageSize()
        {
            var size = 30;
            var settings = AppConfig.GetUIUserSettings(UserContextCore.Current.User, UserContextCore.Current.IdTenant);
            // When settings is null, the lifted comparison is false, so the default is kept.
            if (settings?.DataListPageSize > 0)
            {
                size = settings.DataListPageSize;
            }
            return size;
        }

        /// <summary>
        /// Reads one record in two steps. First the main list SQL, filtered by the key, fetches the
        /// row. Then the columns of that row fill the @-parameters of the detail SQL, which runs
        /// with the same key filter. If the first step does not return exactly one row, that result
        /// is returned as it is and the detail SQL never runs. pkValue must not be null, because
        /// its runtime type selects the parameter's db type.
        /// </summary>
        public DataTable GetItemDetail(string listName, object pkValue)
        {
            DataListView dlView = mConfig.Views[listName];
            string sql = dlView.SqlDetail;
            string mainSql = dlView.Sql;
            string condition = null;

            SqlSelectHelper elecHelper = new SqlSelectHelper(sql);
            elecHelper.Top = "1";
            DataDB db = DataDBFactory.DBCreate();
            DataTable retval = new DataTable();
            
            // Si verifica se la query di dettaglio usa veramente i parametri
            // per il filtro della pk
            if (string.IsNullOrEmpty(dlView.TableName))
            {
                // Builds the key filter, for example "[Id] = @PkValue", or "[Orders].[Id] =
                // @PkValue" when the view has a table name.
                condition = "[" + dlView.PrimaryKeyColumn + "] = @PkValue";
            }
            else
            {
                condition = "[" + dlView.TableName + "].[" + dlView.PrimaryKeyColumn + "] = @PkValue";
            }
            // Adds the key filter to the main SQL so that, at most, the row for this key comes
            // back.
            mainSql = this.AppendToWhereStatement(mainSql, condition);
            db.ExecuteRead(retval, mainSql, new DataParameter("PkValue", DBHelper.GetDbColumnType(pkValue.GetType()), pkValue));
            
            // ok la query usa il parametro quindi lancio la query di dettaglio; 
            // se la query invece non usa i parametri lascio il risultato della query principale che comprende
            // già tutto il necessario per il dettaglio
            if (retval.Rows.Count == 1)
            {
                DataRow theRowPk = retval.Rows[0];
                DataTable retval2 = new DataTable();
                DataParameters pars = new DataParameters();

                // Collects the @names made of letters and underscores in the detail SQL; a digit
                // ends a name. Each name that matches a column of the fetched row becomes a
                // parameter with that row's value and column type. For example, @CustomerId takes
                // the row's CustomerId value, and names with no matching column are skipped.
                var regex = new Regex("@([_a-zA-Z]+)");
                foreach (Match match in regex.Matches(sql))
                {
                    var colName = match.Value.Replace("@", "");
                    // The name indexer of DataColumnCollection matches names case-insensitively
                    // and returns null for an unknown column.
                    DataColumn dc = theRowPk.Table.Columns[colName];
                    if (dc != null)
                    {
                        pars.Add(new DataParameter(colName, DBHelper.GetDbColumnType(dc.DataType), theRowPk[dc]));
                    }
                }

                // The table qualifier is chosen again here because the detail SQL may not contain
                // the view's table.
                if (string.IsNullOrEmpty(dlView.TableName))
                {
                    condition = "[" + dlView.PrimaryKeyColumn + "] = @PkValue";
                }
                else
                {
                    // Si verifica se esiste la tabella usata dai parametri della query; se non esiste si usa la generica 
                    // PrimaryKeyColumn (se utilizzo queries definite sulle VIEW non inseriscono la Table)
                    var exTable = elecHelper.GetTableList().FirstOrDefault(a => a == dlView.TableName.ToUpper());
                    if (exTable != null)
                    {
                        condition = "[" + dlView.TableName + "].[" + dlView.PrimaryKeyColumn + "] = @PkValue";
                    }
                    else
                    {
                        condition = "[" + dlView.PrimaryKeyColumn + "] = @PkValue";
                    }
                }
                
                // The key filter is combined with the detail SQL's own WHERE clause in the same
                // way as for the main SQL.
                sql = this.AppendToWhereStatement(sql, condition);
                // PkValue is added after the row-derived parameters, with its type taken from the
                // runtime type of pkValue.
                pars.Add(new DataParameter("PkValue", DBHelper.GetDbColumnType(pkValue.GetType()), pkValue));
                db.ExecuteRead(retval2, sql, pars);
                // The detail result replaces the main row that was only needed to supply parameter
                // values.
                retval = retval2;
            }
            return retval;
        }

        private string AppendToWhereStatement(string sql, string pkCondition)
        {
            SqlSelectHelper elecHelper = new SqlSelectHelper(sql);
            
            if (String.IsNullOrEmpty(elecHelper.Where))
            {
                elecHelper.Where = pkCondition;
            }
            else
            {
                elecHelper.Where = pkCondition + " AND (" + elecHelper.Where + ")";
            }

            return elecHelper.ToString();
        }

        /// <summary>
        /// Returns the page that holds the record with the given primary key. PagerEngine.FindPage
        /// computes the page number, then GetPageCore reads that page with true as its third
        /// argument. The key is typed String when primaryKey is a string; every other key is
        /// treated as Int.
        /// </summary>
        public PagerResult FindPage(string listName, DataParameters filters, object primaryKey)
        {
            DataListView dlView = null;
            try
            {
                var pageSize = GetDataListPageSize();
                dlView = mConfig.Views[listName];
                string tblPrefix = "";
                if (!string.IsNullOrEmpty(dlView.TableName))
                {
                    tblPrefix = dlView.TableName + ".";
                }
                DataType pkType = DataType.Int;
                if (primaryKey is string)
                {
                    pkType = DataType.String;
                }
                if (!dlView.IsFromCatalog)
                {
                    var helper = new SqlSelectHelper(dlView.Sql);
                    var orderBy = helper.OrderBy;
                    if (filters != null && filters.Count > 0)
                    {
                        foreach (DataParameter item in filters)
                        {
                            item.FieldName = helper.GetFieldNameFromAlias(item.FieldName);
                        }
                    }
                    PagerEngine pagerEngine;
                    if (string.IsNullOrEmpty(orderBy))
                    {
                        pagerEngine = new PagerEngine(dlView.Sql, tblPrefix + dlView.PrimaryKeyColumn, null, pageSize);
                    }
                    else
                    {
                        pagerEngine = new PagerEngine(dlView.Sql, tblPrefix + dlView.PrimaryKeyColumn, orderBy, pageSize);
                    }
                    if (filters != null)
                    {
                        // The pager receives the filters before FindPage runs. When any filter
                        // uses Between, it gets a copy instead, so the objects it holds are
                        // separate from those passed to GetPageCore.
                        pagerEngine.Filters = this.CopyDataParametersIfBetweenOperator(filters);
                    }
                    // FindPage receives the table name and the unqualified key column separately,
                    // together with the key type and value.
                    var page = pagerEngine.FindPage(dlView.TableName, dlView.PrimaryKeyColumn, pkType, primaryKey);
                    return pagerEngine.GetPageCore(page, filters, true);
                }
                else
                {
                    var dao = new Engines.Core.SysCustomViewDAL("DL");
                    var result = dao.GetSqlView(mItemName + "_" + listName, dlView.Sql, false);
                    PagerEngine pagerEngine;
                    if (string.IsNullOrEmpty(result.OrderBy))
                    {
                        pagerEngine = new PagerEngine(result.Sql, dlView.PrimaryKeyColumn, null, pageSize);
                    }
                    else
                    {
                        // In this method only, the catalog order-by has its table names removed
                        // before it reaches the pager.
                        var cleanedOrderBy = this.RemoveTableNameFromOrderBy(result.OrderBy);
                        pagerEngine = new PagerEngine(result.Sql, dlView.PrimaryKeyColumn, cleanedOrderBy, pageSize);
                    }
                    if (filters != null)
                    {
                        foreach (var item in filters.Cast<DataParameter>().Where(a => !string.IsNullOrEmpty(a.TableName)))
                        {
                            item.TableName = null; //Se select from view non ha senso lasciare la table name sul predicato dovuto alla table/storico
                        }
                        pagerEngine.Filters = this.CopyDataParametersIfBetweenOperator(filters);
                    }
                    var page = pagerEngine.FindPage(dlView.TableName, dlView.PrimaryKeyColumn, pkType, primaryKey);
                    return pagerEngine.GetPageCore(page, filters, true);
                }
            }
            catch (Exception ex)
            {
                if (this.mConfig != null)
                {
                    ex.AddInfo("itemName", this.mConfig.ItemName);
                }
                else
                {
                    ex.AddInfo("Config", "n.a.");
                }

                ex.AddInfo("listName", listName);
                ex.AddInfo("primaryKey", Convert.ToString(primaryKey));
                // dlView is still null if the lookup failed, and in that case the note records the
                // view as undefined.
                if (dlView == null)
                {
                    ex.AddInfo("view", "non definita");
                }
                else
                {
                    ex.AddInfo("Personalizzato", dlView.IsFromCatalog);
                }
                
                throw;
            }
        }

        /// <summary>
        /// Es: RictId ASC = RictId ASC
        /// Es: Rubrichetta.RictId ASC = RictId ASC
        /// </summary>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        private string RemoveTableNameFromOrderBy(string orderBy)
        {
            // Splits the list on commas and separates each term's trailing ASC or DESC. It then
            // keeps only the text after the first dot. Trace: "Rubrichetta.RictId ASC, Nome"
            // becomes the terms "Rubrichetta.RictId ASC" and "Nome", which give "RictId ASC,Nome",
            // joined without a space.
            var parts = orderBy.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            parts = parts.Select(a =>
            {
                string dir = null;
                var orderByMods = a.Trim();
                // The match needs whitespace before the direction word, so a bare column that ends
                // in "asc" is not taken for a direction.
                var m = Regex.Match(a, "\\s(asc|desc)\\b[\\s]*", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    // Group 0 holds the whole match including the leading space; trimming leaves
                    // the direction in its original casing.
                    dir = m.Groups[0].Value.Trim();
                    orderByMods = a.Substring(0, m.Groups[0].Index).Trim();
                }
                
                if (!string.IsNullOrEmpty(dir))
                {
                    return orderByMods + " " + dir;
                }
                return orderByMods;
            }).ToArray();
            
            orderBy = string.Join(",", parts.Select(a => a.Contains(".") ? a.Split('.')[1] : a).ToArray());
            return orderBy;
        }

        /// <summary>
        /// Returns the pager's record count for the named list and filters. The config branch
        /// passes no order-by, while the catalog branch still passes the view's order-by.
        /// </summary>
        public PagerResult GetRecordCount(string listName, DataParameters filters)
        {
            DataListView dlView = null;
            try
            {
                dlView = mConfig.Views[listName];
                string tblPrefix = "";
                if (!string.IsNullOrEmpty(dlView.TableName))
                {
                    tblPrefix = dlView.TableName + ".";
                }

                int pageSize = GetDataListPageSize();
                if (!dlView.IsFromCatalog)
                {
                    var helper = new SqlSelectHelper(dlView.Sql);
                    if (filters != null && filters.Count > 0)
                    {
                        foreach (DataParameter item in filters)
                        {
                            // As in GetData, aliases are mapped on the caller's filter objects in
                            // place.
                            item.FieldName = helper.GetFieldNameFromAlias(item.FieldName);
                        }
                    }
                    var pagerEngine = new PagerEngine(dlView.Sql, tblPrefix + dlView.PrimaryKeyColumn, null, pageSize);
                    return pagerEngine.GetRecordCount(filters);
                }
                else
                {
                    var dao = new Engines.Core.SysCustomViewDAL("DL");
                    var result = dao.GetSqlView(mItemName + "_" + listName, dlView.Sql, false);
                    PagerEngine pagerEngine;
                    if (string.IsNullOrEmpty(result.OrderBy))
                    {
                        pagerEngine = new PagerEngine(result.Sql, dlView.PrimaryKeyColumn, null, pageSize);
                    }
                    else
                    {
                        pagerEngine = new PagerEngine(result.Sql, dlView.PrimaryKeyColumn, result.OrderBy, pageSize);
                    }
                    if (filters != null)
                    {
                        foreach (var item in filters.Cast<DataParameter>().Where(a => !string.IsNullOrEmpty(a.TableName)))
                        {
                            item.TableName = null; //Se select from view non ha senso lasciare la table name sul predicato dovuto alla table/storico
                        }
                    }
                    return pagerEngine.GetRecordCount(filters);
                }
            }
            catch (Exception ex)
            {
                if (this.mConfig != null)
                {
                    ex.AddInfo("itemName", this.mConfig.ItemName);
                }
                else
                {
                    ex.AddInfo("Config", "n.a.");
                }

                ex.AddInfo("listName", listName);
                if (dlView == null)
                {
                    ex.AddInfo("view", "non definita");
                }
                else
                {
                    ex.AddInfo("Personalizzato", dlView.IsFromCatalog);
                }
                
                throw;
            }
        }

        /// <summary>
        /// Returns the same collection when no filter uses Between. Otherwise it returns a new
        /// collection of new DataParameter objects that copy name, field, table, type, operator and
        /// value.
        /// </summary>
        private DataParameters CopyDataParametersIfBetweenOperator(DataParameters filters)
        {
            if (filters.OfType<DataParameter>().FirstOrDefault(a => a.Operator == Operator.Between) == null)
            {
                return filters;
            }
            
            var clone = new DataParameters();
            filters.OfType<DataParameter>().ToList().ForEach(a =>
                clone.Add(new DataParameter(a.Name, a.FieldName, a.TableName, a.Type, a.Operator, a.Value)));
            return clone;
        }

        /// <summary>
        /// Lists every column of every table named in the view's SQL, sorted by column name across
        /// all tables. Tables that are not found in INFORMATION_SCHEMA add nothing. An empty name
        /// throws ArgumentNullException before the try block, and an unknown name throws a general
        /// Exception.
        /// </summary>
        public List<DataListViewColumnEditorEntity> ReadListNameStructure(string listName)
        {
            if (string.IsNullOrEmpty(listName))
            {
                throw new ArgumentNullException("listName");
            }
            try
            {
                // Here the list name is matched ignoring case, by scanning the views instead of
                // using the indexer.
                DataListView od = this.mConfig.Views.FirstOrDefault(a => a.ListName.ToLower() == listName.ToLower());
                if (od == null)
                {
                    throw new Exception("L'elenco richiesto non è definito");
                }
                var db = DataDBFactory.DBCreate();
                var helper = new SqlSelectHelper(od.Sql);
                var tables = helper.GetTableList();
                var temp = CollectTableColumns(db, tables);
                return temp.SelectMany(a => a.Value).OrderBy(a => a.ColumnName).ToList();
            }
            catch (Exception ex)
            {
                ex.AddInfo("listName", listName);
                throw;
            }
        }

        /// <summary>
        /// Builds a preview SQL. FilterSelectStament narrows the select list to actualColumn. Each
        /// selected TableName.ColumnName that is still missing is appended, unless its table, or
        /// every table through "*", is already selected with a star. Every ORDER BY term missing
        /// from the select list is then re-added, so the ordering columns stay selected.
        /// </summary>
        public ResultEntity ApproveListNameStructure(string listName, List<DataListViewColumnEditorEntity> selected, List<string> actualColumn)
        {
            var od = this.Config.Views[listName];
            var helper = new SqlSelectHelper(od.Sql);
            var stat = helper.FilterSelectStament(actualColumn);
            if (!string.IsNullOrEmpty(stat.SelectStatement))
            {
                var sql = stat.SelectStatement;
                if (!stat.TablesInStar.Contains("*"))
                {
                    foreach (var item in selected)
                    {
                        // For table Orders and column Total, the pattern finds "orders.total" in
                        // any casing, which prevents a duplicate; the star list is compared
                        // against the lower-cased table name.
                        if (!stat.TablesInStar.Contains(item.TableName.ToLower()) &&
                            !Regex.IsMatch(sql, "\\b\\s*" + item.TableName + "\\." + item.ColumnName + "\\b",
                                RegexOptions.IgnoreCase))
                        {
                            sql = sql + ", " + item.TableName + "." + item.ColumnName;
                        }
                    }
                }

                var orderbyParts = helper.GetOrderByParts(true);
                foreach (var item in orderbyParts)
                {
                    // A bare term such as Total matches "Total" on its own or after a dot, as in
                    // "Orders.Total". A qualified term matches itself or just its column part, so
                    // either spelling already in the select list counts as present.
                    var keyMatch = "(\\b|\\.)" + item + "\\b";
                    if (item.Contains("."))
                    {
                        keyMatch = "\\b" + item.Replace(".", "\\.") + "\\b" + "|(\\b|\\.)" + item.Split('.')[1] + "\\b";
                    }

                    if (!Regex.IsMatch(sql, keyMatch, RegexOptions.IgnoreCase))
                    {
                        sql = sql + ", " + item;
                    }
                }
                
                // The select list is replaced only when FilterSelectStament produced one;
                // otherwise the preview runs the original SQL.
                helper.Select = sql;
            }
            return this.GetSampleDataAndSql(helper, od.PrimaryKeyColumn);
        }

        /// <summary>
        /// Runs one INFORMATION_SCHEMA query per table name, in alphabetical order. The IF EXISTS
        /// guard makes a missing table return no rows, and such tables are left out. Each entry is
        /// keyed by the table name found in the first returned row.
        /// </summary>
        private Dictionary<string, List<DataListViewColumnEditorEntity>> CollectTableColumns(DataDB db, List<string> tables)
        {
            Dictionary<string, List<DataListViewColumnEditorEntity>> result = new Dictionary<string, List<DataListViewColumnEditorEntity>>();
            foreach (var item in tables.OrderBy(a => a))
            {
                List<DataListViewColumnEditorEntity> temp = db.ExecuteRead<List<DataListViewColumnEditorEntity>>(@"
IF EXISTS(SELECT 1 FROM [INFORMATION_SCHEMA].[TABLES] WHERE [TABLE_NAME] = @TblName)
BEGIN
	SELECT [TABLE_NAME], [COLUMN_NAME], [DATA_TYPE] FROM [INFORMATION_SCHEMA].[COLUMNS] WHERE [TABLE_NAME] = @TblName ORDER BY [COLUMN_NAME]
END
", new DataParameter("TblName", DataType.String, item));
                if (temp.Count > 0)
                {
                    result.Add(temp[0].TableName, temp);
                }
            }
            return result;
        }

        /// <summary>
        /// Refuses the removal when the column is the primary key or an ORDER BY term, compared
        /// ignoring case. Both errors are gathered before returning. Otherwise the select list is
        /// rebuilt from acceptedColumns, when that list is given, and a preview is returned;
        /// columnToRemove itself is only checked, not removed directly.
        /// </summary>
        public ResultEntity RemoveColumnFromListNameStructure(string listName, string columnToRemove, List<string> acceptedColumns)
        {
            var od = this.Config.Views[listName];
            var helper = new SqlSelectHelper(od.Sql);
            var result = new ResultEntity();
            if (columnToRemove.ToLower() == od.PrimaryKeyColumn.ToLower())
            {
                result.MessageList.Add(new MessageItem("La colonna {0} non può essere rimossa perchè necessaria all'apertura della maschera di inserimento", -1, MessageType.Error, columnToRemove));
            }
            
            if (helper.GetOrderByParts(false).Select(a => a.ToLower()).ToList().Any(a => a == columnToRemove.ToLower()))
            {
                result.MessageList.Add(new MessageItem("La colonna {0} non può essere rimossa perchè appartiene ai criteri di ordinamento della Sql", -1, MessageType.Error, columnToRemove));
            }

            if (result.MessageList.HasErrors)
            {
                return result;
            }
            if (acceptedColumns != null && acceptedColumns.Count() > 0)
            {
                helper.Select = helper.RemoveFromSelectStament(acceptedColumns);
            }

            return this.GetSampleDataAndSql(helper, od.PrimaryKeyColumn);
        }

        /// <summary>
        /// Sets TOP 10 on the helper for the time being and reads page 1 through a PagerEngine as a
        /// ten-row sample. It then restores the previous TOP, so the returned Sql text carries no
        /// forced limit. The result holds the entries "DataTable" and "Sql".
        /// </summary>
        private ResultEntity GetSampleDataAndSql(SqlSelectHelper sqlHelper, string pkName)
        {
            var top = sqlHelper.Top;
            //Estraggo i primi 10 rec
            sqlHelper.Top = "10";
            var dt = new Engines.PagerEngine(sqlHelper.Sql, pkName).GetPageCore(1, null).DataTable;
            sqlHelper.Top = top;
            var result = new ResultEntity();
            result.Data.Add("DataTable", dt);
            result.Data.Add("Sql", sqlHelper.Sql);
            return result;
        }

        /// <summary>
        /// Reads the configuration again through AppConfig for this item instead of using Config.
        /// An unknown list name is reported as a message, not as an exception.
        /// </summary>
        public ResultEntity ReadDataListViewInfo(string listName)
        {
            var result = new ResultEntity();
            var conf = AppConfig.GetDataListConfig(this.mItemName);
            var view = conf.Views.FirstOrDefault(a => a.ListName.ToLower() == listName.ToLower());
            if (view == null)
            {
                result.MessageList.Add(new MessageItem("ListName non definito", -1));
                return result;
            }
            var custom = new DataListViewAdvancedSqlDefinition
            {
                TableName = view.TableName,
                PrimaryKey = view.PrimaryKeyColumn,
                Sql = view.Sql,
                IsAdvancedSql = view.IsFromCatalog && !view.UseSimpleMode
            };
            result.Data.Add("DatalistViewDefinition", SerializeHelper.DataContractSerialize(custom, false));
            return result;
        }

        /// <summary>
        /// Only checks that the list exists, ignoring case. The preview comes from the SQL and
        /// primary key in the submitted entity, not from the stored view.
        /// </summary>
        public ResultEntity ApproveListNameAdvancedSql(string listName, DataListViewAdvancedSqlDefinition entity)
        {
            var view = Config.Views.Any(a => a.ListName.ToLower() == listName.ToLower());
            if (!view)
            {
                var elements = new MessageList();
                elements.Add(new MessageItem("La vista '{0}' non è definita", -1, MessageType.Error, listName));
                return new ResultEntity(elements);
            }
            var helper = new SqlSelectHelper(entity.Sql);
            return this.GetSampleDataAndSql(helper, entity.PrimaryKey);
        }
    }
}
