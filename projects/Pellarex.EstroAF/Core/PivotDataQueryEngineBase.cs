/*
 * Pivot query engine: Read turns the PivotDataQueryConfig held in Config into a
 * PivotDataQueryEntity with filters and default layout, and ExecuteAction("Refresh") turns the
 * filters of the current Entity into DataParameters, runs the configured SQL with them as a WHERE
 * clause and returns the serialized DataTable. Config must be assigned before Read or Refresh, and
 * Entity before Refresh. The SQL is looked up under "PIQRY#" plus the config item name, while the
 * result is keyed by "PIQRY#" plus Entity.ItemName. Templates can also be loaded into a fresh
 * entity by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;

namespace Pellarex.EstroAF.Core
{
    public class PivotDataQueryEngineBase : PagedDataSupportBase
    {
        private PivotDataQueryConfig mConfig;

        protected PivotDataQueryEngineBase(string itemName)
            : base(itemName)
        {
            mDoNotReadFirstPagePolicy = true;
        }

        internal PivotDataQueryConfig Config
        {
            get { return mConfig; }
            set { mConfig = value; }
        }

        public PivotDataQueryEntity Entity { get; set; }

        public PivotDataQueryEntity Read()
        {
            PivotDataQueryEntity entity = new PivotDataQueryEntity()
            {
                ItemName = mConfig.ItemName,
            };

            // Each configured filter becomes one entity filter, in config order.
            mConfig.Filters.ForEach(a =>
            {
                entity.Filters.Add(ToDataQueryFilterEntity(a));
            });

            SysCustomViewDAL dal = new SysCustomViewDAL("PIQRY");
            dal.GetSqlView(mConfig.ItemName, mConfig.Sql, false);
            if (mConfig.DefaultSetting != null)
            {
                entity.DefaultSettingXml = mConfig.DefaultSetting.SettingXml;
                entity.LayoutName = mConfig.DefaultSetting.LayoutName;
            }

            return entity;
        }

        private DataQueryFilterEntity ToDataQueryFilterEntity(DataQueryFilter filter)
        {
            DataQueryFilterEntity result = new DataQueryFilterEntity()
            {
                FieldName = filter.ColumnName,
                FilterType = filter.Type
            };
            // Multiple-selection filters always compare with In; any other filter gets its
            // operator from its data type.
            result.Operator = filter.Type == DataQueryFilterType.MultipleSelection
                ? Operator.In
                : GetOperator(filter.DataType);

            result.ViewName = filter.ViewName;
            result.DataType = filter.DataType;
            // Defaults are applied first and the state is then forced to Unchanged, so the new
            // filter is not seen as edited.
            result.ResetToDefaultValues();
            result.State = EntityState.Unchanged;
            return result;
        }

        private Operator GetOperator(DataType dataType)
        {
            // Boolean compares with Equal, Int and Date with LessEqual, and every other type, such
            // as text, with Like.
            switch (dataType)
            {
                case DataType.Boolean:
                    return Operator.Equal;
                case DataType.Int:
                case DataType.Date:
                    return Operator.LessEqual;
                default:
                    return Operator.Like;
            }
        }

        public virtual ResultEntity ExecuteAction(String actionName)
        {
            ResultEntity result = new ResultEntity();
            // Only "Refresh" is handled; any other action name returns an empty ResultEntity.
            if (actionName == "Refresh")
            {
                DataParameters filters = CollectFilters();
                // For a config item named "Sales" the SQL is read from the entry "PIQRY#Sales".
                String data = SerializeHelper.DataContractSerialize(CreateDataTable("PIQRY#" + mConfig.ItemName, filters));
                result.Data.Add("PIQRY#" + Entity.ItemName, data);
            }
            return result;
        }

        private DataTable CreateDataTable(String sqlName, DataParameters filters)
        {
            String sql = AppConfig.GetEngineSqlConfig(sqlName).Sql;

            // With no active filters the configured SQL runs unchanged; otherwise " where " and
            // the filter text are appended, so the configured SQL must accept a WHERE clause at
            // its end.
            if (filters.Count > 0)
            {
                String filter = DataParametersConverter.ToDbWhereStatement(filters);
                sql = sql + " where " + filter;
            }

            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            db.ExecuteRead(table, sql, filters);

            return table;
        }

        private void AddIfNotEmpty(List<String> names, String name)
        {
            if (!String.IsNullOrEmpty(name))
            {
                names.Add(name);
            }
        }

        private DataParameters CollectFilters()
        {
            DataParameters result = new DataParameters();

            // Filters are grouped by field so that a counter per field gives unique parameter
            // names: two active filters on "Date" become "Date0" and "Date1". The counter moves
            // only when a parameter is added.
            var groupedFilters = Entity.Filters.GroupBy(a => a.FieldName);
            foreach (var groupedFilter in groupedFilters)
            {
                int i = 0;
                foreach (var item in groupedFilter)
                {
                    // Between passes Value and OtherValue as a pair; any other non-multiple filter
                    // becomes a parameter only when its value differs, as text, from the default
                    // for its data type.
                    if (item.Operator == Operator.Between)
                    {
                        result.Add(new DataParameter(item.FieldName + (i++).ToString(), item.FieldName, null, item.DataType, Operator.Between, new object[] { item.Value, item.OtherValue }));
                    }
                    else if (item.FilterType == DataQueryFilterType.MultipleSelection)
                    {
                        // Only a non-empty string counts as a selection; it is split on commas
                        // with empty parts dropped, so "A,,B" gives the values A and B.
                        if (item.Value is String && !(String.IsNullOrEmpty((String)item.Value)))
                        {
                            result.Add(new DataParameter(item.FieldName + (i++).ToString(), item.FieldName, null, item.DataType, Operator.In, ((String)item.Value).Split(new char[] { ',' }
                                    , StringSplitOptions.RemoveEmptyEntries)));
                        }
                    }
                    else if (Convert.ToString(DBHelper.GetDefaultValue(item.DataType)) != Convert.ToString(item.Value))
                    {
                        // Assegno solo filtri effettivamente diversi dal valore di default
                        result.Add(new DataParameter(item.FieldName + (i++).ToString(), item.FieldName, null, item.DataType, item.Operator, item.Value));
                    }
                }
            }

            return result;
        }

        public PivotDataQueryEntity ExecuteReadFromTemplate(string templateName)
        {
            return ReadFromTemplate(templateName);
        }

        private PivotDataQueryEntity ReadFromTemplate(string templateName)
        {
            PivotDataQueryEntity entity = new PivotDataQueryEntity();
            TemplateEngine engine = new TemplateEngine();

            // The template is looked up by DataQuery type, the engine's item name and the given
            // name; when none is found the empty entity is returned.
            TemplateEntity template = engine.Read(TemplateType.DataQuery, mItemName, templateName);
            if (template != null)
            {
                ((ITemplateEntity)entity).CopyFrom(template);
            }
            return entity;
        }
    }
}
