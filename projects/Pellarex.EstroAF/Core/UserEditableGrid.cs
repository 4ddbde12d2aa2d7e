/*
 * Defines grid column descriptions. ColumnDefintionInfo holds a column's type, property,
 * description, character count, format, editor, view, action and input settings.
 * UserColumnDefinitionInfo adds per-user layout such as visibility, selection, anchoring,
 * position, width and change type. Every setter compares, raises the base class's changing
 * notification, stores, and raises the changed notification, so unchanged assignments stay silent.
 * DataMember sits on the private field for most members but on the property for a few, and that
 * choice decides the name written to the serialized form and whether setters, and so
 * notifications, run when an instance is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ColumnDefintionInfo : AbstractUpdatableEntity
    {
        /// <summary>
        /// DataMember is on the private field, so data contract serialization reads and writes
        /// mType directly under the name mType. Deserializing bypasses the setter and raises no
        /// notifications, and renaming the field changes the serialized name.
        /// </summary>
        [DataMember]
        private ColumnType mType;
        [Column(Name = "Type")]
        public ColumnType Type 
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

        [DataMember]
        private string mProperty;
        [Column(Name = "Property")]
        public string Property 
        {
            get { return mProperty; }
            set
            {
                // String != compares text, so the same text from another instance raises nothing.
                if (mProperty != value)
                {
                    RaiseNotifyPropertyChanging("Property");
                    mProperty = value;
                    RaiseNotifyPropertyChanged("Property");
                }

            }
        }

        [DataMember]
        private string mDescription;
        [Column(Name = "Description")]
        public string Description 
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }

            }
        }

        [DataMember]
        private int mCharNumber;
        [Column(Name = "CharNumber")]
        public int CharNumber
        {
            get { return mCharNumber; }
            set
            {
                if (mCharNumber != value)
                {
                    RaiseNotifyPropertyChanging("CharNumber");
                    mCharNumber = value;
                    RaiseNotifyPropertyChanged("CharNumber");
                }

            }
        }

        private string mFormatInfoName;
        /// <summary>
        /// Unlike the fields above, FormatInfoName has DataMember on the property, so it is
        /// serialized under the name FormatInfoName and deserialization goes through the setter,
        /// raising notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "FormatInfoName")]
        public string FormatInfoName {
            get { return mFormatInfoName; }
            set
            {
                if (mFormatInfoName != value)
                {
                    RaiseNotifyPropertyChanging("FormatInfoName");
                    mFormatInfoName = value;
                    RaiseNotifyPropertyChanged("FormatInfoName");
                }

            }
        }

        /// <summary>
        /// FilterbarTablePrefix, like ControlDescriptor, ViewName and several below, has a field
        /// DataMember but no Column, so it is serialized but names no column.
        /// </summary>
        [DataMember]
        private string mFilterbarTablePrefix;
        public string FilterbarTablePrefix
        {
            get { return mFilterbarTablePrefix; }
            set
            {
                if (mFilterbarTablePrefix != value)
                {
                    RaiseNotifyPropertyChanging("FilterbarTablePrefix");
                    mFilterbarTablePrefix = value;
                    RaiseNotifyPropertyChanged("FilterbarTablePrefix");
                }

            }
        }

        [DataMember]
        private string mControlDescriptor;
        public string ControlDescriptor
        {
            get { return mControlDescriptor; }
            set
            {
                if (mControlDescriptor != value)
                {
                    RaiseNotifyPropertyChanging("ControlDescriptor");
                    mControlDescriptor = value;
                    RaiseNotifyPropertyChanged("ControlDescriptor");
                }

            }
        }

        private string mEnumName;

        /// <summary>
        /// EnumName follows the FormatInfoName shape: DataMember and Column on the property, field
        /// undecorated.
        /// </summary>
        [DataMember]
        [Column(Name = "EnumName")]
        public string EnumName
        {
            get { return mEnumName; }
            set
            {
                if (mEnumName != value)
                {
                    RaiseNotifyPropertyChanging("EnumName");
                    mEnumName = value;
                    RaiseNotifyPropertyChanged("EnumName");
                }
            }
        }

        [DataMember]
        private string mViewName;
        public string ViewName
        {
            get { return mViewName; }
            set
            {
                if (mViewName != value)
                {
                    RaiseNotifyPropertyChanging("ViewName");
                    mViewName = value;
                    RaiseNotifyPropertyChanged("ViewName");
                }
            }
        }

        /// <summary>
        /// EditType stores a DataType, the same enum DMSClassTags uses for its DataType; it has a
        /// field DataMember and no Column.
        /// </summary>
        [DataMember]
        private DataType mEditType;
        public DataType EditType
        {
            get { return mEditType; }
            set
            {
                if (mEditType != value)
                {
                    RaiseNotifyPropertyChanging("EditType");
                    mEditType = value;
                    RaiseNotifyPropertyChanged("EditType");
                }
            }
        }
        
        /// <summary>
        /// This field backs the base ItemName. The derived class hides that property with its own
        /// field, so which value a caller sees depends on the static type of the reference.
        /// </summary>
        [DataMember]
        private string mItemName;
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }


        /// <summary>
        /// Action is kept as plain text; nothing in this class interprets it.
        /// </summary>
        [DataMember]
        private string mAction;
        public string Action
        {
            get { return mAction; }
            set
            {
                if (mAction != value)
                {
                    RaiseNotifyPropertyChanging("Action");
                    mAction = value;
                    RaiseNotifyPropertyChanged("Action");
                }
            }
        }

        [DataMember]
        private TimeInputFormat mTimeInputFormat;
        public TimeInputFormat TimeInputFormat
        {
            get { return mTimeInputFormat; }
            set
            {
                if (mTimeInputFormat != value)
                {
                    RaiseNotifyPropertyChanging("TimeInputFormat");
                    mTimeInputFormat = value;
                    RaiseNotifyPropertyChanged("TimeInputFormat");
                }
            }
        }

        [DataMember]
        private TextType mTextType;
        public TextType TextType
        {
            get { return mTextType; }
            set
            {
                if (mTextType != value)
                {
                    RaiseNotifyPropertyChanging("TextType");
                    mTextType = value;
                    RaiseNotifyPropertyChanged("TextType");
                }
            }
        }

    }

    [KnownType(typeof(ColumnDefintionInfo))]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UserColumnDefinitionInfo : ColumnDefintionInfo
    {
        /// <summary>
        /// A second field named mItemName, private to this class, so it is separate from the base
        /// field. Both are DataMember fields, one at each level of the contract.
        /// </summary>
        [DataMember]
        private string mItemName;

        /// <summary>
        /// new hides the base ItemName instead of overriding it. Through a ColumnDefintionInfo
        /// reference, ItemName reads and writes the base field; through a UserColumnDefinitionInfo
        /// reference it uses this one, so setting A here leaves the base value unchanged. Both
        /// raise notifications under the same name ItemName, and only this one has a Column.
        /// </summary>
        [Column(Name = "ItemName")]
        public new string ItemName
        {
            get { return mItemName; }
            set
            {
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        /// <summary>
        /// PropertyPath and UserName below carry both a field DataMember and a Column, so they
        /// reach the serialized form without running setters.
        /// </summary>
        [DataMember]
        private string mPropertyPath;
        [Column(Name = "PropertyPath")]
        public string PropertyPath 
        {
            get { return mPropertyPath; }
            set
            {
                if (mPropertyPath != value)
                {
                    RaiseNotifyPropertyChanging("PropertyPath");
                    mPropertyPath = value;
                    RaiseNotifyPropertyChanged("PropertyPath");
                }

            }
        }

        [DataMember]
        private string mUserName;
        [Column(Name = "UserName")]
        public string UserName 
        {
            get { return mUserName; }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// IsVisible and IsReadOnly have a field DataMember plus a Column, so they are serialized
        /// under mIsVisible and mIsReadOnly and map to columns named like their properties.
        /// </summary>
        [DataMember]
        private bool mIsVisible;
        [Column(Name = "IsVisible")]
        public bool IsVisible 
        {
            get { return mIsVisible; }
            set
            {
                if (mIsVisible != value)
                {
                    RaiseNotifyPropertyChanging("IsVisible");
                    mIsVisible = value;
                    RaiseNotifyPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// IsSelected has a field DataMember and no Column, so it travels in the serialized form
        /// but names no column.
        /// </summary>
        [DataMember]
        private TempTableColumnIsSelected mIsSelected;
        public TempTableColumnIsSelected IsSelected 
        {
            get { return mIsSelected; }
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

        [DataMember]
        private bool mIsReadOnly;
        [Column(Name = "IsReadOnly")]
        public bool IsReadOnly
        {
            get { return mIsReadOnly; }
            set
            {
                if (mIsReadOnly != value)
                {
                    RaiseNotifyPropertyChanging("IsReadOnly");
                    mIsReadOnly = value;
                    RaiseNotifyPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Index has no attributes and no notifications: it is not serialized, names no column, and
        /// changing it tells no listener.
        /// </summary>
        public int Index { get; set; }

        [DataMember]
        private AnchorType mAnchorType;
        [Column(Name = "AnchorType")]
        public AnchorType AnchorType
        {
            get { return mAnchorType; }
            set
            {
                if (mAnchorType != value)
                {
                    RaiseNotifyPropertyChanging("AnchorType");
                    mAnchorType = value;
                    RaiseNotifyPropertyChanged("AnchorType");
                }
            }
        }

        /// <summary>
        /// AnchorProperty is stored as text alongside AnchorType; the class does not check one
        /// against the other.
        /// </summary>
        [DataMember]
        private string mAnchorProperty;
        [Column(Name = "AnchorProperty")]
        public string AnchorProperty
        {
            get { return mAnchorProperty; }
            set
            {
                if (mAnchorProperty != value)
                {
                    RaiseNotifyPropertyChanging("AnchorProperty");
                    mAnchorProperty = value;
                    RaiseNotifyPropertyChanged("AnchorProperty");
                }
            }
        }

        /// <summary>
        /// From here on, DataMember sits on the property rather than the field, so Position,
        /// ChangeType and PixelWidth are serialized under their property names and deserialization
        /// runs their setters. Each setter compares with the untouched field default, so a stored
        /// Position of 0 raises nothing, while 3 raises both events.
        /// </summary>
        private int mPosition;
       [DataMember]
       [Column(Name = "Position")]
       public int Position
       {
           get { return mPosition; }
           set
           {
               if (mPosition != value)
               {
                   RaiseNotifyPropertyChanging("Position");
                   mPosition = value;
                   RaiseNotifyPropertyChanged("Position");
               }
           }
       }

       private ChangeTypeEnum mChangeType;
       [DataMember]
       [Column(Name = "ChangeType")]
       public ChangeTypeEnum ChangeType
       {
           get { return mChangeType; }
           set
           {
               // ChangeTypeEnum compares by value, so only switching to a different member raises
               // events.
               if (mChangeType != value)
               {
                   RaiseNotifyPropertyChanging("ChangeType");
                   mChangeType = value;
                   RaiseNotifyPropertyChanged("ChangeType");
               }
           }
       }

       /// <summary>
       /// PixelWidth has no range check; any int, including zero or a negative value, is stored and
       /// announced.
       /// </summary>
       private int mPixelWidth;
       [DataMember]
       [Column(Name = "PixelWidth")]
       public int PixelWidth
       {
           get { return mPixelWidth; }
           set
           {
               if (mPixelWidth != value)
               {
                   RaiseNotifyPropertyChanging("PixelWidth");
                   mPixelWidth = value;
                   RaiseNotifyPropertyChanged("PixelWidth");
               }
           }
       }
    }
}
