/*
 * A local temp table that tracks whether it has been loaded. The flag is set through ILazyData and
 * is read-only through the public Loaded property. The constructor sets only the name and an empty
 * observable data list, leaving pages, filters and table name untouched.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Eredita da <see cref="AbstractPagedData"/> per la temp table locali
    /// </summary>
    [DataContract]
    public class LazyTempTable 
        : AbstractPagedData, ILazyData
    {
        [DataMember]
        private bool mIsLoaded;

        public LazyTempTable(string name)
            : base()
        {
            iThis.Name = name;
            iThis.Data = new ObservableList<object>();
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
        protected override IPagedDataType GetPagedDataType()
        {
            return IPagedDataType.LazyTempTable;
        }

        public new bool Loaded
        {
            get { return mIsLoaded; }
        }
    }
}
