/*
 * Describes one group row with its code, description and selection state; each property maps to a
 * column of the same name and is serialized. Setters raise changing and changed notifications
 * around the assignment, and only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class DisposableGroup : AbstractUpdatableEntity
    {
        /// <summary>
        /// CodGroup holds the group's code column as text.
        /// </summary>
        private string mCodGroup;
        [DataMember]
        [Column(Name = "CodGroup")]
        public string CodGroup
        {
            get { return mCodGroup; }
            set
            {
                if (mCodGroup != value)
                {
                    RaiseNotifyPropertyChanging("CodGroup");
                    mCodGroup = value;
                    RaiseNotifyPropertyChanged("CodGroup");
                }
            }
        }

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
        /// IsSelected holds a TempTableColumnIsSelected value, so setting it to the state it
        /// already has raises nothing.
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
