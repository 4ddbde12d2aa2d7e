/*
 * Holds a modal dialog's state for choosing a database: a list of DataBaseInformation entries to
 * pick from, the chosen database name, and the server, user and password strings. Every property
 * setter does nothing when the value is unchanged. Otherwise it raises the changing notification,
 * stores the value, then raises the changed notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(DataBaseInformation))]
    public class ChooseDataBaseEntity: AbstractModalEntity
    {
        /// <summary>
        /// KnownType on the class lets the serializer resolve the DataBaseInformation items in this
        /// list.
        /// </summary>
        private ObservableList<DataBaseInformation> mAvailableDataBases;
        [DataMember]
        public ObservableList<DataBaseInformation> AvailableDataBases
        {
            get { return mAvailableDataBases; }
            set
            {
                if (mAvailableDataBases != value)
                {
                    RaiseNotifyPropertyChanging("AvailableDataBases");
                    mAvailableDataBases = value;
                    RaiseNotifyPropertyChanged("AvailableDataBases");
                }
            }
        }

        public ChooseDataBaseEntity()
        {
            // Constructed with an empty list, so bindings never see null unless a caller assigns
            // it.
            this.AvailableDataBases = new ObservableList<DataBaseInformation>();
        }

        /// <summary>
        /// Database holds the chosen name as text, kept separate from the list items.
        /// </summary>
        private string mDatabase;
        [DataMember]
        public string Database
        {
            get { return mDatabase; }
            set
            {
                if (mDatabase != value)
                {
                    RaiseNotifyPropertyChanging("Database");
                    mDatabase = value;
                    RaiseNotifyPropertyChanged("Database");
                }
            }
        }

        private string mServer;
        [DataMember]
        public string Server
        {
            get { return mServer; }
            set
            {
                if (mServer != value)
                {
                    RaiseNotifyPropertyChanging("Server");
                    mServer = value;
                    RaiseNotifyPropertyChanged("Server");
                }
            }
        }

        private string mUser;
        [DataMember]
        public string User
        {
            get { return mUser; }
            set
            {
                if (mUser != value)
                {
                    RaiseNotifyPropertyChanging("User");
                    mUser = value;
                    RaiseNotifyPropertyChanged("User");
                }
            }
        }

        /// <summary>
        /// The password is an ordinary serialized string member and uses the same notification
        /// pattern as the other fields.
        /// </summary>
        private string mPassword;
        [DataMember]
        public string Password
        {
            get { return mPassword; }
            set
            {
                if (mPassword != value)
                {
                    RaiseNotifyPropertyChanging("Password");
                    mPassword = value;
                    RaiseNotifyPropertyChanged("Password");
                }
            }
        }

    }
}
