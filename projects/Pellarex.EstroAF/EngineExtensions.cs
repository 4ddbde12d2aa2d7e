/*
 * Extension methods that sum selected columns of paged data sources and store the results as
 * totals, plus a helper that returns the deleted items of an observable list. Each SetTotal
 * overload builds one SUM query from a comma-separated property list and turns the source's
 * filters into a WHERE clause. ReadTotals then runs that query and appends one total per property.
 * The AbstractPagedData overload checks the runtime type and passes the call to the TempTable or
 * PagedData overload.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public static class EngineExtensions
    {
        public static void SetTotal(this TempTable instance, string properties)
        {
            // Each entry is aliased by its property name, so "Amount, Qty" yields "SUM(col) as
            // Amount" and "SUM(col) as Qty", which ReadTotals later reads back by property.
            var propertyArray = GetPropertiesArray(properties, instance);
            var sb = new StringBuilder(@"SELECT ");
            sb.Append(string.Join(",", propertyArray.Select(a => string.Format("SUM({0}) as {1} ", a.Column, a.Property)).ToArray()));
            sb.AppendFormat(@"FROM {0} ", instance.TableName);
            DataParameters parameters = null;
            // The filters are cloned before they are converted; when there are no filters,
            // parameters stays null and ReadTotals gets null.
            if (((IPagedData)instance)?.Filters != null && ((IPagedData)instance).Filters.Count > 0)
            {
                parameters = (DataParameters)((IPagedData)instance).Filters.Clone();
                var whereStatement = DataParametersConverter.ToDbWhereStatement(parameters);

                if (!string.IsNullOrEmpty(whereStatement))
                    sb.AppendFormat("WHERE " + whereStatement, new object[] { });
            }
            ReadTotals(instance, propertyArray, sb.ToString(), parameters);
            sb.Clear();
        }

        public static void SetTotal(this PagedData instance, string properties)
        {
            List<ResolvedName> propertyArray = GetPropertiesArray(properties, instance);
            // The engine's configured SQL for this name supplies the FROM and WHERE, so the totals
            // cover the same rows as the paged query.
            var config = AppConfig.GetEngineSqlConfig(instance.Name);

            var sqlManager = new SqlSelectHelper(config.Sql);
            // Each resolved column is mapped through the configured SELECT to the field expression
            // behind that alias, because an alias cannot be summed directly.
            var aliasProperties = propertyArray.Select(a => new { Property = a.Property, Alias = sqlManager.GetFieldNameFromAlias(a.Column) });

            var sb = new StringBuilder(@"SELECT ");
            sb.Append(string.Join(",", aliasProperties.Select(a => string.Format("SUM({0}) as {1} ", a.Alias, a.Property)).ToArray()));
            sb.AppendFormat(@"FROM {0} ", sqlManager.From);
            DataParameters parameters = null;
            if (((IPagedData)instance)?.Filters != null && ((IPagedData)instance).Filters.Count > 0)
            {
                parameters = (DataParameters)((IPagedData)instance).Filters.Clone();
                string whereStatement = DataParametersConverter.ToDbWhereStatement(parameters);

                if (!string.IsNullOrEmpty(whereStatement))
                {
                    // Filter conditions are used alone when the configured WHERE is empty;
                    // otherwise they are appended as "existing AND (filters)".
                    if (string.IsNullOrEmpty(sqlManager.Where))
                        sqlManager.Where = whereStatement;
                    else
                        sqlManager.Where += " AND (" + whereStatement + ")";
                }
            }

            if (!string.IsNullOrEmpty(sqlManager.Where))
                sb.AppendFormat("WHERE {0} ", sqlManager.Where);

            ReadTotals(instance, propertyArray, sb.ToString(), parameters);
            sb.Clear();
        }

        public static void SetTotal(this AbstractPagedData instance, string properties)
        {
            // Both type checks run one after the other, and an instance that is neither a
            // TempTable nor a PagedData gets no totals.
            TempTable tempTable = instance as TempTable;
            if (tempTable != null)
                SetTotal(tempTable, properties);

            PagedData pagedData = instance as PagedData;
            if (pagedData != null)
                SetTotal(pagedData, properties);
        }

        private static List<ResolvedName> GetPropertiesArray(string properties, IPagedData pagedData)
        {
            var input = properties.Split(new[] { ',' });
            input = input.Select(a => a.Trim()).ToArray();

            // With a DataTable, property names are used as column names unchanged. Otherwise, a
            // ColumnAttribute on the row type's property supplies the column name, and the
            // property name is the fallback.
            if(pagedData.DataTable != null)
            {
                return input.Select(a => new ResolvedName{ Property = a, Column = a}).ToList();
            }
            else 
            {
                Type type = pagedData.Data.GetRowType();

                return input.Select(a =>{
                    var column = ReflectionHelper.GetAttributeByProperty<ColumnAttribute>(type, a);
                    if(column == null){
                        return new ResolvedName{ Property = a, Column = a};
                    }else{
                        return new ResolvedName{ Property = a, Column = column.Name};
                    }
                    
                }).ToList();
            }           
        }

        private static void ReadTotals(IPagedDataTotal pagedData, List<ResolvedName> properties, string sql, DataParameters parameters = null)
        {
            var db = DataDBFactory.DBCreate();
            DataTable rs = new DataTable();
            db.ExecuteRead(rs, sql, parameters);
            // Totals are added only when exactly one row comes back. A DBNull sum, such as SUM
            // over no matching rows, is recorded as zero.
            if(rs.Rows.Count == 1)
            {
                foreach( var p in properties )
                {
                    if(rs.Rows[0][p.Property] == System.DBNull.Value)
                    {
                        pagedData.Totals.Add( new PagedDataTotal() {  Property = p.Property, Value = decimal.Zero} );
                    }
                    else
                    {
                        pagedData.Totals.Add( new PagedDataTotal() {  Property = p.Property, Value = rs.Rows[0][p.Property].ToType<decimal>() } );
                    }
                    
                }
                    
            }
        }

        /// <summary>
        /// The list is viewed through IListTrackingDelete, and any deleted entries that are not of
        /// type T are dropped by OfType.
        /// </summary>
        public static List<T> GetDeleted<T>(this ObservableList<T> instance) where T : class
        {
            return ((IListTrackingDelete)instance).GetDeleted().OfType<T>().ToList();
        }

    }
}
