/*
 * Holds a modal dialog's state for picking database sources: the candidate DisposableDB list, the
 * selection as a single string, and a header text. Setters follow the order compare, notify
 * changing, assign, notify changed, so listeners see the old value first.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(DisposableDB))]
    public class ChooseDBSourceEntity : AbstractModalEntity
    {
        private ObservableList<DisposableDB> mAvailableDBSources;
        [DataMember]
        public ObservableList<DisposableDB> AvailableDBSources
        {
            get { return mAvailableDBSources; }
            set
            {
                if (mAvailableDBSources != value)
                {
                    RaiseNotifyPropertyChanging("AvailableDBSources");
                    mAvailableDBSources = value;
                    RaiseNotifyPropertyChanged("AvailableDBSources");
                }
            }
        }

        public ChooseDBSourceEntity()
        {
            // Initialized to an empty list so the dialog can bind to it before any sources are
            // loaded.
            this.AvailableDBSources = new ObservableList<DisposableDB>();
        }

        /// <summary>
        /// The selection is one string, not a list, even though each source carries its own
        /// IsSelected column.
        /// </summary>
        private string mSelectedDBSources;
        [DataMember]
        public string SelectedDBSources
        {
            get { return mSelectedDBSources; }
            set
            {
                if (mSelectedDBSources != value)
                {
                    RaiseNotifyPropertyChanging("SelectedDBSources");
                    mSelectedDBSources = value;
                    RaiseNotifyPropertyChanged("SelectedDBSources");
                }
            }
        }

        /// <summary>
        /// HeaderMessage has no DataMember, so it is left out of the serialized contract and lives
        /// only on the local instance.
        /// </summary>
        private TextItem mHeaderMessage;
        public TextItem HeaderMessage
        {
            get { return mHeaderMessage; }
            set
            {
                if (mHeaderMessage != value)
                {
                    RaiseNotifyPropertyChanging("HeaderMessage");
                    mHeaderMessage = value;
                    RaiseNotifyPropertyChanged("HeaderMessage");
                }
            }
        }
    }
}
