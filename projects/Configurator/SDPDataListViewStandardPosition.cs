/*
 * Pairs a list name with a position number. Both setters notify only when the value changes, and
 * neither property carries an ES.Column mapping, unlike the other column-mapped entities here.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class SDPDataListViewStandardPosition : ES.AbstractUpdatableEntity
    {
        private string mListName;
        private int mPosition;

        [DataMember()]
        public string ListName
        {
            get
            {
                return mListName;
            }
            set
            {
                if (mListName != value)
                {
                    RaiseNotifyPropertyChanging("ListName");
                    mListName = value;
                    RaiseNotifyPropertyChanged("ListName");
                }
            }
        }

        /// <summary>
        /// Compared with !=, so assigning the same position again raises no notifications. No range
        /// is enforced here, so zero and negative values are accepted.
        /// </summary>
        [DataMember()]
        public int Position
        {
            get
            {
                return mPosition;
            }
            set
            {
                if (mPosition != value)
                {
                    RaiseNotifyPropertyChanging("Position");
                    mPosition = value;
                    RaiseNotifyPropertyChanged("Position");
                }
            }
        }
    }
}
