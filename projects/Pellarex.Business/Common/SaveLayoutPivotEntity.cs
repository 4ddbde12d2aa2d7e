/*
 * Carries the input of a modal for saving the current pivot layout: the layout name, a default
 * flag, an item name, the serialized layout and a user name. Each property follows the same
 * guarded pattern of changing notification, assignment and changed notification, skipped when the
 * value is unchanged.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common {
    /// <summary>
    /// Unlike RigaTemplatePivot, the contract takes its namespace from the CLR namespace.
    /// </summary>
    [DataContract]
    public class SaveLayoutPivotEntity : AbstractModalEntity {

        private string mLayoutName;
        [DataMember]
        [Required]
        public string LayoutName
        {
            get { return mLayoutName; }
            set {
                if (mLayoutName != value) {
                    RaiseNotifyPropertyChanging("LayoutName");
                    mLayoutName = value;
                    RaiseNotifyPropertyChanged("LayoutName");
                }
            }
        }

        private bool mPredefinito;
        [DataMember]
        public bool Predefinito {
            get { return mPredefinito; }
            set {
                if (mPredefinito != value) {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        private string mItemName;
        [DataMember]
        public string ItemName {
            get { return mItemName; }
            set {
                // Setting the same name again raises no notifications, since string != compares
                // contents.
                if (mItemName != value) {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        private string mLayoutXML;
        [DataMember]
        public string LayoutXML {
            get { return mLayoutXML; }
            set {
                if (mLayoutXML != value) {
                    RaiseNotifyPropertyChanging("LayoutXML");
                    mLayoutXML = value;
                    RaiseNotifyPropertyChanged("LayoutXML");
                }
            }
        }

        private string mUserName;
        [DataMember]
        public string UserName {
            get { return mUserName; }
            set {
                if (mUserName != value) {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// Empty and without a base call; it adds no messages, even for a blank LayoutName.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {

        }
    }
}
