/*
 * Carries the state of a modal for loading a saved pivot layout: the list of template rows, an
 * item name and the currently selected row. Every setter follows one pattern: it does nothing when
 * the value is unchanged, otherwise it raises the changing notification, stores the value, then
 * raises the changed notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common {
    /// <summary>
    /// No Namespace is given, so the data contract namespace comes from the CLR namespace
    /// Pellarex.Common. Moving the class changes its serialized form.
    /// </summary>
    [DataContract]
    public class LoadLayoutPivotEntity : AbstractModalEntity {

        private ObservableList<RigaTemplatePivot> mRigheTemplatePivot;
        [DataMember]
        public ObservableList<RigaTemplatePivot> RigheTemplatePivot {
            get { return mRigheTemplatePivot; }
            set {
                if (mRigheTemplatePivot != value) {
                    RaiseNotifyPropertyChanging("RigheTemplatePivot");
                    mRigheTemplatePivot = value;
                    RaiseNotifyPropertyChanged("RigheTemplatePivot");
                }
            }
        }

        private string mItemName;
        [DataMember]
        public string ItemName {
            get { return mItemName; }
            set {
                // String != compares contents, so assigning an equal string raises no
                // notifications.
                if (mItemName != value) {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        private RigaTemplatePivot mRigaSelezionata;
        [DataMember]
        public RigaTemplatePivot RigaSelezionata {
            get { return mRigaSelezionata; }
            set {
                if (mRigaSelezionata != value) {
                    RaiseNotifyPropertyChanging("RigaSelezionata");
                    mRigaSelezionata = value;
                    RaiseNotifyPropertyChanged("RigaSelezionata");
                }
            }
        }

        /// <summary>
        /// Does not call the base implementation and adds no messages, so this entity contributes
        /// no validation of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {

        }
    }
}
