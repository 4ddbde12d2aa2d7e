/*
 * Stores a named script body as a change-notifying entity. Each setter, only when the new value
 * differs, raises the changing notification, stores the value and raises the changed notification.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class ModuleVBScriptEntity : AbstractUpdatableEntity
    {
        string mName;
        string mBody;

        [DataMember]
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        [DataMember]
        public string Body
        {
            get
            {
                return mBody;
            }
            set
            {
                // Strings are compared with ordinal equality, so a body that differs only in case
                // or whitespace still counts as a change.
                if (mBody != value)
                {
                    RaiseNotifyPropertyChanging("Body");
                    mBody = value;
                    RaiseNotifyPropertyChanged("Body");
                }
            }
        }
    }
}
