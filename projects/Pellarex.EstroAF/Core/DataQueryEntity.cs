/*
 * Bindable query request and result: an item name, the list of filters to apply and the paged data
 * returned. Filters and Data notify only when the whole object is replaced, compared by reference,
 * not when something inside them changes.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DataQueryEntity : AbstractBindableEntity
    {
        public DataQueryEntity()
        {
            // Filters is set through its setter, so a new entity starts with an empty list and
            // raises the Filters notifications once during construction; Data stays null.
            this.Filters = new ObservableList<DataQueryFilterEntity>();
        }


        [DataMember]
        public string ItemName { get; set; }

        private ObservableList<DataQueryFilterEntity> mFilters;
        [DataMember]
        public ObservableList<DataQueryFilterEntity> Filters 
        {
            get
            {
                return this.mFilters;
            }
            set
            {
                if (this.mFilters != value)
                {
                    this.RaiseNotifyPropertyChanging("Filters"); 
                    this.mFilters = value;
                    this.RaiseNotifyPropertyChanged("Filters");
                }
            }
        }

        private PagedData mData;
        [DataMember]
        public PagedData Data 
        {
            get
            {
                return this.mData;
            }
            set
            {
                if (this.mData != value)
                {
                    this.RaiseNotifyPropertyChanging("Data");
                    this.mData = value;
                    this.RaiseNotifyPropertyChanged("Data");
                }
            }
        }
    }
}
