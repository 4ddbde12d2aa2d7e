/*
 * Describes one selectable package item: the root it belongs to, its kind, element name, display
 * name and optional parent folder. Only IsSelected raises change notifications, and only when the
 * value really changes. Its backing field also carries DataMember, so the contract includes both
 * the field and the property.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class SDKItemEntity : AbstractUpdatableEntity
    {
        [DataMember]
        public string Root { get; set; }

        [DataMember]
        public SDKItemType ItemType { get; set; }

        [DataMember]
        public string ElementName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ParentFolderName { get; set; }

        [DataMember]
        private TempTableColumnIsSelected mIsSelected;

        [DataMember]
        public TempTableColumnIsSelected IsSelected
        {
            get
            {
                return mIsSelected;
            }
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
