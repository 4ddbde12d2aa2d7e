/*
 * Holds the state for working with files on a server: the folders and files listed, the single and
 * multiple selections, an uploaded file part, a name for a new file and a temporary zip path.
 * There is no constructor, so every list and selection is null until a caller assigns it. Every
 * property except TempZipFile raises changing and changed notifications only on an actual change.
 * Every property except SelectedFileEntries is a data member.
 */
namespace Configurator
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;



    /// <summary>
    /// DataContract with no namespace, so DataContractSerializer derives the contract namespace
    /// from the CLR namespace.
    /// </summary>
    [
    DataContract()]
    public class ServerFilesEntity : AbstractActionViewEntity {
        
        private ObservableList<FolderEntry> mFolderEntries;
        
        private ObservableList<ServerFileEntry> mFileEntries;
        
        private ObservableList<ServerFileEntry> mSelectedFileEntries;
        
        private ServerFileEntry mSelectedFile;
        
        private FolderEntry mSelectedFolder;
        
        private BinaryFileEntity mFilePart;
        
        private string mNewFileName;
        
        [DataMember()]
        public ObservableList<FolderEntry> FolderEntries {
            get {
                return this.mFolderEntries;
            }
            set {
                // List setters compare references: swapping in a new list instance raises
                // notifications, while adding or removing items in the current list raises none
                // from this property.
                if ((this.mFolderEntries != value)) {
                    this.RaiseNotifyPropertyChanging("FolderEntries");
                    this.mFolderEntries = value;
                    this.RaiseNotifyPropertyChanged("FolderEntries");
                }
            }
        }
        
        [DataMember()]
        public ObservableList<ServerFileEntry> FileEntries {
            get {
                return this.mFileEntries;
            }
            set {
                if ((this.mFileEntries != value)) {
                    this.RaiseNotifyPropertyChanging("FileEntries");
                    this.mFileEntries = value;
                    this.RaiseNotifyPropertyChanged("FileEntries");
                }
            }
        }

        /// <summary>
        /// Without DataMember the multiple selection is not serialized, whereas SelectedFile and
        /// SelectedFolder are, so only the single selections travel with the entity.
        /// </summary>
        public ObservableList<ServerFileEntry> SelectedFileEntries {
            get {
                return this.mSelectedFileEntries;
            }
            set {
                if ((this.mSelectedFileEntries != value)) {
                    this.RaiseNotifyPropertyChanging("SelectedFileEntries");
                    this.mSelectedFileEntries = value;
                    this.RaiseNotifyPropertyChanged("SelectedFileEntries");
                }
            }
        }
        
        [DataMember()]
        public ServerFileEntry SelectedFile {
            get {
                return this.mSelectedFile;
            }
            set {
                // ServerFileEntry is compared with !=, which compares references unless that class
                // overloads the operator.
                if ((this.mSelectedFile != value)) {
                    this.RaiseNotifyPropertyChanging("SelectedFile");
                    this.mSelectedFile = value;
                    this.RaiseNotifyPropertyChanged("SelectedFile");
                }
            }
        }
        
        [DataMember()]
        public FolderEntry SelectedFolder {
            get {
                return this.mSelectedFolder;
            }
            set {
                if ((this.mSelectedFolder != value)) {
                    this.RaiseNotifyPropertyChanging("SelectedFolder");
                    this.mSelectedFolder = value;
                    this.RaiseNotifyPropertyChanged("SelectedFolder");
                }
            }
        }
        
        [DataMember()]
        public BinaryFileEntity FilePart {
            get {
                return this.mFilePart;
            }
            set {
                if ((this.mFilePart != value)) {
                    this.RaiseNotifyPropertyChanging("FilePart");
                    this.mFilePart = value;
                    this.RaiseNotifyPropertyChanged("FilePart");
                }
            }
        }
        
        [DataMember()]
        public string NewFileName {
            get {
                return this.mNewFileName;
            }
            set {
                if ((this.mNewFileName != value)) {
                    this.RaiseNotifyPropertyChanging("NewFileName");
                    this.mNewFileName = value;
                    this.RaiseNotifyPropertyChanged("NewFileName");
                }
            }
        }

        /// <summary>
        /// Auto-property, so assigning it raises no notifications, unlike the other properties.
        /// </summary>
        [DataMember()]
        public string TempZipFile
        {
            get; set;
        }
    }
}
