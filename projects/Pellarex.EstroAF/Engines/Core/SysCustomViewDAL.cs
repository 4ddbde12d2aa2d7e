/*
 * Turns a caller's custom SQL query into a persisted SQL Server view and returns a SysCustomView
 * that selects from it. GetSqlView decodes formulas in the SQL, names the view from the prefix,
 * adds the user when the SQL contains "$", and records the view in the SysCustomViews table with a
 * hash of the decoded SQL. It recreates the view only when that hash changes. GetSqlViewWithFilter
 * also reads the view's column list, caching it, and rebuilds the view with extra columns for any
 * filter field it lacks. View creation and deletion each run in their own transaction, which also
 * updates the SysCustomViews row. Some error cases drop the view and retry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Linq;
using Pellarex.EstroAF.Core;
using System.Data.SqlClient;
using Pellarex.EstroAF.Data;

namespace Pellarex.EstroAF.Engines.Core
{
    public class SysCustomViewDAL
    {
        /// <summary>
        /// Prefix that starts every view name and cache key this instance creates.
        /// </summary>
        private string mPrefix;

        public SysCustomViewDAL(string prefix)
        {
            mPrefix = prefix;
        }

        /// <summary>
        /// Ensures the view exists, unless onlyConfiguration is set, and gets its column names from
        /// the cache or from the database. If the view is missing at query time, it drops the stale
        /// record and calls itself again. It then extends the view with any filter columns that are
        /// absent, and returns the view with its Columns filled in.
        /// </summary>
        public SysCustomView GetSqlViewWithFilter(string customViewName, string customSql, DataParameters filters, bool onlyConfiguration = false)
        {
            SysCustomView sysCustomView = GetSqlView(customViewName, customSql, onlyConfiguration);

            var db = DataDBFactory.DBCreate();

            var hashCode = customSql.GetHashCode();
            // The key combines the prefix, deployment, view name and the hash of the raw custom
            // SQL. For example, prefix "P", deployment 7, name "Orders" and hash 123 give
            // "P_7_Orders_123".
            var cacheKey = $"{mPrefix}_{UserContextCore.Current.IdDeployment}_{customViewName}_{hashCode}";
            DataTable columnsTable = null;

            if (CacheManager.ContainsKey(GetType(), cacheKey))
            {
                columnsTable = CacheManager.Get<DataTable>(GetType(), cacheKey);
            }
            else
            {
                try
                {
                    // sysCustomView.Sql is always "Select * from [view] ", so this reads the
                    // schema of the view itself.
                    columnsTable = db.FillSchema2(sysCustomView.Sql);

                    if (columnsTable == null)
                    {
                        // build a dynamic select statement that will return zero rows using the same information (fields, inner joins, conditions) used to compose the query
                        string queryZeroRows = Regex.Replace(sysCustomView.Sql.Trim(), @"^SELECT\s+", "SELECT TOP 0 ", RegexOptions.IgnoreCase);

                        // get the zero rows data table 
                        DataTable tempTable = new DataTable();
                        db.ExecuteRead(tempTable, queryZeroRows);

                        // manually create a new data table with a subset of the columns schema
                        columnsTable = new DataTable();
                        // The fallback table has only the ColumnName column, because that is the
                        // only field the code below reads.
                        columnsTable.Columns.Add(new DataColumn("ColumnName", typeof(string)));
                        foreach (var column in tempTable.Columns.OfType<DataColumn>())
                        {
                            DataRow row = columnsTable.NewRow();
                            row["ColumnName"] = column.ColumnName;
                            columnsTable.Rows.Add(row);
                        }

                        columnsTable.AcceptChanges();
                    }
                }
                catch (SqlException ex)
                {
                    // Recovery happens only for error 208 when the message mentions this view
                    // name. Any other SqlException is rethrown.
                    const int ER_ERROR_INVALID_OBJECT = 208;
                    var err = ex.Errors.OfType<SqlError>().FirstOrDefault(a => a.Number == ER_ERROR_INVALID_OBJECT);

                    if (err != null)
                    {
                        string viewName = GetViewName(mPrefix, customViewName);

                        // "$" selects the per-user view name, as GetSqlView does.
                        if (customSql.Contains("$"))
                        {
                            viewName = GetViewNameByUser(mPrefix, customViewName);
                        }

                        if (err.Message.ToLower().Contains(customViewName.ToLower()))
                        {
                            string sql = "select * from SysCustomViews where ViewName = @ViewName";

                            SysCustomViewEntity viewEntity = db.ExecuteRead<SysCustomViewEntity>(sql, new DataParameter(nameof(SysCustomViewEntity.ViewName), DataType.String, viewName));

                            if (viewEntity != null)
                            {
                                // Dropping removes both the view and its SysCustomViews row. The
                                // retried GetSqlView then finds no row and creates the view again.
                                DropSqlView(viewEntity);
                            }

                            // The retry always passes onlyConfiguration as false, so the view is
                            // recreated even when the caller asked for configuration only.
                            return this.GetSqlViewWithFilter(customViewName, customSql, filters, false);
                        }
                    }

                    throw;
                }

                // The schema is cached only after a successful read; the retry path caches in its
                // own call.
                CacheManager.Add(GetType(), cacheKey, columnsTable);
            }

            List<string> fieldsToAdd = new List<string>();
            
            // A null filters collection is treated as empty, and parameters without a FieldName
            // are skipped.
            foreach (DataParameter parameter in filters ?? new DataParameters())
            {
                if (string.IsNullOrEmpty(parameter.FieldName)) continue;

                // Check if parameter field name exist in schema table
                columnsTable.DefaultView.RowFilter = "ColumnName = '" + parameter.FieldName.Replace("'", "''") + "'";

                if (columnsTable.DefaultView.Count == 0)
                {
                    string completeFieldName = null;

                    if (string.IsNullOrEmpty(parameter.TableName))
                    {
                        completeFieldName = parameter.FieldName;
                    }
                    else
                    {
                        completeFieldName = parameter.TableName + "." + parameter.FieldName;
                    }

                    // Fields are lowercased and bracket-quoted, so "Orders.Total" and
                    // "orders.total" count as one entry and are added only once.
                    completeFieldName = QuoteIdentifier(completeFieldName.ToLower());

                    if (!fieldsToAdd.Contains(completeFieldName))
                    {
                        fieldsToAdd.Add(completeFieldName);
                    }
                }
            }

            if(fieldsToAdd.Count > 0)
            {
                // The new SELECT is built from the view's stored definition, not from customSql.
                // This keeps columns that earlier calls already added. ORDER BY is cleared, as in
                // GetSqlView.
                var mng = new SqlSelectHelper(GetViewSelectStatement(sysCustomView.ViewName));
                mng.Select = mng.Select + ", " + string.Join(",", fieldsToAdd.ToArray());
                mng.OrderBy = "";

                var sql = "select * from SysCustomViews where ViewName = @ViewName";
                // This relies on the SysCustomViews row that GetSqlView created for this view
                // name.
                var viewEntity = db.ExecuteRead<SysCustomViewEntity>(sql, new DataParameter(nameof(SysCustomViewEntity.ViewName), DataType.String, sysCustomView.ViewName));

                viewEntity.LastWriteDate = DateTime.Now;
                viewEntity.State = EntityState.Modified;
                // The recreated row keeps the old HashCode. A later GetSqlView with the same SQL
                // therefore sees no change and leaves the extended view in place.
                DropAndCreateSqlView(viewEntity, mng);

                // Removing the entry makes the next call read the extended schema. The Columns set
                // below in this call still come from the schema read before the extension.
                CacheManager.Remove(GetType(), cacheKey);
            }

            // Add data columns
            sysCustomView.Columns = columnsTable.Rows.OfType<DataRow>().Select(a => a.GetField<string>("ColumnName")).ToList();
                
            return sysCustomView;
        }

        private static string QuoteIdentifier(string name)
        {
            // Splits on dots and wraps each part in brackets, after trimming and stripping any
            // existing brackets. A closing bracket inside a part is doubled. For example,
            // "orders.customer id" gives "[orders].[customer id]", and "[dbo].[x]" stays
            // "[dbo].[x]".
            return string.Join(".", name.Split('.').Select(part => "[" + part.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// Reads the view's CREATE text from sys.sql_modules and returns what follows the first "
        /// as ", matched case-insensitively. For example, "create view [P_Orders] as select a from
        /// T" gives "select a from T".
        /// </summary>
        private string GetViewSelectStatement(string viewName)
        {
            var db = DataDBFactory.DBCreate();
            var sql = "select [definition] from [sys].[sql_modules] where [object_id] = object_id(@CustomViewName)";
            var definition = db.ExecuteScalar<string>(sql, new DataParameter("CustomViewName", DataType.String, viewName));

            var index = definition.IndexOf(" as ", StringComparison.OrdinalIgnoreCase);

            return definition.Substring(index + " as ".Length);
        }

        /// <summary>
        /// With onlyConfiguration set, nothing is written to the database and only the names and
        /// SQL are returned.
        /// </summary>
        public SysCustomView GetSqlView(string customViewName, string customSql, bool onlyConfiguration = false)
        {
            var db = DataDBFactory.DBCreate();
            var sql = "select * from SysCustomViews where ViewName = @ViewName";
            string sqlViewName = string.Empty;
            // The decoded SQL is both the body of the view and the source of the stored hash, so a
            // change in formula output also triggers recreation.
            var decodedSql = this.DecodeSQL(db, customSql);

            var mng = new SqlSelectHelper(decodedSql);

            // ORDER BY is removed from the view body and handed back in the result's OrderBy, so
            // callers apply it when they query the view.
            var orderBy = mng.OrderBy;
            mng.OrderBy = "";

            if (!customSql.Contains("$"))
            {
                if (!onlyConfiguration)
                {
                    var viewEntityTemp = db.ExecuteRead<SysCustomViewEntity>(sql, new DataParameter(nameof(SysCustomViewEntity.ViewName), DataType.String, GetViewName(mPrefix, customViewName)));

                    if (viewEntityTemp == null)
                    {
                        // There is no row for this name yet, so the view is created and recorded
                        // together.
                        CreateSqlView(new SysCustomViewEntity { ViewName = GetViewName(mPrefix, customViewName), State = EntityState.Added, HashCode = decodedSql.GetHashCode() }, mng);
                    }
                    else
                    {
                        sqlViewName = GetViewName(mPrefix, customViewName);
                        CheckSqlHashCodeAndReCreate(db, sqlViewName, decodedSql.GetHashCode(), mng, viewEntityTemp);
                    }
                }

                return new SysCustomView { ViewName = GetViewName(mPrefix, customViewName), Sql = string.Format("Select * from [{0}] ", GetViewName(mPrefix, customViewName)), OrderBy = orderBy };
            }
            else
            {
                if (!onlyConfiguration)
                {
                    var viewEntityTemp = db.ExecuteRead<SysCustomViewEntity>(sql, new DataParameter(nameof(SysCustomViewEntity.ViewName), DataType.String, GetViewNameByUser(mPrefix, customViewName)));

                    if (viewEntityTemp == null)
                    {
                        CreateSqlView(new SysCustomViewEntity { State = EntityState.Added, ViewName = GetViewNameByUser(mPrefix, customViewName), HashCode = decodedSql.GetHashCode() }, mng);
                    }
                    else
                    {
                        sqlViewName = GetViewNameByUser(mPrefix, customViewName);
                        CheckSqlHashCodeAndReCreate(db, sqlViewName, decodedSql.GetHashCode(), mng, viewEntityTemp);
                    }
                }

                // Per-user views embed the current user in the name. For example, prefix "P", user
                // "a.b" and name "Orders" give "P_a_b_Orders".
                return new SysCustomView { ViewName = GetViewNameByUser(mPrefix, customViewName), Sql = string.Format("Select * from [{0}] ", GetViewNameByUser(mPrefix, customViewName)), OrderBy = orderBy };
            }
        }

        /// <summary>
        /// Drops and recreates the view only when the stored hash differs from the hash of the
        /// current decoded SQL. The new row stores the new hash.
        /// </summary>
        private void CheckSqlHashCodeAndReCreate(DataDB db, string sqlViewName, int hashCode, SqlSelectHelper sqlSelectHelper, SysCustomViewEntity viewEntity)
        {
            // sql modificata
            if (viewEntity.HashCode != hashCode)
            {
                DropAndCreateSqlView(new SysCustomViewEntity { State = EntityState.Modified, ViewName = sqlViewName, HashCode = hashCode }, sqlSelectHelper);
            }
        }

        private string DecodeSQL(DataDB db, string sql)
        {
            SQLFormulasManager formulasManager = new SQLFormulasManager(sql);

            return formulasManager.DecodeSQL(db.DBType, UserContext.Current);
        }

        /// <summary>
        /// For example, "P" and "Orders" give "P_Orders".
        /// </summary>
        private string GetViewName(string prefix, string itemName)
        {
            return prefix + "_" + itemName;
        }

        private string GetViewNameByUser(string prefix, string itemName)
        {
            return prefix + "_" + UserContext.Current.User.Replace(".", "_") + "_" + itemName;
        }

        /// <summary>
        /// Creates the view and records its row in one transaction, on a connection of its own. If
        /// the name already exists (error 2714 mentioning this view), it rolls back, drops the view
        /// and its row, and calls itself again.
        /// </summary>
        private void CreateSqlView(SysCustomViewEntity listEntity, SqlSelectHelper sqlSelectHelper)
        {
            var db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                db.BeginTransaction();

                db.ExecuteCommand(string.Format("create view [{0}] as {1}", listEntity.ViewName, sqlSelectHelper.Sql));
                // State is set to Added on every call, because an earlier DropSqlView on the same
                // entity leaves it marked Deleted.
                listEntity.State = EntityState.Added;
                this.UpdateSysCustomViews(db, listEntity);
                db.CommitTransaction();
            }
            catch (Exception ex)
            {
                if (db.IsTranctionActive)
                {
                    db.RollbackTransaction();
                }

                SqlException sqlEx = ex as SqlException;

                if (sqlEx != null)
                {
                    const int ER_SQL_ALERY_EXISTS = 2714;
                    var err = sqlEx.Errors.OfType<SqlError>().FirstOrDefault(a => a.Number == ER_SQL_ALERY_EXISTS);

                    // Gestione view già esistente
                    if (err != null && err.Message.ToLower().Contains(listEntity.ViewName.ToLower()))
                    {
                        // The connection is closed before dropping, because DropSqlView and the
                        // recursive create each open their own connection.
                        if (db.IsConnectionOpened)
                        {
                            db.Close();
                        }

                        this.DropSqlView(listEntity);

                        this.CreateSqlView(listEntity, sqlSelectHelper);
                        return;
                    }
                }

                throw;
            }
            finally
            {
                if (db.IsConnectionOpened)
                {
                    db.Close();
                }
            }
        }

        /// <summary>
        /// Callers set the entity's State just before this call and run it inside their own open
        /// transaction.
        /// </summary>
        private void UpdateSysCustomViews(DataDB db, SysCustomViewEntity viewEntity)
        {
            db.ExecuteUpdate(viewEntity, "select * from SysCustomViews");
        }

        private void DropAndCreateSqlView(SysCustomViewEntity viewEntity, SqlSelectHelper sqlMng)
        {
            this.DropSqlView(viewEntity);
            this.CreateSqlView(viewEntity, sqlMng);
        }

        /// <summary>
        /// IF EXISTS makes the DROP a no-op when the view is missing. The entity is still marked
        /// Deleted and written, so the tracking row is removed either way.
        /// </summary>
        private void DropSqlView(SysCustomViewEntity viewEntity)
        {
            var db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                db.BeginTransaction();

                db.ExecuteCommand(string.Format(@"
IF  EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[{0}]'))
BEGIN
 DROP VIEW [{0}]
END
", viewEntity.ViewName));

                viewEntity.State = EntityState.Deleted;

                this.UpdateSysCustomViews(db, viewEntity);
                db.CommitTransaction();
            }
            catch (Exception)
            {
                if (db.IsTranctionActive)
                {
                    db.RollbackTransaction();
                }

                throw;
            }
            finally
            {
                if (db.IsConnectionOpened)
                {
                    db.Close();
                }
            }
        }
    }

    /// <summary>
    /// Returned to callers. Sql selects everything from the view, OrderBy holds the clause taken
    /// off the original query, and Columns is filled only by GetSqlViewWithFilter.
    /// </summary>
    public class SysCustomView
    {
        public string ViewName { get; set; }
        public List<string> Columns { get; set; }
        public string Sql { get; set; } = string.Empty;
        public string OrderBy { get; set; } = string.Empty;
    }

    /// <summary>
    /// One row of SysCustomViews: the view name, the hash of the decoded SQL it was built from, and
    /// the last write time, which defaults to the moment of construction.
    /// </summary>
    public class SysCustomViewEntity : AbstractUpdatableEntity
    {
        [Column(Name = "ViewName")]
        public string ViewName { get; set; }

        [Column(Name = "HashCode")]
        public int HashCode { get; set; }

        [Column(Name = "LastWriteDate")]
		public DateTime LastWriteDate { get; set; }

		public SysCustomViewEntity()
        {
			LastWriteDate = DateTime.Now;
		}
	}
}
