/*
 * Describes one database source row with its name, description and selection state, and Column
 * attributes map each property to a column of the same name. Each setter notifies before and after
 * the assignment and does nothing when the value is unchanged.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class DisposableDB : AbstractUpdatableEntity
    {
        private string mDBSource;
        [DataMember]
        [Column(Name = "DBSource")]
        public string DBSource
        {
            get { return mDBSource; }
            set
            {
                if (mDBSource != value)
                {
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }

        /// <summary>
        /// Description is a separate column from DBSource, so the two are serialized and mapped
        /// independently.
        /// </summary>
        private string mDescription;
        [DataMember]
        [Column(Name = "Description")]
        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// IsSelected holds a TempTableColumnIsSelected value, so assigning an equal value raises
        /// no notification.
        /// </summary>
        private TempTableColumnIsSelected mIsSelected;
        [DataMember]
        [Column(Name = "IsSelected")]
        public TempTableColumnIsSelected IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    RaiseNotifyPropertyChanging("IsSelected");
                    mIsSelected = value;
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }
    }
}
