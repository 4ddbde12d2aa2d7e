/*
 * Holds the configuration of one menu entry as a data-contract record whose mapped properties name
 * their table columns. Guarded setters compare the new value with the field. Only on a difference
 * do they call the base class's RaiseNotifyPropertyChanging before assigning and
 * RaiseNotifyPropertyChanged after. Plain setters and auto-properties assign with no event.
 * IsCustomized reads the origin flags and the four qualified names together, using NotIsProductQN
 * to tell names inside the product prefixes from all others.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Menu entry record. Only Name, Description, Type, CommandTimeout and the four qualified-name
    /// properties raise change events; the other setters assign silently.
    /// </summary>
    [DataContract]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public class MenuItemConfig : AbstractUpdatableEntity
    {
        /// <summary>
        /// Fields written by plain setters (Parent, TreeLevel, Visible, SortIndex, Area, IsMyMenu)
        /// change without any notification, so code listening to the events sees none of their
        /// edits.
        /// </summary>
        private string mParent;
        private string mName;
        private string mDescription;
        private ItemType mItemType;
        private short mTreeLevel;
        private string mUIQualifiedName;
        private bool mVisible;
        private short mSortIndex;
        private string mArea;
        private bool mIsMyMenu;
        private int mCommandTimeout;
        private string mFile;
        /// <summary>
        /// Backs ManagerQualifiedName, not UIQualifiedName, despite its prefix.
        /// </summary>
        private string mUIManagerQualifiedName;
        private string mEngineQualifiedName;
        private string mEntityQualifiedName;

        /// <summary>
        /// Starts empty, so callers can add entries without a null check. DataContract
        /// deserialization runs no initializers, so this can be null if the data lacks it.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Entries start visible and enabled; every other flag starts false. Deserialization skips
        /// this constructor, so members missing from the data stay false.
        /// </summary>
        public MenuItemConfig() : base()
        {
            // Visible has a plain setter and IsEnabled is an auto-property, so these two
            // assignments raise no events while the object is being built.
            Visible = true;
            IsEnabled = true;
        }

        [ColumnAttribute(Name = "Parent")]
        [DataMember]
        public string Parent
        {
            get
            {
                return mParent;
            }

            set
            {
                mParent = value;
            }
        }

        [ColumnAttribute(Name = "Item")]
        [DataMember]
        [ESModaBoundValue]
        public string Name 
        { 
            get
            {
                return mName;
            }
            set
            {
                // Events fire only on a real change, so reassigning the same name never marks the
                // entity as changed.
                if (mName != value)
                {
                    // Changing is raised before the assignment and changed after it, so a changing
                    // handler still reads the old name and a changed handler reads the new one.
                    RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }
        [ColumnAttribute(Name = "Description")]
        [DataMember]
        public string Description 
        {
			get { return mDescription; }
			set 
            {
                // String inequality compares values, so an equal string in a new instance raises
                // nothing, while null and empty count as different and do raise events.
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
			}
        }

        /// <summary>
        /// Maps to the "ItemType" column, which MenuLinkedItemInfo and MenuOptionInfo read as a raw
        /// short; here it is typed as the ItemType enum.
        /// </summary>
        [ColumnAttribute(Name = "ItemType")]
        [DataMember]
        public ItemType Type
        {
            get
            {
                return mItemType;
            }
            set
            {
                if (mItemType != value)
                {
                    RaiseNotifyPropertyChanging("Type");
                    mItemType = value;
                    RaiseNotifyPropertyChanged("Type");
                }
            }
        }

        [ColumnAttribute(Name = "TreeLevel")]
        [DataMember]
        public short TreeLevel
        {
            get
            {
                return mTreeLevel;
            }
            set
            {
                // Any short is stored, including negative values; there is no range check.
                mTreeLevel = value;
            }
        }

        [ColumnAttribute(Name = "UIQualifiedName")]
        [DataMember]
        public string UIQualifiedName 
        { 
            get
            {
                return mUIQualifiedName;
            }
            set
            {
                if (mUIQualifiedName != value)
                {
                    RaiseNotifyPropertyChanging("UIQualifiedName");
                    mUIQualifiedName = value;
                    RaiseNotifyPropertyChanged("UIQualifiedName");
                }
            }
        }

        [ColumnAttribute(Name = "Visible")]
        [DataMember]
        public bool Visible
        {
            get
            {
                return mVisible;
            }
            set
            {
                mVisible = value;
            }
        }
        [ColumnAttribute(Name = "SortIndex")]
        [DataMember]
        public short SortIndex
        {
            get
            {
                return mSortIndex;
            }
            set
            {
                mSortIndex = value;
            }
        }

        [ColumnAttribute(Name = "CodArea")]
        [DataMember]
        public string Area
        {
            get
            {
                return mArea;
            }
            set
            {
                mArea = value;
            }
        }

        [ColumnAttribute(Name = "IsMyMenu")]
        [DataMember]
        public bool IsMyMenu
        {
            get
            {
                return mIsMyMenu;
            }
            set
            {
                mIsMyMenu = value;
            }
        }

        /// <summary>
        /// The auto-properties from here to IsFromCatalog raise no events; only Attribute and
        /// IsFolder carry a column mapping.
        /// </summary>
        [ColumnAttribute(Name = "Attribute")]
        [DataMember]
        public CardAttribute Attribute
        {
            get; 
            set;
        }

        [ColumnAttribute(Name = "IsFolder")]
        [DataMember]
        public bool IsFolder
        {
            get; 
            set;
        }

        /// <summary>
        /// IsAuto, IsFromCatalog and IsFromScript count toward IsCustomized, as does IsOverride;
        /// IsEnabled does not.
        /// </summary>
        [DataMember]
        public bool IsAuto
        {
            get; 
            set;
        }

        [DataMember]
        public bool IsEnabled
        {
            get; 
            set;
        }

        [DataMember]
        public bool IsFromCatalog
        {
            get;
            set;
        }

        #region diagnostic fields

        [ColumnAttribute(Name = "CommandTimeout")]
        [DataMember]
        public int CommandTimeout
        {
            get
            {
                return mCommandTimeout;
            }
            set
            {
                // Zero or negative timeouts are stored as given; no range is enforced.
                if (mCommandTimeout != value)
                {
                    RaiseNotifyPropertyChanging("CommandTimeout");
                    mCommandTimeout = value;
                    RaiseNotifyPropertyChanged("CommandTimeout");
                }
            }
        }

		/// <summary>
		/// File has no column mapping, so it travels only in the data contract, yet its setter
		/// still raises events.
		/// </summary>
		[DataMember]
		public string File
		{
			get
			{
				return mFile;
			}
			set
			{
				if (mFile != value)
				{
					RaiseNotifyPropertyChanging("File");
					mFile = value;
					RaiseNotifyPropertyChanged("File");
				}
			}
		}

		/// <summary>
		/// No column mapping either; the events carry the property name ManagerQualifiedName, not
		/// the field's name.
		/// </summary>
		[DataMember]
		public string ManagerQualifiedName
		{
			get
			{
				return mUIManagerQualifiedName;
			}
			set
			{
				if (mUIManagerQualifiedName != value)
				{
					RaiseNotifyPropertyChanging("ManagerQualifiedName");
					mUIManagerQualifiedName = value;
					RaiseNotifyPropertyChanged("ManagerQualifiedName");
				}
			}
		}

		[ColumnAttribute(Name = "EngineQualifiedName")]
		[DataMember]
		public string EngineQualifiedName
        {
			get { return mEngineQualifiedName; }
			set
            {
                if (mEngineQualifiedName != value)
                {
                    RaiseNotifyPropertyChanging("EngineQualifiedName");
                    mEngineQualifiedName = value;
                    RaiseNotifyPropertyChanged("EngineQualifiedName");
                }
			}
        }

        [ColumnAttribute(Name = "EntityQualifiedName")]
        [DataMember]
        public string EntityQualifiedName
        {
			get { return mEntityQualifiedName; }
			set
            {
                if (mEntityQualifiedName != value)
                {
                    RaiseNotifyPropertyChanging("EntityQualifiedName");
                    mEntityQualifiedName = value;
                    RaiseNotifyPropertyChanged("EntityQualifiedName");
                }
			}
        }
		/// <summary>
		/// Auto-property with no event; setting it true makes IsCustomized return true whatever the
		/// qualified names hold.
		/// </summary>
		[DataMember]
		public bool IsOverride
		{
			get; set;
		}

		#endregion

		/// <summary>
		/// True only for a non-empty name outside the product prefixes, case-insensitively.
		/// "Pellarex.X" gives false, "Custom.X" gives true, and null or "" gives false.
		/// </summary>
		private bool NotIsProductQN(string name)
        {
			// Lowercasing makes the prefix test case-insensitive, and the prefix needs no
			// separator: "PELLAREX.UI" and "ConfiguratorTools.X" both give false, while
			// "My.Pellarex.X" gives true.
			return !string.IsNullOrEmpty(name) && 
                    !name.ToLower().StartsWith("pellarex") &&
                    !name.ToLower().StartsWith("configurator");
		}

		/// <summary>
		/// Any flag set, or any qualified name pointing outside the product prefixes, marks the
		/// item as customized. Empty names never count.
		/// </summary>
		public bool IsCustomized()
		{
			// The || chain stops at the first true term, so the flags are read before any name is
			// checked. Example: all flags false, UIQualifiedName "Pellarex.UI.Form" gives false,
			// then ManagerQualifiedName and EntityQualifiedName null give false, and
			// EngineQualifiedName "Custom.Engine" gives true, so the result is true.
			return IsFromCatalog || IsAuto || IsOverride || IsFromScript ||
                NotIsProductQN(UIQualifiedName) ||
				NotIsProductQN(ManagerQualifiedName) ||
				NotIsProductQN(EntityQualifiedName) ||
				NotIsProductQN(EngineQualifiedName);
		}

		/// <summary>
		/// Feeds IsCustomized like the other origin flags; it has no column mapping.
		/// </summary>
		[DataMember]
		public bool IsFromScript
		{
			get;
			set;
		}

	}
}
