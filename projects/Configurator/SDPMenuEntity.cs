/*
 * Models a menu entry as a card entity with an item type, item name, description, enabled flag,
 * parent and a sources string, all exposed as data-contract members. The constructor fills in
 * defaults through the property setters and sets EntityState to None. Each setter raises the
 * changing and changed notifications only when the new value differs. OnIsValid is overridden but
 * adds no messages, and four properties carry Required.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPMenuEntity : AbstractCardEntity
    {
        /// <summary>
        /// Defaults go through the setters, so each one that differs from the field's initial value
        /// raises notifications; Item is never set here and stays null. EntityState is set to None
        /// after the other properties, and ItemType is set to Folder last.
        /// </summary>
        public SDPMenuEntity()
        {
            DBSources = "Tutte";
            Description = "";
            Enabled = true;
            Parent = "FolderAnagraficheTabelle";
            EntityState = CardEntityState.None;
            ItemType = ItemType.Folder;
        }
        #region Private Members
        private ItemType mItemType;

        #endregion

        #region Public Methods

        /// <summary>
        /// Leaves messageList untouched, so this entity contributes no validation messages of its
        /// own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion


        #region Proprieta'

        /// <summary>
        /// Unlike the row classes, none of these properties carry a ColumnAttribute.
        /// </summary>
        [DataMember]

        [Required]
        public ItemType ItemType
        {
            get
            {
                return mItemType;
            }
            set
            {
                if (mItemType != value)
                {
                    this.RaiseNotifyPropertyChanging("ItemType");
                    mItemType = value;
                    this.RaiseNotifyPropertyChanged("ItemType");
                }
            }
        }

        private string mItem;

        [Required]
        [DataMember]
        public string Item
        {
            get
            {
                return mItem;
            }
            set
            {
                if (mItem != value)
                {
                    this.RaiseNotifyPropertyChanging("Item");
                    mItem = value;
                    this.RaiseNotifyPropertyChanged("Item");
                }
            }
        }
        private string mDescription;

        [Required]
        [DataMember]
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }
        private bool mEnabled;

        /// <summary>
        /// Enabled and DBSources are the only properties here without Required.
        /// </summary>
        [DataMember]
        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                if (mEnabled != value)
                {
                    this.RaiseNotifyPropertyChanging("Enabled");
                    mEnabled = value;
                    this.RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }
        private string mParent;
        [Required]
        [DataMember]
        public string Parent
        {
            get
            {
                return mParent;
            }
            set
            {
                if (mParent != value)
                {
                    this.RaiseNotifyPropertyChanging("Parent");
                    mParent = value;
                    this.RaiseNotifyPropertyChanged("Parent");
                }
            }
        }
        /// <summary>
        /// Starts as the literal string set in the constructor; any string, including null, can
        /// replace it and raises notifications if it differs.
        /// </summary>
        private string mDBSources;
        [DataMember]
        public string DBSources
        {
            get
            {
                return mDBSources;
            }
            set
            {
                if (mDBSources != value)
                {
                    this.RaiseNotifyPropertyChanging("DBSources");
                    mDBSources = value;
                    this.RaiseNotifyPropertyChanged("DBSources");
                }
            }
        }
        #endregion
    }
}
