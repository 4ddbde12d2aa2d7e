/*
 * Holds a modal dialog's state for picking groups: the candidate DisposableGroup list and the
 * selection kept as one string. Setters raise changing and changed notifications around the
 * assignment, and only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(DisposableGroup))]
    public class ChooseGroupEntity : AbstractModalEntity
    {
        private ObservableList<DisposableGroup> mAvailableGroups;
        [DataMember]
        public ObservableList<DisposableGroup> AvailableGroups
        {
            get { return mAvailableGroups; }
            set
            {
                if (mAvailableGroups != value)
                {
                    RaiseNotifyPropertyChanging("AvailableGroups");
                    mAvailableGroups = value;
                    RaiseNotifyPropertyChanged("AvailableGroups");
                }
            }
        }

        public ChooseGroupEntity()
        {
            // An empty list at construction keeps AvailableGroups non-null for binding.
            this.AvailableGroups = new ObservableList<DisposableGroup>();
        }

        /// <summary>
        /// The selection is a single string, even though each list item has its own IsSelected
        /// column.
        /// </summary>
        private string mSelectedGroups;
        [DataMember]
        public string SelectedGroups
        {
            get { return mSelectedGroups; }
            set
            {
                if (mSelectedGroups != value)
                {
                    RaiseNotifyPropertyChanging("SelectedGroups");
                    mSelectedGroups = value;
                    RaiseNotifyPropertyChanged("SelectedGroups");
                }
            }
        }
    }
}
