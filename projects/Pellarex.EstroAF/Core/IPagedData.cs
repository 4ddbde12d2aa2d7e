/*
 * Describes a paged data set that can be enumerated, bound as a list source and raises
 * property-change notifications. Rows come as an IList or a DataTable, alongside page counts,
 * record totals, bounds, ordering, current and last-used filters and selection state;
 * SetPagerResult loads a PagerResult into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Pellarex.EstroAF.Core
{
    public interface IPagedData : IListSource, IEnumerable, INotifyPropertyChanged
    {
        int Pages { get; set; }
        string Name { get; set; }
        string TableName { get; set; }
        IList Data { get; set; }
        DataTable DataTable { get; set; }

        bool IsEmpty { get; }

        int RecordInPage { get; }

        int Records { get; set; }

        int SelectedRecords { get; set; }

        int UpperBound { get; set; }

        int LowerBound { get; set; }

        string OrderBy { get; set; }

        IPagedDataType PagedDataType { get; }

        void SetPagerResult(PagerResult result);

        Type ListItemType { get; }

        TempTableColumnIsSelected TotalIsSelectedState { get; }

        int Page { get; set; }

        DataParameters Filters { get; set; }

        bool IsToUpdate { get; }

        string CustomSource { get; set; }

        DataParameters LastUsedFilters { get; set; }

        bool KeepControlState { get; set; }
    }
}
