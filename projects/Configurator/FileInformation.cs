/*
 * Describes one file or folder entry for file-pick dialogs: name, absolute and relative folder,
 * element type, and tree placement by level and parent. RelativePath is derived on each read from
 * RelativeFolder and Name rather than stored. Clone copies the entity through the entity mapper.
 * The notifying setters raise changing and changed events only when a value changes, while
 * TreeLevel and Parent assign silently.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class FileInformation : AbstractUpdatableEntity
    {
        private string mName;
        [ESModaBoundValue]
        [DataMember]
        [Column(Name = "Name")]
        public string Name
        {
            get { return mName; }
            set
            {
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        private string mFolder;
        [DataMember]
        [Column(Name = "Folder")]
        public string Folder
        {
            get { return mFolder; }
            set
            {
                if (mFolder != value)
                {
                    RaiseNotifyPropertyChanging("Folder");
                    mFolder = value;
                    RaiseNotifyPropertyChanged("Folder");
                }
            }
        }

        private string mRelativeFolder;
        [DataMember]
        [Column(Name = "RelativeFolder")]
        public string RelativeFolder
        {
            get { return mRelativeFolder; }
            set
            {
                if (mRelativeFolder != value)
                {
                    RaiseNotifyPropertyChanging("RelativeFolder");
                    mRelativeFolder = value;
                    RaiseNotifyPropertyChanged("RelativeFolder");
                }
            }
        }

        /// <summary>
        /// RelativePath has no backing field. The DataMember sends its computed value, but the
        /// empty private setter throws away any incoming value, so after deserialization it is
        /// recomputed from Name and RelativeFolder.
        /// </summary>
        [DataMember]
        [ESModaBoundValue]
        public string RelativePath
        {
            get 
            {
                // With a null or empty folder the name alone is returned, e.g. Name "a.rpt" gives
                // "a.rpt"; with RelativeFolder "Sales", Path.Combine yields "Sales\a.rpt" on
                // Windows. A null Name combined with a folder makes Path.Combine throw
                // ArgumentNullException.
                if (string.IsNullOrEmpty(mRelativeFolder))
                    return mName;
                else
                    return System.IO.Path.Combine(mRelativeFolder, mName);
            }
            private set
            {
            }
        }

        private MyFolderElementType mType;
        [DataMember]
        [Column(Name = "Type")]
        public MyFolderElementType Type
        {
            get { return mType; }
            set
            {
                if (mType != value)
                {
                    RaiseNotifyPropertyChanging("Type");
                    mType = value;
                    RaiseNotifyPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// TreeLevel and Parent store the value without raising change notifications.
        /// </summary>
        private short mTreeLevel;
        [DataMember]
        [Column(Name = "TreeLevel")]
        public short TreeLevel
        {
            get { return mTreeLevel; }
            set
            {
                mTreeLevel = value;
            }
        }

        private string mParent;
        [DataMember]
        [Column(Name = "Parent")]
        public string Parent
        {
            get { return mParent; }
            set
            {
                mParent = value;
            }
        }

        public override object Clone()
        {
            FileInformation item = new FileInformation();
            EntityMapper.Copy(this, item);

            return item;
        }
    }
}
