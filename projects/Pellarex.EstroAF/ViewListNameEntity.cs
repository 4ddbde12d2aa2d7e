/*
 * Stores a named list and its SQL text as a change-notifying entity. Only when the new value
 * differs does a setter raise the changing notification, store the value and raise the changed
 * notification.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    public class ViewListNameEntity : AbstractUpdatableEntity
    {
        string mListName;
        string mSQL;

        [DataMember]
        public string ListName
        {
            get { return mListName; }
            set
            {
                if (mListName != value)
                {
                    this.RaiseNotifyPropertyChanging("ListName");
                    mListName = value;
                    this.RaiseNotifyPropertyChanged("ListName");
                }
            }
        }

        [DataMember]
        public string SQL
        {
            get { return mSQL; }
            set
            {
                // The SQL text is stored as given, with no parsing or check, and an equal string
                // raises nothing.
                if (mSQL != value)
                {
                    RaiseNotifyPropertyChanging("SQL");
                    mSQL = value;
                    RaiseNotifyPropertyChanged("SQL");
                }
            }
        }
    }
}
