/*
 * Represents one key of a designer view: its number, field, table, description, list name and type
 * name, plus flags for whether it is included and whether it is an override or comes from the
 * catalog or a script. Setters store the value and raise a changed notification only when it
 * differs. CanBeDeleted and IsReadOnly are computed on each read from the source flags and the
 * current designer context, so the IsOverride, IsFromCatalog and IsFromScript setters also
 * announce CanBeDeleted.
 */
using Pellarex.EstroAF.Core;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;

namespace Pellarex.EstroAF.Designer
{
    public class ViewNameKeyEntity : AbstractUpdatableEntity
    {
        #region private vars

        private short mNumber;

        private string mField;

        private string mTable;

        private string mDescription;

        private bool mInclude;

        private bool mIsOverride;

        private bool mIsFromCatalog;

        private bool mIsFromScript;

        private string mListName;

        private string mNetType;

        #endregion private vars

        /// <summary>
        /// Number, Field and Description are the members marked Required, each with an Italian
        /// title.
        /// </summary>
        [DataMember]
        [Required(Title = "Numero")]
        public short Number
        {
            get
            {
                return mNumber;
            }
            set
            {
                if (mNumber != value)
                {
                    mNumber = value;
                    RaiseNotifyPropertyChanged("Number");
                }
            }
        }

        [DataMember]
        [Required(Title = "Campo")]
        public string Field
        {
            get
            {
                return mField;
            }
            set
            {
                if (mField != value)
                {
                    mField = value;
                    RaiseNotifyPropertyChanged("Field");
                }
            }
        }

        [DataMember]
        public string Table
        {
            get
            {
                return mTable;
            }
            set
            {
                if (mTable != value)
                {
                    mTable = value;
                    RaiseNotifyPropertyChanged("Table");
                }
            }
        }

        [DataMember]
        [Required(Title = "Descrizione")]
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
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Computed as the inverse of Include, so a key with Include false reports IsHide true.
        /// </summary>
        public bool IsHide
        {
            get
            { return !mInclude; }
        }

        [DataMember]
        public bool Include
        {
            get
            {
                return mInclude;
            }
            set
            {
                if (mInclude != value)
                {
                    mInclude = value;
                    RaiseNotifyPropertyChanged("Include");
                }
            }
        }

        [DataMember]
        public bool IsOverride
        {
            get
            {
                return mIsOverride;
            }
            set
            {
                if (mIsOverride != value)
                {
                    mIsOverride = value;
                    RaiseNotifyPropertyChanged("IsOverride");
                    RaiseNotifyPropertyChanged("CanBeDeleted");
                }
            }
        }

        [DataMember]
        public bool IsFromCatalog
        {
            get
            {
                return mIsFromCatalog;
            }
            set
            {
                if (mIsFromCatalog != value)
                {
                    // CanBeDeleted reads this flag, so its notification is raised here too and
                    // bound views re-evaluate it.
                    mIsFromCatalog = value;
                    RaiseNotifyPropertyChanged("IsFromCatalog");
                    RaiseNotifyPropertyChanged("CanBeDeleted");
                }
            }
        }

        [DataMember]
        public bool IsFromScript
        {
            get
            {
                return mIsFromScript;
            }
            set
            {
                if (mIsFromScript != value)
                {
                    mIsFromScript = value;
                    RaiseNotifyPropertyChanged("IsFromScript");
                    RaiseNotifyPropertyChanged("CanBeDeleted");
                }
            }
        }

        [DataMember]
        public string ListName
        {
            get
            {
                return mListName;
            }
            set
            {
                if (mListName != value)
                {
                    mListName = value;
                    RaiseNotifyPropertyChanged("ListName");
                }
            }
        }

        /// <summary>
        /// Which flag decides depends on the designer mode: in the SDK editor a key is deletable
        /// when it comes from the catalog, otherwise when it comes from a script. For example with
        /// IsEditorSDK false, IsFromCatalog true and IsFromScript false the result is false, so
        /// IsReadOnly is true. EstroAFDesignerContext.Current must be set before this is read,
        /// since it is dereferenced without a check.
        /// </summary>
        public bool CanBeDeleted
        {
            get
            {
                if (EstroAFDesignerContext.Current.IsEditorSDK)
                {
                    return IsFromCatalog;
                }
                return IsFromScript;
            }
        }

        /// <summary>
        /// The opposite of CanBeDeleted, so it follows the same designer-mode rule.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return !CanBeDeleted;
            }
        }

        [DataMember]
        public string NetType
        {
            get
            {
                return mNetType;
            }
            set
            {
                if (mNetType != value)
                {
                    // Only NetType raises the changing notification before the value is stored;
                    // every other setter in this class raises just the changed one.
                    RaiseNotifyPropertyChanging("NetType");
                    mNetType = value;
                    RaiseNotifyPropertyChanged("NetType");
                }
            }
        }
    }
}
