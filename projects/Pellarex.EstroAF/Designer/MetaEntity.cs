/*
 * Data-contract entities for the designer: an enum definition with its list of items, plus a plain
 * card item record. The notifying setters raise a change notification only when the new value
 * differs from the stored one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Designer
{
    /// <summary>
    /// Plain holder with auto-properties; unlike the entities below it raises no change
    /// notifications and carries no data-contract attributes.
    /// </summary>
    public class CardItemEntity
    {
        public string ItemName { get; set; }

        public string Description { get; set; }

        public bool IsCustom { get; set; }
    }    

    [DataContract]
    public class EnumEntity : AbstractUpdatableEntity
    {
        private string mName;

        [DataMember]
        [Required(Title = "Nome")]
        public string Name
        {
            get { return mName; }
            set
            {
                if (mName != value)
                {
                    mName = value;
                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }
        private List<EnumItemEntity> mValues;

        [DataMember]
        public List<EnumItemEntity> Values
        {
            // Replacing the list raises "Values", but adding or removing items in the same list
            // raises nothing here.
            get { return mValues; }
            set
            {
                if (mValues != value)
                {
                    mValues = value;
                    RaiseNotifyPropertyChanged("Values");
                }
            }
        }
        private bool mIsCustom;

        [DataMember]
        [Column(Name = "IsCustom")]
        public bool IsCustom
        {
            get { return mIsCustom; }
            set
            {
                if (mIsCustom != value)
                {
                    mIsCustom = value;
                    RaiseNotifyPropertyChanged("IsCustom");
                }
            }
        }

        private bool mIsScriptEnumName;
        [DataMember]
        public bool IsFromScript
        {
            get { return mIsScriptEnumName; }
            set
            {
                if (mIsScriptEnumName != value)
                {
                    mIsScriptEnumName = value;

                    // The notification goes out under the name "IsScriptEnumName", and "CanDelete"
                    // is raised too because CanDelete is computed from this value.
                    RaiseNotifyPropertyChanged("IsScriptEnumName");
                    RaiseNotifyPropertyChanged("CanDelete");
                }
            }
        }
        /// <summary>
        /// Not a DataMember, so it is recomputed on each read and never serialized.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // In editor SDK mode every enum can be deleted; otherwise only enums coming from
                // script can.
                if (EstroAFDesignerContext.Current.IsEditorSDK)
                {
                    return true;
                }
                
                return IsFromScript;
            }
        }
        /// <summary>
        /// Auto-property with no DataMember and no notification, so it is neither serialized nor
        /// observed.
        /// </summary>
        public bool IsFrameworkEnum { get; set; } 
    }

    [DataContract]
    public class EnumItemEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// Integer value of the enum item, paired with Text as its display label.
        /// </summary>
        private int mValue;

        [DataMember]
        public int Value
        {
            get { return mValue; }
            set
            {
                if (mValue != value)
                {
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }
        private string mText;

        [DataMember]
        public string Text
        {
            get { return mText; }
            set
            {
                if (mText != value)
                {
                    mText = value;
                    RaiseNotifyPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Not a DataMember, so it is not serialized with the item.
        /// </summary>
        public string ImageQualifiedName { get; set; }
    }
}
