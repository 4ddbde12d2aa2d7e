/*
 * Bindable pair of a property name and a DynamicDateValues value, both serialized as data-contract
 * members.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DynamicDateValue : AbstractBindableEntity
    {
        private string mProperty;
        private DynamicDateValues mValue;

        [DataMember]
        public string Property
        {
            get
            {
                return mProperty;
            }
            set
            {
                // Assigning an equal value does nothing, so no notifications fire; otherwise
                // "changing" is raised before the store and "changed" after it.
                if (mProperty != value)
                {
                    RaiseNotifyPropertyChanging("Property");
                    mProperty = value;
                    RaiseNotifyPropertyChanged("Property");
                }
            }
        }

        [DataMember]
        public DynamicDateValues Value
        {
            get
            {
                return mValue;
            }
            set
            {
                // Same rule as Property: notifications fire only when the value actually differs.
                if (mValue != value)
                {
                    RaiseNotifyPropertyChanging("Value");
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        
    }
}
