/*
 * Holds one menu entry as a change-notifying entity: name, description, window size, command
 * timeout, qualified names, area, parent and item type, plus a free string dictionary for extra
 * settings. Each notifying setter compares the new value with the current one and, only when they
 * differ, raises the changing notification, stores the value and raises the changed notification.
 * The card and report wrappers in this document each keep one of these, set its ItemType, and
 * store their own settings in Properties under fixed keys.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Xml.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class MenuItemEntity : AbstractUpdatableEntity
    {
        #region Properties

        string mItemName;
        string mDescription;
        int mWidth;
        int mHeight;
        string mEngineQualifiedName;
        string mEntityQualifieldName;
        int mCommandTimeout;
        string mArea;


        /// <summary>
        /// Extra settings keyed by name. It starts empty, so the wrappers can read and write keys
        /// without a null check. The wrappers store booleans here as "1" or "0" and enums as their
        /// integer text.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

        #endregion

        /// <summary>
        /// These defaults apply to every new item, including the one each wrapper's parameterless
        /// constructor creates: an 800 by 600 size and a command timeout of 15. The string fields
        /// start null.
        /// </summary>
        public MenuItemEntity()
        {
            mWidth = 800;
            mHeight = 600;
            mCommandTimeout = 15;
        }

        [DataMember]
        [Required]
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                // The inequality guard stops a repeated assignment of the same value from raising
                // either notification. Every notifying setter in this class follows the same
                // pattern.
                if (mItemName != value)
                {
                    this.RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    this.RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        [DataMember]
        [Required]
        public string Description
        {
            get { return mDescription; }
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

        [DataMember]
        [Required]
        public int Width
        {
            get { return mWidth; }
            set
            {
                // No range check is made, so zero or negative sizes are stored as given.
                if (mWidth != value)
                {
                    this.RaiseNotifyPropertyChanging("Width");
                    mWidth = value;
                    this.RaiseNotifyPropertyChanged("Width");
                }
            }
        }

        [DataMember]
        [Required]
        public int Height
        {
            get { return mHeight; }
            set
            {
                if (mHeight != value)
                {
                    this.RaiseNotifyPropertyChanging("Height");
                    mHeight = value;
                    this.RaiseNotifyPropertyChanged("Height");
                }
            }
        }

        [DataMember]
        public string EngineQualifiedName
        {
            get { return mEngineQualifiedName; }
            set
            {
                if (mEngineQualifiedName != value)
                {
                    this.RaiseNotifyPropertyChanging("EngineQualifiedName");
                    mEngineQualifiedName = value;
                    this.RaiseNotifyPropertyChanged("EngineQualifiedName");
                }
            }
        }

        [DataMember]
        public string EntityQualifiedName
        {
            get { return mEntityQualifieldName; }
            set
            {
                if (mEntityQualifieldName != value)
                {
                    this.RaiseNotifyPropertyChanging("EntityQualifiedName");
                    mEntityQualifieldName = value;
                    this.RaiseNotifyPropertyChanged("EntityQualifiedName");
                }
            }
        }

        [DataMember]
        public int CommandTimeout
        {
            get { return mCommandTimeout; }
            set
            {
                if (mCommandTimeout != value)
                {
                    this.RaiseNotifyPropertyChanging("CommandTimeout");
                    mCommandTimeout = value;
                    this.RaiseNotifyPropertyChanged("CommandTimeout");
                }
            }
        }

        [DataMember]
        public string Area
        {
            get { return mArea; }
            set
            {
                if (mArea != value)
                {
                    this.RaiseNotifyPropertyChanging("Area");
                    mArea = value;
                    this.RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// This plain auto-property raises no change notification, so changing the type never
        /// reaches PropertyChanged subscribers. The wrapper constructors overwrite it.
        /// </summary>
        [DataMember]
        public ItemType ItemType { get;  set; }
        string mParent;

        [DataMember]
        [Required(Title = "Cartella padre")]
        public string Parent
        {
            get { return mParent; }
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
    }
}
