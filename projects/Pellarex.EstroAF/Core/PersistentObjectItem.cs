/*
 * A temporary-table row pairing a DataObject text column with an in-memory PersistentObject
 * instance; each setter raises change notifications only when the value actually changes.
 */
namespace Pellarex.EstroAF.Core
{
    public class PersistentObjectItem : AbstractTempTableItem
    {

        [Column(Name = "DataObject")]
        public string DataObject
        {
            get
            {
                return mDataObject;
            }
            set
            {
                if (mDataObject != value)
                {
                    mDataObject = value;
                    RaiseNotifyPropertyChanged("DataObject");
                }
            }
        }

        private string mDataObject;

        public PersistentObject Instance
        {
            get
            {
                return mInstance;
            }
            set
            {
                // Casting to object forces a reference comparison, bypassing any equality operator
                // PersistentObject defines; Instance also raises Changing first, which DataObject
                // does not.
                if ((object)mInstance != (object)value)
                {
                    RaiseNotifyPropertyChanging("Instance");
                    mInstance = value;
                    RaiseNotifyPropertyChanged("Instance");
                }
            }
        }

        private PersistentObject mInstance;
    }
}
