/*
 * Fills a value-selector entity with the first page of rows plus the metadata needed to show and
 * key them. The request parameters choose the data source: a code view named by ViewName, or else
 * a data list named by ItemName and ListName, whose remaining parameters become filters. Both
 * paths go through CreatePagedData, which looks up the SQL by a composed name and runs the pager
 * for page one.
 */
using System.Linq;
using System.Xml.Serialization;

namespace Pellarex.EstroAF.Engines
{
    public class DataQueryValueSelectorEngine : ModalEngineBase
    {

        protected DataQueryValueSelectorEngine(string itemName) : base(itemName) { }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The cast requires the base read to produce a DataQueryValueSelectorEntity. When no
            // source parameters are present, this entity is returned without values.
            var ret = (DataQueryValueSelectorEntity)base.Read(param);
            var viewName = param.Parameters["ViewName"]?.Value as string;
            if (!string.IsNullOrEmpty(viewName))
            {
                // For ViewName 'Items' the SQL config key is 'CODE#Items', and no filters are
                // applied.
                ret.Values = this.CreatePagedData("CODE#" + viewName, new DataParameters());
                var cfg = AppConfig.GetCodeConfig(viewName);
                ret.Description = cfg.Description;
                ret.UniqueKey = cfg.UniqueKey.SearchField;
                ret.UniqueKeyDataType = cfg.UniqueKey.DataType;
                ret.ColumnDefinitions = cfg.UniqueKey.ColumnDefinitions;
            }
            else
            {
                var itemName = param.Parameters["ItemName"]?.Value as string;
                var listName = param.Parameters["ListName"]?.Value as string;
                if (!string.IsNullOrEmpty(itemName) && !string.IsNullOrEmpty(listName))
                {
                    var cfg = AppConfig.GetDataListConfig(itemName).Views[listName];
                    var cardCfg = AppConfig.GetCardConfig(itemName);

                    var filters = new DataParameters();
                    // Every parameter except the two that pick the list is forwarded as a filter
                    // to the list query.
                    foreach (var item in param.Parameters.OfType<DataParameter>().Where(a => a.Name != "ItemName" && a.Name != "ListName"))
                    {
                        filters.Add(item);
                    }

                    // For item 'Orders' and list 'Open' the key becomes 'DL#Orders#Open'.
                    ret.Values = this.CreatePagedData("DL#" + itemName + "#" + listName, filters);
                    ret.Description = cfg.Description;
                    ret.UniqueKey = cfg.PrimaryKeyColumn;
                    // The key type follows the card config: Int when its primary key is numeric,
                    // String otherwise.
                    ret.UniqueKeyDataType = cardCfg.IsPrimaryKeyNumeric ? DataType.Int : DataType.String;
                    ret.ColumnDefinitions = cfg.ColumnDefinitions;
                }
            }
            return ret;
        }

        protected PagedData CreatePagedData(string sqlName, DataParameters filters)
        {
            var info = AppConfig.GetEngineSqlConfig(sqlName);
            var orderBy = info.OrderBy;
            // Without a configured order the pager sorts by the primary key; for example, table
            // Orders with key Id gives 'Orders.Id'.
            if (string.IsNullOrEmpty(orderBy)) orderBy = info.TableName + "." + info.PrimaryKeyName;
            var engine = new PagerEngine(info.Sql, info.PrimaryKeyName, orderBy);
            var pagerResult = engine.GetPageCore(1, filters, true);
            // The PagedData keeps the SQL name, table and filters together with the first-page
            // result that is set on it below.
            PagedData ret = new PagedData(sqlName, info.TableName, filters);
            ((Pellarex.EstroAF.Core.IPagedData)ret).SetPagerResult(pagerResult);
            return ret;
        }


    }
}
