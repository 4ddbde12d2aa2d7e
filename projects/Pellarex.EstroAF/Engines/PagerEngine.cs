/*
 * Runs a caller's SELECT one page at a time against the configured database and reports row and
 * page counts, the page that holds a given key, and column totals. The constructor parses the
 * statement with SqlSelectHelper and calls Init, which rebuilds every SQL template (page query,
 * count query and find query) from the original WHERE plus the active filters. Setting Filters,
 * directly or through GetRecordCount and GetPageCore, always re-runs Init, so templates and
 * parameters match the filters before any query executes. GetPageCore then fills the bound
 * placeholders left in the page template, and FindPage fills the field placeholder in the find
 * template.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;



namespace Pellarex.EstroAF.Engines
{

    public class PagerEngine
    {

        #region =========== protected members ===========

        /// <summary>
        /// Parameters seen by the first Init; the Filters setter passes them back to Init so that
        /// each rebuild starts from the caller's own parameters.
        /// </summary>
        protected DataParameters mOriginalSqlParams;

        /// <summary>
        /// Parameters actually sent with every query: the original ones, or, when filters are
        /// active, copies of the filters followed by the original ones.
        /// </summary>
        protected DataParameters mSqlParams;

        /// <summary>
        /// Active filters, stored by the Filters setter after their field names have been mapped
        /// from aliases.
        /// </summary>
        protected DataParameters mFilterParArray;

        protected long mRows;

        protected int mPages;

        #endregion

        #region =========== constructors ===========

        /// <summary>
        /// Passes -1 rows per page, so the page size comes from configuration or stays at 30.
        /// </summary>
        public PagerEngine(string sql, string primaryKey)
            : this(sql, primaryKey, null, null, -1)
        { }

        public PagerEngine(string sql, string primaryKey, string orderBy)
            : this(sql, primaryKey, orderBy, null, -1)
        { }

        /// <summary>
        /// A value of 0 or less also falls back to the configured page size.
        /// </summary>
        public PagerEngine(string sql, string primaryKey, string orderBy, int recordPerPage = 0)
            : this(sql, primaryKey, orderBy, null, recordPerPage)
        { }

        #endregion    


        #region =========== protected members ===========

        /// <summary>
        /// Page query template after Init, still holding {0} for the lower bound and {1} for the
        /// page size minus one.
        /// </summary>
        protected string mSql = "";

        /// <summary>
        /// Row count query for the current WHERE, rebuilt by Init after filters are merged in.
        /// </summary>
        protected string mSqlCount = "";

        /// <summary>
        /// Query that returns the row number of one record; it keeps a {0} for the searched field
        /// name and stays empty for databases other than SqlServer.
        /// </summary>
        protected string mSqlFind = "";

        protected string mPrimaryKey = "";

        protected string mOrderBy = "";

        /// <summary>
        /// Statement from the first Init with line breaks turned into spaces; it is quoted in error
        /// messages.
        /// </summary>
        protected string mOriginalSql = "";

        /// <summary>
        /// Used when neither the caller nor the RecordPerPage app setting gives a value.
        /// </summary>
        protected int mRecordPerPage = 30;

        /// <summary>
        /// Stays -1 until a page has been read.
        /// </summary>
        protected int mCurrentPage = -1;

        #region private members

        private DataDB mDb;
        private SqlSelectHelper mSqlManager;
        /// <summary>
        /// WHERE clause of the caller's statement, restored by Init before filters are appended so
        /// that conditions do not pile up across rebuilds.
        /// </summary>
        private string mOriginalWhere;

        #endregion


        #endregion

        #region =========== constructors ===========

        /// <summary>
        /// An empty or null statement throws ArgumentNullException. A positive recordPerPage wins;
        /// otherwise the RecordPerPage app setting is used if it parses as an integer, and failing
        /// that the default of 30 stays.
        /// </summary>
        public PagerEngine(string sql, string primaryKey, string orderBy, DataParameters pars, int recordPerPage = 0, DataDB db = null)
        {
            if (sql == null || sql == "")
            {
                throw new ArgumentNullException();
            }

            if (recordPerPage > 0)
            {
                mRecordPerPage = recordPerPage;
            }
            else
            {
                string tmp = ConfigurationManager.AppSettings["RecordPerPage"];
                int par = 0;
                if (tmp != null && Int32.TryParse(tmp, out par))
                {
                    mRecordPerPage = par;
                }
            }

            if (db != null)
            {
                mDb = db;
            }
            else
            {
                // With no database given, one is created by the factory.
                mDb = DataDBFactory.DBCreate();
            }

            mSqlManager = new SqlSelectHelper(sql);
            mOriginalWhere = mSqlManager.Where;

            Init(pars, primaryKey, orderBy);

        }

        #endregion


        #region private member functions

        /// <summary>
        /// Builds all query templates from the parsed statement. Order matters: WHERE is reset,
        /// filters are merged into it, and only then is the count query built, so counting sees the
        /// same conditions as paging. The ORDER BY chosen here drives ROW_NUMBER for SqlServer and
        /// the TOP ... NOT IN subquery for other databases.
        /// </summary>
        private void Init(DataParameters parameters, string primaryKey, string orderBy)
        {
            mSqlManager.Where = mOriginalWhere;
            string filteredSql = mSqlManager.OriginalSql;
            filteredSql = filteredSql.Replace("\r\n", " ");

            // solo alla prima inizializzazione
            if (mOriginalSql == "")
            {
                mOriginalSql = filteredSql;
                mOriginalSqlParams = parameters;
            }

            mSqlParams = parameters;
            mOrderBy = orderBy;
            mPrimaryKey = primaryKey;

            // An empty order falls back to the primary key.
            if (String.IsNullOrEmpty(mOrderBy))
            {
                mOrderBy = mPrimaryKey;
            }

            // Rewrites the WHERE in mSqlManager and swaps mSqlParams for a collection that holds
            // the filter copies as well.
            if (mFilterParArray != null)
            {
                filteredSql = String.Copy(filteredSql);
                BuildSqlWithFilter(mFilterParArray, ref filteredSql, ref mSqlParams);
            }

            mSqlCount = mSqlManager.CreateSqlCount();

            string sqlSelect = null;
            string sqlFind = null;

            string orderCriteria = null;
            bool orderByCriteria = true;

            // Two reserved parameter names carry the user's sort: #USER_ORDERBY# holds a column or
            // alias, and #USER_ORDERBY_CRITERIA# is true for ASC and false for DESC; ascending is
            // the default.
            if (mSqlParams != null)
            {
                if (mSqlParams.Contains("#USER_ORDERBY#"))
                {
                    orderCriteria = (string)mSqlParams["#USER_ORDERBY#"].Value;
                }

                if (mSqlParams.Contains("#USER_ORDERBY_CRITERIA#"))
                {
                    orderByCriteria = (bool)mSqlParams["#USER_ORDERBY_CRITERIA#"].Value;
                }
            }

            // SqlServer template: {0} select list, {1} order, {2} FROM, {3} WHERE, {4} and {5} row
            // number bounds. The rows are numbered over a CTE so DISTINCT and TOP apply before
            // paging.
            if (mDb.DBType == DataDBType.SqlServer)
            {
                sqlSelect = "WITH DistincValues AS (SELECT ";

                if (mSqlManager.Distinct)
                {
                    sqlSelect += "DISTINCT ";
                }

                if (!String.IsNullOrEmpty(mSqlManager.Top))
                {
                    sqlSelect += String.Format("TOP {0} ", mSqlManager.Top);
                }

                // The WHERE keyword is added only when a condition exists; {3} then adds nothing
                // when it is empty.
                sqlSelect += "{0} FROM {2}";

                if (!String.IsNullOrEmpty(mSqlManager.Where))
                {
                    sqlSelect += " WHERE ";
                }

                // Bounds become "{0}" and "{0}+{1}" at the end of Init, so for page 3 with 30 rows
                // per page the query reads BETWEEN 61 AND 61+29.
                sqlSelect += "{3}), TBLALIAS AS(SELECT ROW_NUMBER() OVER(ORDER BY {1}) AS [N°], * from DistincValues) Select * from TBLALIAS Where [N°] BETWEEN {4} AND {5}";

                // Find template: {0} columns, {1} FROM, {2} WHERE, {3} order, {4} the field
                // compared with @Par1. The first column returned is the row number, which FindPage
                // reads as a scalar.
                sqlFind = "WITH DistincValues AS (SELECT ";

                if (mSqlManager.Distinct)
                {
                    sqlFind += "DISTINCT ";
                }

                if (!String.IsNullOrEmpty(mSqlManager.Top))
                {
                    sqlFind += String.Format("TOP {0} ", mSqlManager.Top);
                }

                sqlFind += "{0} FROM {1}";

                if (!String.IsNullOrEmpty(mSqlManager.Where))
                {
                    sqlFind += " WHERE ";
                }

                sqlFind += "{2}), TBLALIAS AS(SELECT ROW_NUMBER() OVER(ORDER BY {3}) AS [N°], * from DistincValues) Select * from TBLALIAS Where TBLALIAS.{4} = @Par1";
            }
            else
            {
                // Other databases: takes the first page-size rows whose primary key ({6}) is not
                // among the first {4} keys in the same order. {4} becomes "{0}" and is later
                // filled with the number of rows to skip, e.g. 60 for page 3 of 30.
                sqlSelect = "select top " + mRecordPerPage.ToString() + " {0} from {2} where {6} not in (select top {4} {6} from {2}";

                if (mSqlManager.Where != "")
                {
                    sqlSelect += " Where {3} ";
                }

                sqlSelect += "Order by {1})";

                if (mSqlManager.Where != "")
                {
                    sqlSelect += " and  ";
                }

                sqlSelect += "{3} Order by {1}";

                // An empty find template makes FindPage return page 1.
                sqlFind = "";
            }

            string from = mSqlManager.From;
            string where = mSqlManager.Where;

            // A null order means the statement's own ORDER BY; if that is empty too, the primary
            // key is used.
            if (orderBy == null)
            {
                orderBy = mSqlManager.OrderBy;
            }

            if (orderBy == "")
            {
                orderBy = mPrimaryKey;
            }

            // A user sort replaces any other order; its alias is mapped to the real field name
            // before the direction is added.
            if (!string.IsNullOrEmpty(orderCriteria))
            {
                orderBy = mSqlManager.GetFieldNameFromAlias(orderCriteria);
                orderBy = string.Format("{0} {1}", orderBy, orderByCriteria ? "ASC" : "DESC");
            }

            // Drops ASC or DESC and any commas or spaces after it, leaving a comma list of plain
            // columns: "Name DESC, Id" becomes "Name,Id".
            string selectOrderBy = Regex.Replace(orderBy, @"\s(asc|desc)\b[,\s]*", ",", RegexOptions.IgnoreCase);

            selectOrderBy = selectOrderBy.Trim().TrimEnd(',');

            var columns = selectOrderBy.Split(',');

            // Each sort column must be one of the selected result columns, otherwise an exception
            // names the column and the statement.
            columns = columns.Select(q =>
            {
                var primaryResultColumn = mSqlManager.GetResultColumn(q);
                if (!string.IsNullOrEmpty(primaryResultColumn))
                {
                    return primaryResultColumn;
                }
                throw new Exception(
                          new TextItem("{0} non è tra i campi selezionati nella query. Controllare lo statement: {1}", -1, new[] { q, mOriginalSql })
                              .Text);
            })
            .ToArray();

            // Plain sort columns, bracketed, form the select list of the find query.
            selectOrderBy = WrapOrderByInSquareBrachets(string.Join(", ", columns));

            // Second pass keeps each term's direction while mapping its column to a result column;
            // the same rule applies and the same kind of exception is thrown.
            columns = orderBy.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            columns = columns.Select(q =>
            {
                string orderByDirection = null;
                string primaryResultColumn = q.Trim();

                var match = Regex.Match(q, @"\s(asc|desc)\b[\s]*", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    orderByDirection = match.Groups[0].Value.Trim();
                    primaryResultColumn = q.Substring(0, match.Groups[0].Index).Trim();
                }

                primaryResultColumn = mSqlManager.GetResultColumn(primaryResultColumn);

                if (!string.IsNullOrEmpty(primaryResultColumn))
                {
                    if (!string.IsNullOrEmpty(orderByDirection))
                    {
                        return primaryResultColumn + " " + orderByDirection;
                    }
                    return primaryResultColumn;
                }
                throw new Exception(
                          new TextItem("La paginazione richiede che i campi su cui ordinare siano tra quelli selezionati, '{0}' non è compreso tra i campi selezionati. Controllare lo statement:\n {1}", -1, new[] { q, mOriginalSql })
                         .Text);
            })
            .ToArray();

            // Drops the table prefix, keeping the part after the first dot, e.g. "t.Name DESC"
            // becomes "Name DESC", because ROW_NUMBER orders rows of the CTE, where only result
            // column names exist.
            orderBy = string.Join(",", columns
                .Select(q => q.Contains(".") ? q.Split('.')[1] : q).ToArray());

            // Wrap note on Square brachets
            // http://www.microsoft.com/resources/documentation/sql/2008/r2/es-es/usbooksql/html/3d944bbc-06f5-48f7-8cba-c088e90fdbfa.htm

            orderBy = WrapOrderByInSquareBrachets(orderBy);

            // Lower-cased key without a table prefix, used to test whether the find select list
            // already holds the key; if not, the key is put first.
            string pagingSafePrimaryKey = primaryKey.Contains('.') ? primaryKey.Split('.')[1].ToLower() : primaryKey.ToLower();

            // The bound placeholders are written back as literal "{0}" and "{0}+{1}" so
            // GetPageTable can fill them later with string.Format.
            mSql = String.Format(sqlSelect,
                mSqlManager.Select, orderBy, from, where, "{0}", "{0}+{1}", mPrimaryKey);
            mSqlFind = String.Format(sqlFind, selectOrderBy.ToLower().Contains(pagingSafePrimaryKey) ? selectOrderBy : primaryKey + ", " + selectOrderBy, from, where, orderBy, "{0}");
        }



        /// <summary>
        /// Puts each dot-separated part of every column in brackets and removes double quotes,
        /// keeping the direction: "t.Name DESC" becomes "[t].[Name] DESC". Columns already holding
        /// a bracket are left as they are, and null or empty input comes back unchanged.
        /// </summary>
        private string WrapOrderByInSquareBrachets(string orderByClause)
        {
            string escapedOrderBy = orderByClause;

            string column = null;
            string orderByDirection = null;

            if (!String.IsNullOrEmpty(escapedOrderBy))
            {
                var cols = new List<string>();

                foreach (var col in escapedOrderBy.Split(','))
                {
                    column = col;
                    orderByDirection = null;

                    var match = Regex.Match(col, @"\s(asc|desc)\b[\s]*", RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        column = col.Substring(0, match.Groups[0].Index).Trim().Replace("\"", "");
                        // The match value keeps its leading whitespace, so appending it gives the
                        // space between column and direction.
                        orderByDirection = match.Groups[0].Value;
                    }
                    else
                    {
                        column = column.Trim().Replace("\"", "");
                    }

                    if (!column.Contains("["))
                    {
                        column = string.Join(".", column.Split('.').Select(q => string.Format("[{0}]", q)).ToArray());
                    }

                    if (!String.IsNullOrEmpty(orderByDirection))
                    {
                        cols.Add(column + orderByDirection);
                    }
                    else
                    {
                        cols.Add(column);
                    }
                }

                escapedOrderBy = string.Join(", ", cols.ToArray());
            }

            return escapedOrderBy;
        }


        /// <summary>
        /// Given filters are applied through the Filters setter, which rebuilds the queries before
        /// counting. Only Pages and Records are filled.
        /// </summary>
        public PagerResult GetRecordCount(DataParameters filters = null)
        {
            if (filters != null)
            {
                Filters = filters;
            }

            var info = GetNumberOfPagesAndRows();

            return new PagerResult
            {
                Data = null,
                DataTable = null,
                Pages = info.Pages,
                Records = info.Rows
            };
        }






        private string ComposeSqlCondition(DataParameter filter)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (filter.TableName != "")
            {
                sb.Append(filter.TableName + "." + filter.FieldName);
            }
            else
            {
                sb.Append(filter.FieldName);
            }
            sb.Append(DBHelper.GetSqlOperator(filter.Operator));
            if (filter.Name.StartsWith("@"))
            {
                sb.Append(filter.Name);
            }
            else
            {
                sb.Append("@" + filter.Name);
            }

            return sb.ToString();
        }


        /// <summary>
        /// Merges a filter set into the parsed statement: the filters are copied into new
        /// parameters, turned into WHERE text, and ANDed with the current condition, which is
        /// wrapped in parentheses. dbPar is replaced by the copies followed by any existing
        /// parameters.
        /// </summary>
        private void BuildSqlWithFilter(DataParameters pars, ref string sql, ref DataParameters dbPar)
        {
            string sqlFilter = String.Empty;

            DataParameters par = new DataParameters();

            par.ForceWherePattern = pars.ForceWherePattern;

            foreach (DataParameter p in pars)
            {
                par.Add(new DataParameter(p.Name, p.FieldName, p.TableName, p.Type, p.Operator, p.Value));
            }

            sqlFilter = DataParametersConverter.ToDbWhereStatement(par);

            if (!String.IsNullOrEmpty(sqlFilter))
            {
                if (mSqlManager.Where != "")
                {
                    mSqlManager.Where = String.Format("({0}) AND {1}", mSqlManager.Where, sqlFilter);
                }
                else
                {
                    mSqlManager.Where = sqlFilter;
                }
            }

            sql = mSqlManager.Sql;

            if (dbPar != null && dbPar.Count > 0)
            {
                foreach (DataParameter p in dbPar)
                {
                    par.Add(p);
                }

                dbPar = par;
            }
            else
            {
                dbPar = par;
            }

        }



        /// <summary>
        /// Runs the page template for one page into a DataTable. lowBound is the 1-based number of
        /// the page's first row: page 3 with 30 rows per page gives 61. SqlServer receives it as a
        /// row number, other databases receive lowBound - 1 as the count of rows to skip.
        /// </summary>
        protected PagerResult GetPageTable(int pageNumber)
        {
            PagerResult result = new PagerResult();
            DataTable table = new DataTable();

            int lowBound = ((((pageNumber - 1) * mRecordPerPage) + 1));

            if (mDb.DBType == DataDBType.SqlServerCE)
            {
                if (lowBound == 0)
                    lowBound = 1;
            }

            var sqlToExec = string.Format(mSql, (mDb.DBType == DataDBType.SqlServer ? lowBound : lowBound - 1).ToString(), (mRecordPerPage - 1).ToString());
            if (mSqlParams != null)
            {
                mDb.ExecuteRead(table, sqlToExec, mSqlParams);
            }
            else
            {
                mDb.ExecuteRead(table, sqlToExec);
            }

            mCurrentPage = pageNumber;

            result.Data = null;
            result.DataTable = table;
            result.Page = pageNumber;

            // UpperBound gets the first row number and LowerBound the last: page 3 returning 12
            // rows gives 61 and 72. Both stay 0 for an empty page.
            result.UpperBound = 0;
            result.LowerBound = 0;
            if (table.Rows.Count > 0)
            {
                result.UpperBound = lowBound;
                result.LowerBound = lowBound + (table.Rows.Count - 1);
            }

            return result;
        }



        /// <summary>
        /// Same paging as the DataTable version, but the rows are read into an ObservableList of T.
        /// </summary>
        protected PagerResult GetPageTable<T>(int pageNumber) where T : class
        {
            PagerResult result = new PagerResult();

            int lowBound = ((((pageNumber - 1) * mRecordPerPage) + 1));

            if (mDb.DBType == DataDBType.SqlServerCE)
            {
                if (lowBound == 0)
                    lowBound = 1;
            }

            var sqlToExec = string.Format(mSql, (mDb.DBType == DataDBType.SqlServer ? lowBound : lowBound - 1).ToString(), (mRecordPerPage - 1).ToString());

            ObservableList<T> table = null;
            if (mSqlParams != null)
            {
                table = mDb.ExecuteRead<ObservableList<T>>(sqlToExec, mSqlParams);
            }
            else
            {
                table = mDb.ExecuteRead<ObservableList<T>>(sqlToExec);
            }

            mCurrentPage = pageNumber;

            result.Data = table;
            result.Page = pageNumber;

            result.UpperBound = 0;
            result.LowerBound = 0;
            if (table.Count > 0)
            {
                result.UpperBound = lowBound;
                result.LowerBound = lowBound + (table.Count - 1);
            }

            return result;
        }


        public PagerResult GetPageCore<T>(int page, DataParameters filters) where T : class
        {
            return GetPageCore<T>(page, filters, false);
        }


        /// <summary>
        /// Total rows are not counted unless the last page is asked for;
        /// GetGenericNumberOfPagesAndRows returns Int32.MaxValue as an unknown marker. Filters is
        /// always assigned, so null clears earlier filters and every call rebuilds the queries.
        /// </summary>
        public PagerResult GetPageCore<T>(int page, DataParameters filters, bool updatePagesAndRows) where T : class
        {
            Filters = filters;

            PagesAndRows info = GetGenericNumberOfPagesAndRows();

            // Int32.MaxValue asks for the last page: the count query runs and its page count
            // becomes the page to read.
            if (page == Int32.MaxValue)
            {
                info = GetNumberOfPagesAndRows();
                page = info.Pages;
                updatePagesAndRows = true;
            }

            PagerResult result = GetPageTable<T>(page);

            if (page == 1 || updatePagesAndRows)
            {
                result.Pages = info.Pages;
                result.Records = info.Rows;
                // With no count run, a short first page still gives exact totals: 12 rows at 30
                // per page yields Records 12 and Pages 1. A full first page leaves both at
                // Int32.MaxValue.
                if (result.Records == Int32.MaxValue && result.Data.Count < mRecordPerPage && page == 1)
                {
                    result.Records = result.Data.Count;
                    result.Pages = 1;
                }
            }
            else
            {
                // On later pages a short page shows this is the last one, so its number is
                // reported as the page count.
                if ((result.Data.Count < mRecordPerPage) && (page != Int32.MaxValue))
                {
                    result.Pages = page;
                }
            }

            return result;
        }


        public PagerResult GetPageCore(int page, DataParameters filters)
        {
            return GetPageCore(page, filters, false);
        }


        /// <summary>
        /// DataTable counterpart of GetPageCore&lt;T&gt; with the same rules for the last page,
        /// unknown totals and short pages.
        /// </summary>
        public PagerResult GetPageCore(int page, DataParameters filters, bool updatePagesAndRows)
        {
            Filters = filters;

            PagesAndRows info = GetGenericNumberOfPagesAndRows();

            if (page == Int32.MaxValue)
            {
                info = GetNumberOfPagesAndRows();
                page = info.Pages;
                updatePagesAndRows = true;
            }

            PagerResult result = GetPageTable(page);

            if (page == 1 || updatePagesAndRows)
            {
                result.Pages = info.Pages;
                result.Records = info.Rows;
                if (result.Records == Int32.MaxValue && result.DataTable.Rows.Count < mRecordPerPage && page == 1)
                {
                    result.Records = result.DataTable.Rows.Count;
                    result.Pages = 1;
                }
            }
            else
            {
                if ((result.DataTable.Rows.Count < mRecordPerPage) && (page != Int32.MaxValue))
                {
                    result.Pages = page;
                }
            }

            return result;
        }


        public PagerResult GetPageCore(Type rowType, int page, DataParameters filters)
        {
            return GetPageCore(rowType, page, filters, false);
        }


        /// <summary>
        /// DataRow selects the DataTable path; any other type is bound at run time to
        /// InnerGetPageCore. The class constraint on T makes MakeGenericMethod throw
        /// ArgumentException for a value type.
        /// </summary>
        public PagerResult GetPageCore(Type rowType, int page, DataParameters filters, bool updatePagesAndRows)
        {
            if (rowType == typeof(DataRow))
            {
                return GetPageCore(page, filters, updatePagesAndRows);
            }

            var t = typeof(PagerEngine)
                .GetMethod(nameof(PagerEngine.InnerGetPageCore), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(int), typeof(DataParameters), typeof(bool) }, null)
                .MakeGenericMethod(new Type[] { rowType })
                .Invoke(this, new object[] { page, filters, updatePagesAndRows });

            return t as PagerResult;
        }

        private PagerResult InnerGetPageCore<T>(int page, DataParameters filters, bool updatePagesAndRows) where T : class
        {
            return GetPageCore<T>(page, filters, updatePagesAndRows);
        }


        /// <summary>
        /// Returns the page that holds the row whose field equals searchFieldValue. The find query
        /// returns that row's number in the current order, and it is turned into a page by rounding
        /// up: row 61 at 30 per page gives 3, row 60 gives 2. With no match, or no find query, the
        /// result is 1.
        /// </summary>
        public int FindPage(string searchFieldTable, string searchFieldName, DataType type, object searchFieldValue)
        {
            if (mSqlFind == "")
            {
                return 1;
            }

            var par = new DataParameters();
            var sql = string.Format(mSqlFind, searchFieldName);

            // The current query parameters are passed too, since the find query repeats the same
            // WHERE.
            if (mSqlParams != null)
            {
                foreach (DataParameter d in mSqlParams)
                {
                    par.Add(d);
                }

                par.Add(new DataParameter("@Par1", type, searchFieldValue));
            }
            else
            {

                par.Add(new DataParameter("@Par1", type, searchFieldValue));
            }

            if (mDb.ExecuteScalar(sql, par) != null)
            {

                long row = (long)mDb.ExecuteScalar(sql, par);
                if (row % mRecordPerPage > 0)
                {
                    return Convert.ToInt32(row / mRecordPerPage) + 1;
                }
                return Convert.ToInt32(row / mRecordPerPage);

            }

            return 1;
        }



        /// <summary>
        /// Looks up the page by primary key value.
        /// </summary>
        public int FindPage(object PkValue, DataType type)
        {
            return FindPage(null, mPrimaryKey, type, PkValue);
        }



        /// <summary>
        /// Looks up the page by the field and value of the given parameter.
        /// </summary>
        public int FindPage(DataParameter filter)
        {
            return FindPage(filter.TableName, filter.FieldName,
                filter.Type, filter.Value);
        }



        /// <summary>
        /// Filtri da applicare alla query
        /// </summary>
        public DataParameters Filters
        {
            get { return mFilterParArray; }
            // Maps each filter's field name from a result alias to its source field and removes
            // spaces from its parameter name. The objects passed in are changed in place. Init
            // then rebuilds every query from the original parameters.
            set
            {
                mFilterParArray = value;

                if (mFilterParArray != null)
                {
                    foreach (DataParameter p in mFilterParArray)
                    {
                        if (!String.IsNullOrEmpty(p.FieldName))
                        {
                            p.FieldName = mSqlManager.GetFieldNameFromAlias(p.FieldName);
                            if (p.Name.IndexOf(" ") != -1)
                            {
                                p.Name = p.Name.Replace(" ", "");
                            }
                        }
                    }
                }

                Init(mOriginalSqlParams, mPrimaryKey, mOrderBy);
            }
        }



        /// <summary>
        /// Runs the count query and derives the page count by rounding up: 61 rows at 30 per page
        /// gives 3 pages. No rows still counts as one page.
        /// </summary>
        private PagesAndRows GetNumberOfPagesAndRows()
        {
            var qq = UserContext.Current;

            int rows = -1;
            if (mSqlParams != null)
            {
                rows = mDb.ExecuteScalar<int>(mSqlCount, mSqlParams);
            }
            else
            {
                rows = mDb.ExecuteScalar<int>(mSqlCount, (DataParameters)null);
            }

            int pages = -1;

            if (rows == 0)
            {
                pages = 1;
            }
            else
            {
                pages = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(rows) / Convert.ToDecimal(mRecordPerPage)));
            }

            PagesAndRows result;
            result.Pages = pages;
            result.Rows = rows;

            return result;
        }



        /// <summary>
        /// Runs no query; Int32.MaxValue in both fields marks the totals as unknown for
        /// GetPageCore.
        /// </summary>
        public PagesAndRows GetGenericNumberOfPagesAndRows()
        {
            PagesAndRows result;

            result.Pages = Int32.MaxValue;
            result.Rows = Int32.MaxValue;

            return result;
        }


        /// <summary>
        /// Legge i totali relativi a una o più colonne
        /// </summary>
        public List<PagedDataTotal> ReadTotal(DataParameters pageFilters, List<string> totalProperties, Type rowType)
        {
            var results = new List<PagedDataTotal>();
            var propertiesArray = GetPropertiesArray(totalProperties, rowType);
            var arSelTotals = propertiesArray.Select(a =>
            {
                // Every totalled column must be a selected result column; the sum itself uses the
                // mapped source field.
                if (string.IsNullOrEmpty(mSqlManager.GetResultColumn(a.Column)))
                {
                    throw new Exception(
                              new TextItem("{0} non è tra i campi selezionati nella query. Controllare lo statement: {1}", -1, new[] { a.Column, mOriginalSql })
                                  .Text);
                }
                return new { a.Property, Column = mSqlManager.GetFieldNameFromAlias(a.Column) };
            })
            .ToList();

            StringBuilder selectSql = new StringBuilder("SELECT ");

            // Closing brackets in property names are doubled so the bracketed alias stays valid.
            selectSql.Append(string.Join(",", arSelTotals.Select(a => string.Format("SUM({0}) as [{1}] ", a.Column, a.Property.Replace("]", "]]"))).ToArray()));

            selectSql.AppendFormat("FROM {0} ", mSqlManager.From);

            string totalWhere = mSqlManager.Where;

            if (pageFilters != null && pageFilters.Count > 0)
            {
                string whereCondition = DataParametersConverter.ToDbWhereStatement(pageFilters);

                if (!string.IsNullOrEmpty(whereCondition))
                {
                    if (string.IsNullOrEmpty(totalWhere))
                    {
                        totalWhere = whereCondition;
                    }
                    else if (!totalWhere.ToLower().Contains(whereCondition.ToLower()))
                    {
                        totalWhere = totalWhere + " AND (" + whereCondition + ")";
                    }
                }
            }


            if (!string.IsNullOrEmpty(totalWhere))
            {
                selectSql.AppendFormat("WHERE {0} ", totalWhere);
            }

            // Query parameters come first; page filters are added only when no parameter of the
            // same name exists.
            DataParameters totalParams = new DataParameters();
            if (mSqlParams != null)
            {
                foreach (DataParameter p in mSqlParams)
                {
                    totalParams.Add(p);
                }
            }
            if (pageFilters != null)
            {
                foreach (DataParameter p in pageFilters)
                {
                    if (!totalParams.Contains(p.Name))
                    {
                        totalParams.Add(p);
                    }
                }
            }

            DataTable dt = new DataTable();
            mDb.ExecuteRead(dt, selectSql.ToString(), totalParams);
            if (dt.Rows.Count == 1)
            {
                foreach (var prpName in propertiesArray)
                {
                    if (dt.Rows[0][prpName.Property] == DBNull.Value)
                    {
                        results.Add(new PagedDataTotal() { Property = prpName.Property, Value = 0 });
                    }
                    else
                    {
                        results.Add(new PagedDataTotal() { Property = prpName.Property, Value = dt.Rows[0][prpName.Property].ToType<decimal>() });
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// For DataRow the property names are the column names; for other types a property's Column
        /// attribute gives the column, falling back to the property name.
        /// </summary>
        private static List<TotalPropertyName> GetPropertiesArray(List<string> arProperties, Type rowType)
        {
            if (typeof(DataRow) == rowType)
            {
                return arProperties.Select(a => new TotalPropertyName() { Property = a, Column = a }).ToList();
            }
            return arProperties.Select(a =>
            {
                var column = ReflectionHelper.GetAttributeByProperty<ColumnAttribute>(rowType, a);
                if (column == null)
                {
                    return new TotalPropertyName() { Property = a, Column = a };
                }
                return new TotalPropertyName() { Property = a, Column = column.Name };
            })
            .ToList();

        }

        #endregion
    }

    /// <summary>
    /// Pairs a property of the row type with the column whose sum is read for it.
    /// </summary>
    internal struct TotalPropertyName
    {
        public string Property { get; set; }
        public string Column { get; set; }
    }

    /// <summary>
    /// Page and row totals; Int32.MaxValue in both means they were not counted.
    /// </summary>
    public struct PagesAndRows
    {
        public int Pages;
        public int Rows;
    }

}
