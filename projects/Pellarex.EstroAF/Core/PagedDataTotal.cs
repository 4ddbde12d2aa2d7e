using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// The sum of one column over all the rows of a paged query (see PagerEngine.ReadTotal). Value
    /// raises PropertyChanged, so a total kept up to date while rows are edited refreshes its row.
    /// </summary>
    [DataContract]
    public class PagedDataTotal : INotifyPropertyChanged
    {
        private string mProperty;
        private decimal mValue;

        [DataMember]
        public string Property
        {
            get { return mProperty; }
            set
            {
                if (mProperty != value)
                {
                    mProperty = value;
                    OnPropertyChanged("Property");
                }
            }
        }

        [DataMember]
        public decimal Value
        {
            get { return mValue; }
            set
            {
                if (mValue != value)
                {
                    mValue = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
