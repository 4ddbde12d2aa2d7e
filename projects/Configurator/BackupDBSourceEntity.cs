/*
 * Holds the settings for a backup action: the database source to back up and the output file name,
 * both marked Required and exposed as "Backup" group parameters, plus paths and connection details
 * of an existing database. Every property stores its value in a private field and follows the same
 * setter pattern, raising a changing notification, writing the field, then raising a changed
 * notification. OnIsValid adds no messages of its own. Each property is a DataMember, so all of
 * them travel with the serialized entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract()]
    public class BackupDBSourceEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// The constructor sets nothing, so every string property starts as null.
        /// </summary>
        public BackupDBSourceEntity()
        {

        }

        private string mDBSource;

        /// <summary>
        /// Required and the DataParameter group and name mark this property. BackupPath and the
        /// Existing properties carry neither attribute.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Backup", Name = "DBSource")]
        [Required()]
        public string DBSource
        {
            get { return mDBSource; }
            set
            {
                // String != compares by value, so assigning the same text again, or null over
                // null, raises no notifications.
                if (mDBSource != value)
                {
                    // Changing is raised while the field still holds the old value and Changed
                    // after the write, so handlers of each event see the value before and after.
                    // Reordering these lines would break that.
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }

        private string mFileName;

        /// <summary>
        /// FileName is the second of the two Required members.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Backup", Name = "FileName")]
        [Required()]
        public string FileName
        {
            get { return mFileName; }
            set
            {
                if (mFileName != value)
                {
                    RaiseNotifyPropertyChanging("FileName");
                    mFileName = value;
                    RaiseNotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// This override adds nothing to messageList, so this entity contributes no validation
        /// messages of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// BackupPath has no DataParameter or Required attribute. It is only serialized and
        /// notified.
        /// </summary>
        private string mBackupPath;

        [DataMember()]
        public string BackupPath
        {
            get { return mBackupPath; }
            set
            {
                if (mBackupPath != value)
                {
                    RaiseNotifyPropertyChanging("BackupPath");
                    mBackupPath = value;
                    RaiseNotifyPropertyChanged("BackupPath");
                }
            }
        }

        private string mDataPath;
        [DataMember()]
        public string DataPath
        {
            get { return mDataPath; }
            set
            {
                if (mDataPath != value)
                {
                    RaiseNotifyPropertyChanging("DataPath");
                    mDataPath = value;
                    RaiseNotifyPropertyChanged("DataPath");
                }
            }
        }

        private string mExistingDatabase;
        [DataMember()]
        public string ExistingDatabase
        {
            get { return mExistingDatabase; }
            set
            {
                if (mExistingDatabase != value)
                {
                    RaiseNotifyPropertyChanging("ExistingDatabase");
                    mExistingDatabase = value;
                    RaiseNotifyPropertyChanged("ExistingDatabase");
                }
            }
        }

        private string mExistingUser;
        [DataMember()]
        public string ExistingUser
        {
            get { return mExistingUser; }
            set
            {
                if (mExistingUser != value)
                {
                    RaiseNotifyPropertyChanging("ExistingUser");
                    mExistingUser = value;
                    RaiseNotifyPropertyChanged("ExistingUser");
                }
            }
        }

        private string mExistingServer;
        [DataMember()]
        public string ExistingServer
        {
            get { return mExistingServer; }
            set
            {
                if (mExistingServer != value)
                {
                    RaiseNotifyPropertyChanging("ExistingServer");
                    mExistingServer = value;
                    RaiseNotifyPropertyChanged("ExistingServer");
                }
            }
        }

        /// <summary>
        /// Like the other members, the password is a plain string DataMember and is serialized with
        /// the entity.
        /// </summary>
        private string mExistingPassword;
        [DataMember()]
        public string ExistingPassword
        {
            get { return mExistingPassword; }
            set
            {
                if (mExistingPassword != value)
                {
                    RaiseNotifyPropertyChanging("ExistingPassword");
                    mExistingPassword = value;
                    RaiseNotifyPropertyChanged("ExistingPassword");
                }
            }
        }

        /// <summary>
        /// The field name differs in letter case from the property. Notifications use the property
        /// name "ExistingDBSource".
        /// </summary>
        private string mExistingDBsource;
        [DataMember()]
        public string ExistingDBSource
        {
            get { return mExistingDBsource; }
            set
            {
                if (mExistingDBsource != value)
                {
                    RaiseNotifyPropertyChanging("ExistingDBSource");
                    mExistingDBsource = value;
                    RaiseNotifyPropertyChanged("ExistingDBSource");
                }
            }
        }
    }
}
