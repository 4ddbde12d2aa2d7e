/*
 * Runs a configured data query: it turns configured filters into filter entities, turns the user's
 * filter values into query parameters, and returns the first page of results, optionally with
 * column totals. It can also fetch the detail rows for one item by its primary key. Config must be
 * assigned before GetItemDetail, Read, ExecuteAction or GetSqlView, because they read it without a
 * null check. Entity must hold the user's filters before a "Refresh" action, because
 * CollectFilters reads them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;

namespace Pellarex.EstroAF.Core
{
    public class DataQueryEngineBase: PagedDataSupportBase
    {
        private DataQueryConfig mConfig;

        protected DataQueryEngineBase(string itemName)
            : base(itemName)
        {
            mDoNotReadFirstPagePolicy = true;
        }

        internal DataQueryConfig Config
        {
            get => mConfig;
            set => mConfig = value;
        }

        public DataQueryEntity Entity { get; set; }

        /// <summary>
        /// Runs two queries. The first is the configured Sql, narrowed to the given key. If it
        /// returns exactly one row, SqlDetail is run with parameters taken from that row's columns.
        /// pkValue must not be null, because its runtime type picks the key parameter's database
        /// type.
        /// </summary>
        public DataTable GetItemDetail(object pkValue)
        {
            string whereClause = null;
            var db = DataDBFactory.DBCreate();
            var result = new DataTable();

            // With a configured table name the key is qualified, e.g. Orders.Id = @PkValue;
            // otherwise it is plain Id = @PkValue.
            if (string.IsNullOrEmpty(mConfig.TableName))
            {
                whereClause = $"{mConfig.PrimaryKey} = @PkValue";
            }
            else
            {
                whereClause = $"{mConfig.TableName}.{mConfig.PrimaryKey} = @PkValue";
            }

            var sql = mConfig.Sql;
            // The search ignores case by lowering a copy of the SQL. It puts the key condition in
            // front of the last existing condition, so "SELECT * FROM T where A=1" becomes "SELECT
            // * FROM T  WHERE Id = @PkValue AND A=1". The pos+6 skips the six characters of "where
            // ".
            var pos = sql.ToLower().LastIndexOf("where ");
            if (pos != -1)
            {
                sql = sql.Substring(0, pos) + " WHERE " + whereClause + " AND " + sql.Substring(pos+6);
            }
            else
            {
                // With no WHERE, the condition goes before ORDER BY so that the ordering stays at
                // the end of the statement; with neither keyword it is appended.
                pos = sql.ToLower().IndexOf("order by ");
                if (pos != -1)
                {
                    sql = sql.Substring(0, pos) + " WHERE " + whereClause + " " + sql.Substring(pos);
                }
                else
                {
                    sql = sql + " WHERE " + whereClause;
                }
            }
            
            db.ExecuteRead(result, sql, new DataParameter("PkValue", DBHelper.GetDbColumnType(pkValue.GetType()), pkValue));
            // With zero rows or several rows, the main query's rows are returned as they are, and
            // SqlDetail is not run.
            if (result.Rows.Count == 1)
            {
                var row = result.Rows[0];
                // The detail query fills a fresh table. The saved row still reaches its own
                // columns through row.Table.
                result = new DataTable();

                var parameters = new DataParameters();
                // Parameter names are letters and underscores only, so "@Code2" yields "Code".
                // Each name that matches a column of the row becomes a parameter with that
                // column's type and value. A name with no matching column is skipped, and a name
                // used twice is added twice.
                var regEx = new Regex("@([_a-zA-Z]+)");
                var matches = regEx.Matches(mConfig.SqlDetail);
                foreach (var match in matches)
                {
                    var paramName = ((Match) match).Value.Replace("@", "");
                    var column = row.Table.Columns[paramName];
                    if (column != null)
                    {
                        parameters.Add(new DataParameter(paramName, DBHelper.GetDbColumnType(column.DataType), row[column]));
                    }
                }
                db.ExecuteRead(result, mConfig.SqlDetail, parameters);
            }
            return result;
        }

        public DataQueryEntity Read()
        {
            // Builds a new entity for the configured item, with one filter entity per configured
            // filter, in configuration order.
            var entity = new DataQueryEntity {ItemName = mConfig.ItemName};
            mConfig.Filters.ForEach(a => entity.Filters.Add(ToDataQueryFilterEntity(a)));

            var dal = new SysCustomViewDAL("QRY");
            dal.GetSqlView(mConfig.ItemName, mConfig.Sql, false);
            return entity;
        }

        private DataQueryFilterEntity ToDataQueryFilterEntity(DataQueryFilter filter)
        {
            // A MultipleSelection filter always gets the In operator, whatever operator is
            // configured for it.
            var entity = new DataQueryFilterEntity
            {
                FieldName = filter.ColumnName, 
                FilterType = filter.Type,
                Operator = filter.Type == DataQueryFilterType.MultipleSelection ? Operator.In : filter.Operator,
                ViewName = filter.ViewName,
                DataType = filter.DataType,
                IsMandatory = filter.IsMandatory
            };
            // The entity is set back to its defaults and then marked Unchanged, so its starting
            // values count as its baseline state.
            entity.ResetToDefaultValues();
            entity.State = EntityState.Unchanged;
            return entity;
        }

        private Operator GetOperator(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.String:
                    return Operator.Like;
                case DataType.Decimal:
                case DataType.Date:
                    return Operator.GreatEqual;
                default:
                    return Operator.Equal;
            }
        }

        /// <summary>
        /// Only the exact name "Refresh" does any work. Any other name returns an empty
        /// ResultEntity.
        /// </summary>
        public virtual ResultEntity ExecuteAction(string actionName)
        {
            var result = new ResultEntity();
            if (actionName == "Refresh")
            {
                var filters = CollectFilters();
                // The "QRY#" prefix plus the item name is the key used to look up the engine's SQL
                // configuration.
                var pd = CreatePagedData("QRY#" + mConfig.ItemName, filters);

                // Up to five non-empty total columns are joined with commas, e.g. "Amount,Tax".
                // When all five are empty, no total is set.
                var totals = new List<string>();
                AddIfNotEmpty(totals, mConfig.ColumnTotal1);
                AddIfNotEmpty(totals, mConfig.ColumnTotal2);
                AddIfNotEmpty(totals, mConfig.ColumnTotal3);
                AddIfNotEmpty(totals, mConfig.ColumnTotal4);
                AddIfNotEmpty(totals, mConfig.ColumnTotal5);
                if (totals.Count > 0)
                {
                    pd.SetTotal(string.Join(",", totals.ToArray()));
                }

                result.Data.Add(pd);
            }
            return result;
        }

        /// <summary>
        /// Loads page 1 of the item's view SQL with the given filters. It orders by the configured
        /// OrderBy, or by the primary key when OrderBy is empty.
        /// </summary>
        private PagedData CreatePagedData(string sqlName, DataParameters filters)
        {
            var engineConfig = AppConfig.GetEngineSqlConfig(sqlName);
            
            var orderBy = engineConfig.OrderBy;
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = engineConfig.PrimaryKeyName;
            }

            if (!string.IsNullOrEmpty(orderBy) && orderBy.Contains("."))
            {
                // Only the last dotted segment is kept, so "T.Amount" becomes "Amount". Split
                // always yields at least one element.
                orderBy = orderBy.Split('.').LastOrDefault();
            }

            var dal = new SysCustomViewDAL("QRY");
            var customView = dal.GetSqlView(mItemName, Config.Sql, false);
            var engine = new PagerEngine(customView.Sql, engineConfig.PrimaryKeyName, orderBy);
            var pr = engine.GetPageCore(1, filters, true);
            var pd = new PagedData(sqlName, engineConfig.TableName, filters);
            ((IPagedData) pd).SetPagerResult(pr);
            // The view SQL is recorded as a custom source only when it differs from the engine's
            // configured SQL.
            if (engineConfig.Sql != customView.Sql)
            {
                pd.SetCustomSource(customView.Sql);
            }
            return pd;
        }

        private void AddIfNotEmpty(List<string> names, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                names.Add(name); 
            }
        }


        /// <summary>
        /// Grouping by field name numbers each field's parameters separately, e.g. Amount0 and
        /// Amount1. The counter rises only when a parameter is actually added. A value that equals
        /// its type's default, compared as text, counts as not set.
        /// </summary>
        private DataParameters CollectFilters()
        {
            var parameters = new DataParameters();
            var filters = Entity.Filters;
            var groups = filters.GroupBy(a => a.FieldName);
            foreach (var filterGroup in groups)
            {
                var idx = 0;
                foreach (var filter in filterGroup)
                {
                    // A range with both bounds null is skipped. For Decimal and Date, one bound
                    // that differs from the default is enough to add the range. For other types,
                    // both bounds must differ from the default.
                    if (filter.Operator == Operator.Between)
                    {
                        if (filter.Value != null || filter.OtherValue != null)
                        {
                            switch (filter.DataType)
                            {
                                case DataType.Decimal:
                                case DataType.Date:
                                    if (Convert.ToString(DBHelper.GetDefaultValue(filter.DataType)) !=
                                        Convert.ToString(filter.Value) ||
                                        Convert.ToString(DBHelper.GetDefaultValue(filter.DataType)) !=
                                        Convert.ToString(filter.OtherValue))
                                    {
                                        parameters.Add(new DataParameter(filter.FieldName + idx++, filter.FieldName,
                                            null, filter.DataType, Operator.Between,
                                            new object[] {filter.Value, filter.OtherValue}));
                                    }
                                    break;
                                default:
                                    if (Convert.ToString(DBHelper.GetDefaultValue(filter.DataType)) !=
                                        Convert.ToString(filter.Value) &&
                                        Convert.ToString(DBHelper.GetDefaultValue(filter.DataType)) !=
                                        Convert.ToString(filter.OtherValue))
                                    {
                                        parameters.Add(new DataParameter(filter.FieldName + idx++, filter.FieldName,
                                            null,
                                            filter.DataType, Operator.Between,
                                            new object[] {filter.Value, filter.OtherValue}));
                                    }
                                    break;
                            }
                        }
                    }
                    else if (filter.FilterType == DataQueryFilterType.MultipleSelection)
                    {
                        // A comma-separated string becomes the list for In, with empty entries
                        // dropped, so "A,,B" gives A and B. A non-string or empty value adds
                        // nothing.
                        if (filter.Value is string s && !string.IsNullOrEmpty(s))
                        {
                            parameters.Add(new DataParameter(filter.FieldName + idx++, filter.FieldName, null, filter.DataType,
                                Operator.In,
                                s.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries)));
                        }
                    }
                    else if (filter.Value != null)
                    {
                        // Like wraps the value in percent signs, so "ab" matches any text that
                        // contains "ab".
                        if (filter.Operator == Operator.Like)
                        {
                            if (Convert.ToString(DBHelper.GetDefaultValue(filter.DataType)) != Convert.ToString(filter.Value))
                            {
                                parameters.Add(new DataParameter(filter.FieldName + idx++, filter.FieldName,
                                    null, filter.DataType, filter.Operator,
                                    string.Format("%{0}%", filter.Value)));
                            }
                        }
                        else
                        {
                            if (Convert.ToString(DBHelper.GetDefaultValue(filter.DataType)) != Convert.ToString(filter.Value))
                            {
                                parameters.Add(new DataParameter(filter.FieldName + idx++, filter.FieldName,
                                    null, filter.DataType, filter.Operator,
                                    filter.Value));
                            }
                        }
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Returns the view SQL stored for the configured item, built from the configured Sql.
        /// </summary>
        public string GetSqlView()
        {
            var dal = new SysCustomViewDAL("QRY");
            return dal.GetSqlView(mConfig.ItemName, mConfig.Sql, false).Sql;
        }

        public DataQueryEntity ExecuteReadFromTemplate(string templateName)
        {
            return ReadFromTemplate(templateName);
        }

        private DataQueryEntity ReadFromTemplate(string templateName)
        {
            var entity = new DataQueryEntity();
            var templateEngine = new TemplateEngine();
            // Looks the template up by the DataQuery type, the base item name and the given name.
            // If none is found, an empty entity is returned. Config is not needed here.
            var template = templateEngine.Read(TemplateType.DataQuery, mItemName, templateName);
            if (template != null)
            {
                ((ITemplateEntity) entity).CopyFrom(template);
            }
            return entity;
        }

    }
}
