/*
 * Describes one site-map entry: a title, a controller name, a name, a parent container given as a
 * string, a nesting level, and six boolean flags marking custom, container, data-list, detail,
 * page and restricted items. All members are serialized data members with no column mappings.
 * Every setter compares with the stored value and, only on a change, raises changing, stores the
 * value and raises changed.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class SiteMapItemEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// Title equality is by string value; going from null to an empty string counts as a change
        /// and raises notifications.
        /// </summary>
        private string mTitle;
        [DataMember]
        public string Title
        {
            get { return mTitle; }
            set
            {
                if (mTitle != value)
                {
                    this.RaiseNotifyPropertyChanging("Title");
                    mTitle = value;
                    this.RaiseNotifyPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// The controller name is kept as text; it is not resolved or validated here.
        /// </summary>
        private string mController;
        [DataMember]
        public string Controller
        {
            get { return mController; }
            set
            {
                if (mController != value)
                {
                    this.RaiseNotifyPropertyChanging("Controller");
                    mController = value;
                    this.RaiseNotifyPropertyChanged("Controller");
                }
            }
        }

        /// <summary>
        /// Refers to the parent by a string value, not by object reference, so a missing or
        /// misspelled parent is not detected here.
        /// </summary>
        private string mParentContainer;
        [DataMember]
        public string ParentContainer
        {
            get { return mParentContainer; }
            set
            {
                if (mParentContainer != value)
                {
                    this.RaiseNotifyPropertyChanging("ParentContainer");
                    mParentContainer = value;
                    this.RaiseNotifyPropertyChanged("ParentContainer");
                }
            }
        }

        /// <summary>
        /// Name is separate from Title; changing one raises no notification for the other.
        /// </summary>
        private string mName;
        [DataMember]
        public string Name
        {
            get { return mName; }
            set
            {
                if (mName != value)
                {
                    this.RaiseNotifyPropertyChanging("Name");
                    mName = value;
                    this.RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The six flags below are independent booleans. Nothing here keeps them mutually
        /// exclusive, so an item can be both IsContainer and IsPage.
        /// </summary>
        private bool mIsCustom;
        [DataMember]
        public bool IsCustom
        {
            get { return mIsCustom; }
            set
            {
                if (mIsCustom != value)
                {
                    this.RaiseNotifyPropertyChanging("IsCustom");
                    mIsCustom = value;
                    this.RaiseNotifyPropertyChanged("IsCustom");
                }
            }
        }
        
        /// <summary>
        /// Setting IsContainer does not alter Level or ParentContainer; each setter touches only
        /// its own field.
        /// </summary>
        private bool mIsContainer;
        [DataMember]
        public bool IsContainer
        {
            get { return mIsContainer; }
            set
            {
                if (mIsContainer != value)
                {
                    this.RaiseNotifyPropertyChanging("IsContainer");
                    mIsContainer = value;
                    this.RaiseNotifyPropertyChanged("IsContainer");
                }
            }
        }

        /// <summary>
        /// IsDatalist and IsDetail are stored like the other flags and default to false.
        /// </summary>
        private bool mIsDatalist;
        [DataMember]
        public bool IsDatalist
        {
            get { return mIsDatalist; }
            set
            {
                if (mIsDatalist != value)
                {
                    this.RaiseNotifyPropertyChanging("IsDatalist");
                    mIsDatalist = value;
                    this.RaiseNotifyPropertyChanged("IsDatalist");
                }
            }
        }

        private bool mIsDetail;
        [DataMember]
        public bool IsDetail
        {
            get { return mIsDetail; }
            set
            {
                if (mIsDetail != value)
                {
                    this.RaiseNotifyPropertyChanging("IsDetail");
                    mIsDetail = value;
                    this.RaiseNotifyPropertyChanged("IsDetail");
                }
            }
        }

        private bool mIsPage;
        [DataMember]
        public bool IsPage
        {
            get { return mIsPage; }
            set
            {
                if (mIsPage != value)
                {
                    this.RaiseNotifyPropertyChanging("IsPage");
                    mIsPage = value;
                    this.RaiseNotifyPropertyChanged("IsPage");
                }
            }
        }

        /// <summary>
        /// This is a flag only; no access check happens in this class.
        /// </summary>
        private bool mIsRestricted;
        [DataMember]
        public bool IsRestricted
        {
            get { return mIsRestricted; }
            set
            {
                if (mIsRestricted != value)
                {
                    this.RaiseNotifyPropertyChanging("IsRestricted");
                    mIsRestricted = value;
                    this.RaiseNotifyPropertyChanged("IsRestricted");
                }
            }
        }

        /// <summary>
        /// Plain integer depth with no range check. Nothing ties it to ParentContainer, so a
        /// child's Level is not derived from its parent's.
        /// </summary>
        private int mLevel;
        [DataMember]
        public int Level
        {
            get
            {
                return mLevel;
            }
            set
            {
                // Reassigning the current level raises nothing; a change from 0 to 1 raises
                // changing, then changed, for Level.
                if (mLevel != value)
                {
                    this.RaiseNotifyPropertyChanging("Level");                      
                    mLevel = value;
                    this.RaiseNotifyPropertyChanged("Level");
                }
            }
        }
    }
}
