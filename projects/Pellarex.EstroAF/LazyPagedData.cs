/*
 * A paged data set that tracks whether it has been loaded. The flag can be set only through
 * ILazyData; the public Loaded property is read-only. The constructor fills the base members
 * through iThis and starts with one page, an empty observable data list and no totals. The
 * one-argument form passes null for the table name and filters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Eredita da <see cref="AbstractPagedData"/> per i lazy data
    /// </summary>
    [DataContract]
    public class LazyPagedData
        : AbstractPagedData, ILazyData
    {
        [DataMember]
        private bool mIsLoaded;

        public LazyPagedData(string name) : this(name, null, null) {
        }

        public LazyPagedData(string name, string tableName, DataParameters filters)
            : base()
        {
            iThis.Pages = 1;
            iThis.Name = name;
            iThis.Filters = filters;
            iThis.TableName = tableName;
            iThis.Data = new ObservableList<object>();
            mTotals = new List<PagedDataTotal>();
        }

        bool ILazyData.Loaded
        {
            get
            {
                return mIsLoaded;
            }
            set
            {
                mIsLoaded = value;
            }
        }
        public new bool Loaded
        {
            get { return mIsLoaded; }
        }

        protected override IPagedDataType GetPagedDataType()
        {
            return IPagedDataType.LazyPagedData;
        }
    }
}
