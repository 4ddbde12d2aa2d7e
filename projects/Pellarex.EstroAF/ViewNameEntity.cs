/*
 * A serializable lookup-view entity whose text and flag properties each wrap a private field and
 * announce changes through the base class's notify methods, and only when the value really
 * changes. Two read-only properties are computed from the others. FullDescription joins name and
 * description for display, and CanDelete follows the script and catalog flags. Because DataMember
 * sits on the properties, DataContractSerializer writes through the setters, so restoring a stored
 * entity runs the same change checks and notifications as editing it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// A lookup view definition, with its key entries and its named SQL lists.
    /// </summary>
    [DataContract]
    public class ViewNameEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties below; they start at their defaults, null
        /// for strings and false for the flags, since the class has no constructor of its own.
        /// </summary>
        string mViewName;
        string mDescription;
        string mCardItemName;
        Boolean mIsFromCatalog;
        Boolean mIsOverride;
        string mEditField;
        string mLabelField;
        string mFunctionality;
        string mDBSources;
        bool mIsFromScript;

        [DataMember]
        [Required(Title = "Name")]
        public string ViewName
        {
            get
            {
                return mViewName;
            }
            set
            {
                // Strings compare by value here, so assigning an equal string, even a separate
                // instance, is a no-op that raises nothing.
                if (mViewName != value)
                {
                    mViewName = value;
                    this.RaiseNotifyPropertyChanged("ViewName");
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
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        [DataMember]
        public string CardItemName
        {
            get
            {
                return mCardItemName;
            }
            set
            {
                if (mCardItemName != value)
                {
                    mCardItemName = value;
                    this.RaiseNotifyPropertyChanged("CardItemName");
                }
            }
        }

        /// <summary>
        /// One of the two inputs to CanDelete.
        /// </summary>
        [DataMember]
        public Boolean IsFromCatalog
        {
            get
            {
                return mIsFromCatalog;
            }
            set
            {
                if (mIsFromCatalog != value)
                {
                    mIsFromCatalog = value;
                    this.RaiseNotifyPropertyChanged("IsFromCatalog");
                }
            }
        }

        [DataMember]
        public Boolean IsOverride
        {
            get
            {
                return mIsOverride;
            }
            set
            {
                if (mIsOverride != value)
                {
                    // Only IsOverride and DBSources raise PropertyChanging before the write; the
                    // other setters raise only PropertyChanged.
                    this.RaiseNotifyPropertyChanging("IsOverride");
                    mIsOverride = value;
                    this.RaiseNotifyPropertyChanged("IsOverride");
                }
            }
        }

        [DataMember]
        [Required(Title = "Campo di edit")]
        public string EditField
        {
            get
            {
                return mEditField;
            }
            set
            {
                if (mEditField != value)
                {
                    mEditField = value;
                    this.RaiseNotifyPropertyChanged("EditField");
                }
            }
        }

        [DataMember]
        public string LabelField
        {
            get
            {
                return mLabelField;
            }
            set
            {
                if (mLabelField != value)
                {
                    mLabelField = value;
                    this.RaiseNotifyPropertyChanged("LabelField");
                }
            }
        }

        [DataMember]
        public string Functionality
        {
            get
            {
                return mFunctionality;
            }
            set
            {
                if (mFunctionality != value)
                {
                    mFunctionality = value;
                    this.RaiseNotifyPropertyChanged("Functionality");
                }
            }
        }


        /// <summary>
        /// Keys and ListNameEntities are plain lists, so adding, removing or replacing items raises
        /// no notification and leaves State alone.
        /// </summary>
        [DataMember]
        public List<ViewNameKeyEntity> Keys { get; set; } = new List<ViewNameKeyEntity>();

        [DataMember]
        public string DBSources
        {
            get { return mDBSources; }
            set
            {
                if (mDBSources != value)
                {
                    // Raised while the field still holds the old value, so a PropertyChanging
                    // handler can read what is about to be replaced.
                    RaiseNotifyPropertyChanging("DBSources");
                    mDBSources = value;
                    RaiseNotifyPropertyChanged("DBSources");
                }
            }
        }

        /// <summary>
        /// Computed, so it is not serialized and never raises its own notification. For example,
        /// ViewName "ABC" and Description "Desc" give "ABC (Desc)", and a null Description gives
        /// "ABC ()".
        /// </summary>
        public string FullDescription
        {
            get
            {
                // Concatenation treats null as empty, so a null ViewName with Description "Desc"
                // gives " (Desc)", and both null give " ()".
                return this.ViewName + " (" + this.Description + ")";
            }
        }

        [DataMember]
        public bool IsFromScript
        {
            get { return mIsFromScript; }
            set
            {
                if (mIsFromScript != value)
                {
                    mIsFromScript = value;
                    this.RaiseNotifyPropertyChanged("IsFromScript");
                    // CanDelete is derived from this flag, so bound editors are told to read it
                    // again as well.
                    this.RaiseNotifyPropertyChanged("CanDelete");
                }
            }
        }

        /// <summary>
        /// It has no setter and no DataMember, so it is never stored; each read works it out again
        /// from the two flags.
        /// </summary>
        public bool CanDelete
        {
            // True when the view came from a script or from the catalog.
            get { return this.IsFromScript || this.IsFromCatalog; }
        }

        /// <summary>
        /// Like Keys, this initializer does not run under DataContractSerializer, so a stored
        /// entity that lacks this member comes back with a null list rather than an empty one.
        /// </summary>
        [DataMember]
        public List<ViewListNameEntity> ListNameEntities { get; set; } = new List<ViewListNameEntity>();
    }
}
