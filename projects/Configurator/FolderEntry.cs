/*
 * Describes one folder as a bindable entity: its name, depth level, parent folder, relative path
 * and whether it lies under an extension folder. Each property raises changing and changed
 * notifications only when the new value differs from the stored one.
 */
namespace Configurator {
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
        
    
    /// <summary>
    /// Derives from AbstractBindableEntity rather than AbstractActionViewEntity and carries no
    /// DataContract attribute, although its properties are marked DataMember.
    /// </summary>
    public class FolderEntry : AbstractBindableEntity {

        private string mName;

        /// <summary>
        /// Level defaults to 0 and UnderExtensionFolder to false, while the string fields start as
        /// null until a setter assigns them.
        /// </summary>
        private int mLevel;

        private string mParentFolder;

        private string mRelativePath;

        private bool mUnderExtensionFolder;

        [DataMember()]
        public string Name {
            get {
                return this.mName;
            }
            set {
                // Strings compare by content here, so assigning an equal name raises no
                // notification; the changing event fires before the field is updated and the
                // changed event after.
                if ((this.mName != value)) {
                    RaiseNotifyPropertyChanging("Name");
                    this.mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        [DataMember()]
        public int Level {
            get {
                return this.mLevel;
            }
            set {
                if ((this.mLevel != value)) {
                    RaiseNotifyPropertyChanging("Level");
                    this.mLevel = value;
                    RaiseNotifyPropertyChanged("Level");
                }
            }
        }

        [DataMember()]
        public string ParentFolder {
            get {
                return this.mParentFolder;
            }
            set {
                if ((this.mParentFolder != value)) {
                    RaiseNotifyPropertyChanging("ParentFolder");
                    this.mParentFolder = value;
                    RaiseNotifyPropertyChanged("ParentFolder");
                }
            }
        }

        [DataMember()]
        public string RelativePath {
            get {
                return this.mRelativePath;
            }
            set {
                if ((this.mRelativePath != value)) {
                    RaiseNotifyPropertyChanging("RelativePath");
                    this.mRelativePath = value;
                    RaiseNotifyPropertyChanged("RelativePath");
                }
            }
        }

        [DataMember()]
        public bool UnderExtensionFolder {
            get {
                return this.mUnderExtensionFolder;
            }
            set {
                if ((this.mUnderExtensionFolder != value)) {
                    RaiseNotifyPropertyChanging("UnderExtensionFolder");
                    this.mUnderExtensionFolder = value;
                    RaiseNotifyPropertyChanged("UnderExtensionFolder");
                }
            }
        }
    }
}
