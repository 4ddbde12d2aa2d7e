/*
 * Bindable permission row that pairs a document class ID with a group code and four flags: modify,
 * insert, delete and open. Each setter raises the changing notification, stores the value and
 * raises the changed notification, and it skips all three when the new value equals the old one.
 * It derives from AbstractBindableEntity, not from the AbstractParamEntity base used by DMSClass
 * and DMSCategory.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DMSClassSecurity : AbstractBindableEntity
    {
        /// <summary>
        /// IDClass and CodGroup together say which class and which group the flags below govern;
        /// the flags themselves refer to neither.
        /// </summary>
        private int mIDClass;
        [DataMember]
        [Column(Name = "IDClasse")]
        public int IDClass
        {
            get
            {
                return this.mIDClass;
            }
            set
            {
                if (this.mIDClass != value)
                {
                    this.RaiseNotifyPropertyChanging("IDClass");
                    this.mIDClass = value;
                    this.RaiseNotifyPropertyChanged("IDClass");
                }
            }
        }

        private string mCodGroup;
        [DataMember]
        [Column(Name = "CodGroup")]
        public string CodGroup
        {
            get
            {
                return this.mCodGroup;
            }
            set
            {
                // Strings compare by value here. Null and an empty code are different values, so
                // changing from one to the other raises both notifications.
                if (this.mCodGroup != value)
                {
                    this.RaiseNotifyPropertyChanging("CodGroup");
                    this.mCodGroup = value;
                    this.RaiseNotifyPropertyChanged("CodGroup");
                }
            }
        }

        /// <summary>
        /// All four flags default to false, so a freshly constructed row has every flag off until
        /// each one is set.
        /// </summary>
        private bool mCanModify;
        [DataMember]
        [Column(Name="Modifica")]
        public bool CanModify
        {
            get
            {
                return this.mCanModify;
            }
            set
            {
                if (this.mCanModify != value)
                {
                    this.RaiseNotifyPropertyChanging("CanModify");
                    this.mCanModify = value;
                    this.RaiseNotifyPropertyChanged("CanModify");
                }
            }
        }

        private bool mCanInsert;
        [DataMember]
        [Column(Name="Inserimento")]
        public bool CanInsert
        {
            get
            {
                return this.mCanInsert;
            }
            set
            {
                if (this.mCanInsert != value)
                {
                    this.RaiseNotifyPropertyChanging("CanInsert");
                    this.mCanInsert = value;
                    this.RaiseNotifyPropertyChanged("CanInsert");
                }
            }
        }

        private bool mCanDelete;
        [DataMember]
        [Column(Name="Cancellazione")]
        public bool CanDelete
        {
            get
            {
                return this.mCanDelete;
            }
            set
            {
                if (this.mCanDelete != value)
                {
                    this.RaiseNotifyPropertyChanging("CanDelete");
                    this.mCanDelete = value;
                    this.RaiseNotifyPropertyChanged("CanDelete");
                }
            }
        }

        /// <summary>
        /// Like the other flags, CanOpen has its own column and notifies under its own property
        /// name, so a binding to one flag is not refreshed when another flag changes.
        /// </summary>
        private bool mCanOpen;
        [DataMember]
        [Column(Name="Visualizzazione")]
        public bool CanOpen
        {
            get
            {
                return this.mCanOpen;
            }
            set
            {
                if (this.mCanOpen != value)
                {
                    this.RaiseNotifyPropertyChanging("CanOpen");
                    this.mCanOpen = value;
                    this.RaiseNotifyPropertyChanged("CanOpen");
                }
            }
        }
    }
}
