using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// One page read by PagerEngine or TempTableEngine, as IPagedData.SetPagerResult applies it:
    /// either an entity list (Data) or a DataTable, the page bounds and counts, and optionally
    /// column totals and the ResultEntity of the operation that produced the page. Every counter
    /// starts at -1, which SetPagerResult reads as "keep the current value".
    /// </summary>
    public class PagerResult
    {
        public PagerResult()
        {
            Page = -1;
            Pages = -1;
            Records = -1;
            SelectedRecords = -1;
            UpperBound = -1;
            LowerBound = -1;
        }

        /// <summary>
        /// The page as a typed list (ObservableList&lt;T&gt;); null when the page is a DataTable.
        /// </summary>
        public IList Data { get; set; }

        public DataTable DataTable { get; set; }

        public int Page { get; set; }

        public int Pages { get; set; }

        public int Records { get; set; }

        public int SelectedRecords { get; set; }

        public int UpperBound { get; set; }

        public int LowerBound { get; set; }

        public List<PagedDataTotal> Totals { get; set; }

        public ResultEntity ResultEntity { get; set; }
    }
}
