/*
 * Concrete paged data set: the constructor starts at one page with name, table name, filters and
 * an empty totals list, and the override tells the base class its type is PagedData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
using Newtonsoft.Json;


using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
	public class PagedData : AbstractPagedData
	{
        public PagedData(string name, string tableName, DataParameters filters)
        {
            iThis.Pages = 1;
            iThis.Name = name;
            iThis.Filters = filters;
            iThis.TableName = tableName;
            mTotals = new List<PagedDataTotal>();
        }

        protected override IPagedDataType GetPagedDataType()
        {
            return IPagedDataType.PagedData;
        }
    }
}
