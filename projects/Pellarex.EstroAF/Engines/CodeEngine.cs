/*
 * Runs code-lookup queries (paging, locating a page for a value, decoding a code, autocomplete and
 * row counts) for one configured code view, always driven by the search key number given at
 * construction. The constructor loads the view's CodeConfig and picks the database. Each public
 * query method then takes one of two routes. When the config comes from a catalog or script, the
 * SQL is built by the custom view helper and table prefixes are stripped from the filters.
 * Otherwise the raw SQL of the current search key is used with table-qualified field names. Either
 * way the work is handed to PagerEngine or SqlSelectHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Core;

namespace Pellarex.EstroAF.Engines
{

    /// <summary>
    /// Il motore di gestione delle ricerche sui Codici deve inglobare la gestione delle chiavi.
    /// Ciascun oggetto del client deve richiedere dati con una chiave diversa.
    /// Ciascuna chiave ha un numero identificativo associato.
    /// All'atto della richiesta il motore recupera lo statement Sql associato alla chiave e ritorna i dati in base al query statement.
    /// </summary>
    public sealed class CodeEngine
    {
        /// <summary>
        /// Loaded once by the constructor. Every instance member except GetAllCodeConfig
        /// dereferences it without checking.
        /// </summary>
        private CodeConfig mConfig = null;
        /// <summary>
        /// Row cap for autocomplete results, applied as the TOP of the generated select.
        /// </summary>
        private const short TOP = 10;
        /// <summary>
        /// Search key number that selects the SQL statement, the CurrentKey and the ordering used
        /// by every query of this instance.
        /// </summary>
        private short mKey;
        private DataDB mDb;


        /// <summary>
        /// Key column handed to PagerEngine in the non-catalog routes, taken from mConfig.UniqueKey
        /// rather than from the UniqueKey property below. A table "T" with field "F" gives "T.F";
        /// with no table it is just "F".
        /// </summary>
        private string PKName
        {
            get
            {
                if (!string.IsNullOrEmpty(mConfig.UniqueKey.SearchTable))
                {
                    return $"{this.mConfig.UniqueKey.SearchTable}.{this.mConfig.UniqueKey.SearchField}";
                }
                else
                {
                    return this.mConfig.UniqueKey.SearchField;

                }
            }
        }
        /// <summary>
        /// SQL text of the search key whose KeyNumber equals mKey. It is null when no config is
        /// loaded or no key has that number.
        /// </summary>
        private string Sql
        {
            get
            {
                if (mConfig != null)
                {
                    var s = mConfig.SearchKeys.FirstOrDefault(a => a.KeyNumber == mKey);
                    if (s != null) return s.Sql;
                }
                return null;
            }
        }
        private SearchKeyInfo CurrentKey
        {
            get
            {
                if (mConfig != null)
                {
                    return mConfig.SearchKeys.FirstOrDefault(a => a.KeyNumber == mKey);
                }
                return null;
            }
        }
        /// <summary>
        /// First search key flagged IsUniqueKey. FindPage uses its table, field and data type to
        /// locate a value.
        /// </summary>
        private SearchKeyInfo UniqueKey
        {
            get
            {
                if (mConfig != null)
                {
                    return mConfig.SearchKeys.FirstOrDefault(a => a.IsUniqueKey);
                }
                return null;
            }
        }
        public CodeEngine(string viewName, short key)
        {
            // An empty view name is rejected the same way as null.
            if (string.IsNullOrEmpty(viewName))
                throw new ArgumentNullException();

            this.mKey = key;
            mConfig = AppConfig.GetCodeConfig(viewName);
            // Configs flagged IsConfigDB read from the "AppConfig" connection string; all others
            // use the factory's default database.
            if (mConfig.IsConfigDB)
                mDb = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            else
                mDb = DataDBFactory.DBCreate();
        }


        public PagerResult GetPage(int page, DataParameters filters, bool updatePagesAndRows)
        {
            // Catalog and script configs query a generated view SQL; all other configs run the
            // key's own SQL.
            if (mConfig.IsFromCatalog || mConfig.IsFromScript)
            {
                var sqlView = GetCodeSqlView(filters: filters);
                // This must follow GetCodeSqlView, which still receives the filters with their
                // table names. The removal edits the caller's DataParameters in place.
                RemoveTableNameFromFilters(filters);

                PagerEngine bc = new PagerEngine(sqlView.Sql, PKName, GetOrderbyClause(), null, 0, mDb);
                return bc.GetPageCore(page, filters, updatePagesAndRows);
            }
            else
            {

                PagerEngine bc = new PagerEngine(Sql, PKName, GetOrderbyClause(), null, 0, mDb);
                return bc.GetPageCore(page, filters, updatePagesAndRows);
            }
        }

        /// <summary>
        /// Builds the custom view SQL for a key. The base statement passed in is always the Sql
        /// property for mKey, whichever key is given.
        /// </summary>
        private SysCustomView GetCodeSqlView(int? key = null, DataParameters filters = null)
        {
            if (!key.HasValue)
                key = this.mKey;

            var viewLogic = new SysCustomViewDAL("CODE");
            // The view is named after the config's view name plus the key, so view "V" with key 3
            // is looked up as "V_3".
            return viewLogic.GetSqlViewWithFilter(mConfig.ViewName + "_" + key, Sql, filters, false);
        }

        /// <summary>
        /// In questa query il parametro deve essere impostato con i nomi dei campi chiave
        /// </summary>
        /// <param name="value"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public PagerResult FindPage(object value, DataParameters filter)
        {
            // Deep copy of the caller's filters, made before any table names are cleared. The copy
            // is what GetPageCore receives, while the original object becomes bc.Filters.
            var originalParameters = new DataParameters();
            originalParameters.ForceWherePattern = filter.ForceWherePattern;
            filter.OfType<DataParameter>().ToList().ForEach(a => originalParameters.Add(new DataParameter(a.Name, a.FieldName, a.TableName, a.Type, a.Operator, a.Value)));

            PagerEngine bc = null;
            if (mConfig.IsFromCatalog || mConfig.IsFromScript)
            {
                var sqlView = GetCodeSqlView(filters: filter);
                RemoveTableNameFromFilters(filter);
                var field = mConfig.UniqueKey.SearchField;
                // In the view route the copy is rebuilt after the table names were removed, so
                // both filter sets carry null table names and the unqualified unique key field is
                // the pager key.
                originalParameters = new DataParameters();
                originalParameters.ForceWherePattern = filter.ForceWherePattern;
                filter.OfType<DataParameter>().ToList().ForEach(a => originalParameters.Add(new DataParameter(a.Name, a.FieldName, null, a.Type, a.Operator, a.Value)));
                bc = new PagerEngine(sqlView.Sql, field, GetOrderbyClause(), null, 0, mDb);
            }
            else
            {
                bc = new PagerEngine(Sql, PKName, GetOrderbyClause(), null, 0, mDb);
            }
            bc.Filters = filter;

            int page = 1;
            // A default value skips the search and shows page 1; otherwise the pager computes
            // which page holds the value.
            if (!value.IsDefaultValues())
                page = bc.FindPage(this.UniqueKey.SearchTable, this.UniqueKey.SearchField, this.UniqueKey.DataType, value);
            return bc.GetPageCore(page, originalParameters, true);
        }

        /// <summary>
        /// Sorts by the current key's field, qualified with its table only outside the
        /// catalog/script route. It throws if mKey matches no search key, because CurrentKey is
        /// then null.
        /// </summary>
        private string GetOrderbyClause()
        {
            string orderby = null;
            if (mConfig.IsFromCatalog || mConfig.IsFromScript)
                orderby = CurrentKey.SearchField;
            else if (!string.IsNullOrEmpty(CurrentKey.SearchTable))
                orderby = string.Format("{0}.{1}", CurrentKey.SearchTable, CurrentKey.SearchField);
            else
                orderby = CurrentKey.SearchField;
            return orderby;
        }

        public DataTable DecodeLabel(DataParameters filters)
        {

            PagerEngine bc = null;

            // Decoding always filters on the unique key field, with no ORDER BY, and reads only
            // the first page.
            var chkField = mConfig.UniqueKey.SearchField;

            if (mConfig.IsFromCatalog || mConfig.IsFromScript)
            {
                var sqlView = GetCodeSqlView(filters: filters);
                RemoveTableNameFromFilters(filters);
                bc = new PagerEngine(sqlView.Sql, chkField, null, null, 0, mDb);
            }
            else
            {
                if (!string.IsNullOrEmpty(mConfig.UniqueKey.SearchTable))
                {
                    chkField = string.Format("{0}.{1}", mConfig.UniqueKey.SearchTable, mConfig.UniqueKey.SearchField);
                }
                bc = new PagerEngine(Sql, chkField, null, null, 0, mDb);
            }
            return bc.GetPageCore(1, filters).DataTable;
        }

        /// <summary>
        /// Clears TableName on every parameter so that the filters match unqualified view columns;
        /// a null collection is ignored.
        /// </summary>
        private static void RemoveTableNameFromFilters(DataParameters filters)
        {
            if (filters != null)
            {
                foreach (DataParameter p in filters)
                    p.TableName = null;
            }
        }

        /// <summary>
        /// Dati gli interi chhiave ed il parametro di filtro ritorna un DataTable contenente codice ed etichetta.
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public DataTable CodeAutoComplete(DataParameters filters, short key)
        {
            SearchKeyInfo searchKey = null;
            try
            {
                // The key argument picks the statement and view here, but the select list and
                // ordering below still come from mKey through CurrentKey and GetOrderbyClause.
                searchKey = mConfig.SearchKeys.FirstOrDefault(a => a.KeyNumber == key);
                var sql = searchKey.Sql;

                List<string> sqlViewColumns = null;

                if (mConfig.IsFromCatalog || mConfig.IsFromScript)
                {
                    var sqlView = GetCodeSqlView(key, filters);
                    sql = sqlView.Sql;
                    sqlViewColumns = sqlView.Columns;
                    RemoveTableNameFromFilters(filters);
                }

                SqlSelectHelper sh = new SqlSelectHelper(sql);


                // The select list starts with the current key's sort field. Each other search key
                // is then appended in the form "field, ".
                var select = GetOrderbyClause() + ", ";
                List<string> tabled = sh.GetTableList();
                foreach (SearchKeyInfo searchKeyItem in this.mConfig.SearchKeys)
                {
                    // Keys other than the current one are added only when they can be resolved: as
                    // a view column (compared case-insensitively), as a table the statement
                    // references (the name is upper-cased before the lookup) or as a bare field.
                    if (searchKeyItem.KeyNumber != this.CurrentKey.KeyNumber)
                    {
                        if (mConfig.IsFromCatalog || mConfig.IsFromScript)
                        {
                            if (sqlViewColumns != null && sqlViewColumns.Any(a => a.ToLower() == searchKeyItem.SearchField.ToLower()))
                            {
                                select = string.Format("{1}{0}, ", searchKeyItem.SearchField, select);
                            }
                        }
                        else if (!string.IsNullOrEmpty(searchKeyItem.SearchTable))
                        {
                            if (tabled.Contains(searchKeyItem.SearchTable.ToUpper()))
                            {
                                select = string.Format("{2}{0}.{1}, ", searchKeyItem.SearchTable, searchKeyItem.SearchField, select);
                            }
                        }
                        else
                        {
                            select = string.Format("{1}{0}, ", searchKeyItem.SearchField, select);
                        }
                    }

                }
                // Drops the trailing ", ", so "A, B, " becomes "A, B".
                select = select.Remove(select.Length - 2);
                // This is a substring test, so the edit key field is appended only when its name
                // occurs nowhere in the list.
                if (!select.Contains(mConfig.EditKey.SearchField))
                {
                    select = select + ", " + mConfig.EditKey.SearchField + " ";
                }
                // If the label field is still absent, the built list is discarded and the
                // statement's own select clause is kept.
                if (!select.Contains(mConfig.LabelKey.SearchField))
                    select = sh.Select;

                sh.Select = select;

                var wherePattern = DataParametersConverter.ToDbWhereStatement(filters);
                if (sh.Where.Length > 0)
                {
                    // An existing WHERE is ANDed with the filter condition, giving "(existing) AND
                    // (filters)".
                    sh.Where = string.Format("({0}) AND ({1})", sh.Where, wherePattern);
                }
                else
                {
                    sh.Where = string.Format("{0}", wherePattern);
                }
                sh.OrderBy = GetOrderbyClause();
                DataTable dt = new DataTable();

                var param = new DataParameters();

                // -- Mi devo ricostruire i filtri in quanto commuto un like in uno starting like --
                for (int i = 0; i < filters.Count; i++)
                {
                    // String Like filters become prefix matches: "AB" is sent as "AB%", while
                    // "AB%" is left as it is. Every other filter is copied with its name, type and
                    // value only.
                    if (filters[i].Type == DataType.String)
                    {
                        if (filters[i].Operator == Operator.Like && !filters[i].Value.ToString().EndsWith("%"))
                        {
                            param.Add(new DataParameter(filters[i].Name, filters[i].Type, filters[i].Value.ToString() + "%"));
                        }
                        else
                        {
                            param.Add(new DataParameter(filters[i].Name, filters[i].Type, filters[i].Value));
                        }
                    }
                    else
                    {
                        param.Add(new DataParameter(filters[i].Name, filters[i].Type, filters[i].Value));
                    }
                }

                // Limits the autocomplete to TOP (10) rows.
                sh.Top = TOP.ToString();
                // The rebuilt parameters are passed only when there is at least one filter.
                if (filters != null && filters.Count > 0)
                {
                    mDb.ExecuteRead(dt, sh.Sql, param);
                }
                else
                {
                    mDb.ExecuteRead(dt, sh.Sql);
                }


                return dt;
            }
            catch (Exception eCode)
            {

                // Adds the view name, the key and whether the search key is catalog-defined to the
                // exception, then rethrows it with its original stack.
                eCode.AddInfo(nameof(mConfig.ViewName), mConfig.ViewName);
                eCode.AddInfo(nameof(key), key);
                if (searchKey != null)
                    eCode.AddInfo("SearchKey", searchKey.IsFromCatalog ? "Personalizzato" : "Standard");
                throw;
            }

        }

        public List<CodeConfig> GetAllCodeConfig()
        {
            return AppConfig.GetAllCodeConfig();
        }
        /// <summary>
        /// Utilizzato per recuperare il numero di righe associate al filtro
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="filters"></param>
        /// <returns></returns>
        public PagerResult GetRecordCount(string viewName, DataParameters filters)
        {
            PagerEngine bc = null;
            if (mConfig.IsFromCatalog || mConfig.IsFromScript)
            {
                var sqlView = this.GetCodeSqlView(filters: filters);
                RemoveTableNameFromFilters(filters);
                bc = new PagerEngine(sqlView.Sql, PKName, GetOrderbyClause(), null, 0, mDb);
            }
            else
            {
                bc = new PagerEngine(Sql, PKName, GetOrderbyClause(), null, 0, mDb);
            }
            return bc.GetRecordCount(filters);
        }



        /// <summary>
        /// Ritorna un dizionario di oggetti in cui la chiave è il nome del campo codice e dei campi di lettura
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Dictionary<string, object> DaManager(string viewName, object value)
        {
            var code = AppConfig.GetCodeConfig(viewName);
            SearchKeyInfo keyValue = code.SearchKeys.FirstOrDefault(a => a.IsUniqueKey);
            // A temporary engine bound to the unique key runs an autocomplete that matches the
            // given value exactly.
            var ce = new CodeEngine(viewName, keyValue.KeyNumber);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter(keyValue.SearchField, keyValue.SearchField, keyValue.SearchTable, keyValue.DataType, Operator.Equal, value));
            var dt = ce.CodeAutoComplete(p, keyValue.KeyNumber);


            var output = new Dictionary<string, object>();
            // Only the first row is read; an empty result makes this indexer throw.
            DataRow r = dt.Rows[0];
            // Dictionary.Add throws if two of the keys added below share the same field name.
            output.Add(keyValue.SearchField, r[keyValue.SearchField]);

            keyValue = code.SearchKeys.FirstOrDefault(a => a.IsEditKey);
            output.Add(keyValue.SearchField, r[keyValue.SearchField]);

            keyValue = code.SearchKeys.FirstOrDefault(a => a.IsLabelKey);
            if (keyValue != null)
            {
                output.Add(keyValue.SearchField, r[keyValue.SearchField]);
            }
            else
            {
                // Without a label key the entry "#LABEL" is still added, with a null value.
                output.Add("#LABEL", null);
            }

            // All remaining search keys follow, each mapped to its column in the same row.
            foreach (SearchKeyInfo si in code.SearchKeys.Where(a => !a.IsUniqueKey && !a.IsEditKey && !a.IsLabelKey))
            {
                output.Add(si.SearchField, r[si.SearchField]);
            }

            return output;
        }
    }
}
