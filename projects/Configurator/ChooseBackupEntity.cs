/*
 * Holds the state of a modal dialog for picking a backup file: the list of candidate files plus
 * server, user and password strings, all serialized through the data contract. Each setter
 * compares against the stored value. Only when it differs does the setter raise the changing
 * notification, assign, then raise the changed notification, so bound views see both phases in
 * order.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(FileInformation))]
    public class ChooseBackupEntity: AbstractModalEntity
    {
        private ObservableList<FileInformation> mAvailableFiles;
        [DataMember]
        public ObservableList<FileInformation> AvailableFiles
        {
            get { return mAvailableFiles; }
            set
            {
                // Reassigning the same list instance fails this check, so it raises no
                // notifications.
                if (mAvailableFiles != value)
                {
                    RaiseNotifyPropertyChanging("AvailableFiles");
                    mAvailableFiles = value;
                    RaiseNotifyPropertyChanged("AvailableFiles");
                }
            }
        }

        /// <summary>
        /// Starts with an empty list, so AvailableFiles is non-null until a caller assigns null.
        /// </summary>
        public ChooseBackupEntity()
        {
            this.AvailableFiles = new ObservableList<FileInformation>();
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
        /// The password is kept as a plain string field and is a data member, so it travels with
        /// the serialized entity.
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
