/*
 * Holds one file entry: an original file, the file, a file name, a destination folder, a content
 * buffer, a description, a relative path, enabled and default flags, a user name, a name, and data
 * source and group strings. Each data member setter ignores an unchanged value and otherwise
 * places the store between the changing and changed notifications. ExtendedFile is the exception:
 * it is a plain property that is excluded from serialization and raises no notification.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPCustomFileRow : AbstractUpdatableEntity
    {
        private string mOriginalFile;

        [DataMember]
        public string OriginalFile
        {
            get { return mOriginalFile; }
            set
            {
                // OriginalFile, File and FileName are three independent strings. No setter derives
                // or updates one from another, so callers must keep them in step.
                if (mOriginalFile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(OriginalFile));
                    mOriginalFile = value;
                    RaiseNotifyPropertyChanged(nameof(OriginalFile));
                }
            }
        }

        private string mFile;

        [DataMember]
        public string File
        {
            get { return mFile; }
            set
            {
                if (mFile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(File));
                    mFile = value;
                    RaiseNotifyPropertyChanged(nameof(File));
                }
            }
        }

        private string mFileName;

        [DataMember]
        public string FileName
        {
            get { return mFileName; }
            set
            {
                if (mFileName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FileName));
                    mFileName = value;
                    RaiseNotifyPropertyChanged(nameof(FileName));
                }
            }
        }

        private string mFileFolder;

        /// <summary>
        /// Cartella di destinazione del formato.
        /// </summary>
        [DataMember]
        public string FileFolder
        {
            get { return mFileFolder; }
            set
            {
                if (mFileFolder != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FileFolder));
                    mFileFolder = value;
                    RaiseNotifyPropertyChanged(nameof(FileFolder));
                }
            }
        }
        /// <summary>
        /// Buffer del file
        /// </summary>
        private BinaryResultEntity mFileBuffer;

        /// <summary>
        /// The buffer is compared with !=. Unless BinaryResultEntity overloads that operator, only
        /// a different instance counts as a change, so editing the held buffer in place raises no
        /// notification from this property.
        /// </summary>
        [DataMember]
        public BinaryResultEntity FileBuffer
        {
            get { return mFileBuffer; }
            set
            {
                if (mFileBuffer != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FileBuffer));
                    mFileBuffer = value;
                    RaiseNotifyPropertyChanged(nameof(FileBuffer));
                }
            }
        }

        private string mDescription;

        [DataMember]
        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Description));
                    mDescription = value;
                    RaiseNotifyPropertyChanged(nameof(Description));
                }
            }
        }

        private string mRelativePath;

        [DataMember]
        public string RelativePath
        {
            get { return mRelativePath; }
            set
            {
                // RelativePath is stored exactly as given; this class does not normalise it or
                // check it against FileFolder.
                if (mRelativePath != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RelativePath));
                    mRelativePath = value;
                    RaiseNotifyPropertyChanged(nameof(RelativePath));
                }
            }
        }

        private bool mEnabled;

        [DataMember]
        public bool Enabled
        {
            get { return mEnabled; }
            set
            {
                // Enabled and IsDefault are independent flags. Nothing in this class stops several
                // rows from being marked default, or a default row from being disabled.
                if (mEnabled != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Enabled));
                    mEnabled = value;
                    RaiseNotifyPropertyChanged(nameof(Enabled));
                }
            }
        }

        private bool mIsDefault;

        [DataMember]
        public bool IsDefault
        {
            get { return mIsDefault; }
            set
            {
                if (mIsDefault != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IsDefault));
                    mIsDefault = value;
                    RaiseNotifyPropertyChanged(nameof(IsDefault));
                }
            }
        }

        private string mUserName;

        [DataMember]
        public string UserName
        {
            get
            {
                return mUserName;
            }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UserName));
                    mUserName = value;
                    RaiseNotifyPropertyChanged(nameof(UserName));
                }
            }
        }

        private string mName;

        [DataMember]
        public string Name
        {
            get { return mName; }
            set
            {
                // Name notifies like the other properties. There is no uniqueness or emptiness
                // check, so duplicates and null are accepted.
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Name));
                    mName = value;
                    RaiseNotifyPropertyChanged(nameof(Name));
                }
            }
        }

        private string mDBSources;

        [DataMember]
        public string DBSources
        {
            get { return mDBSources; }
            set
            {
                // DBSources and Groups are single strings rather than collections. Any format for
                // holding several entries is left to the code that reads them.
                if (mDBSources != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DBSources));
                    mDBSources = value;
                    RaiseNotifyPropertyChanged(nameof(DBSources));
                }
            }
        }


        /// <summary>
        /// Because of IgnoreDataMember, the data contract serializer never writes ExtendedFile. The
        /// serializer does not run constructors, so the property is null after deserialization, and
        /// as an auto-property it raises no change events when set.
        /// </summary>
        [IgnoreDataMember]
        public string ExtendedFile { get; set; }
        private string mGroups;

        [DataMember]
        public string Groups
        {
            get { return mGroups; }
            set
            {
                if (mGroups != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Groups));
                    mGroups = value;
                    RaiseNotifyPropertyChanged(nameof(Groups));
                }
            }
        }

    }
}
