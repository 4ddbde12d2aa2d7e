/*
 * Holds a DataTable as a bindable entity and raises a "Table" change notification only when a
 * different table instance is assigned.
 */
using System.Data;

namespace Pellarex.EstroAF {
    public class AutoDTItem : AbstractBindableEntity
    {
        DataTable mTable;

        public DataTable Table
        {
            get { return mTable; }
            set
            {
                if (mTable != value)
                {
                    mTable = value;
                    RaiseNotifyPropertyChanged("Table");
                }
            }
        }

    }
}
