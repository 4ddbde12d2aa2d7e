/*
 * Stores one view of a data list: its position, list and source list names, header, type,
 * visibility, detail SQL and several mode flags. Every property uses the same guarded setter. It
 * calls the changing notification, assigns and calls the changed notification only when the new
 * value differs, so bindings see each real change once. DataListConfigurationEntity.VerifyViews
 * reads Position, IsVisible and Header to report visible views that share a position.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DataListViewConfigurationEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// Defaults to 0, so views created without a position share slot 0 and, if they are
        /// visible, VerifyViews reports them together.
        /// </summary>
        private int mPosition;
        private string mListName;
        /// <summary>
        /// Serves as the view's name in the VerifyViews conflict message, joined with the other
        /// headers in the group.
        /// </summary>
        private string mHeader;
        private DataListViewTypeEnum mType;
        /// <summary>
        /// Only the Visible value counts in the position check; any other value lets the view share
        /// a position without error.
        /// </summary>
        private DataListViewIsVisibleType mIsVisible;
        /// <summary>
        /// Stored on its own rather than derived from DetailSql, so the flag and the text can
        /// disagree; HasDefaultDetailSql on the list configuration, by contrast, is computed from
        /// its text.
        /// </summary>
        private bool mHasDetailSql;
        private string mDetailSql;
        private string mOnlineDayColumn;
        private bool mUseSimpleMode;
        private bool mDeleteCustomization;
        private bool mIsDefaultView;
        private string mSourceListName;

        /// <summary>
        /// No range check is made here, so negative or repeated values are accepted; only
        /// duplicates among visible views are flagged later by VerifyViews.
        /// </summary>
        [DataMember]
        public int Position
        {
            get { return mPosition; }
            set
            {
                if (mPosition != value)
                {
                    // The changing call runs while the getter still returns the old value, and the
                    // changed call runs after it returns the new one.
                    RaiseNotifyPropertyChanging("Position");
                    mPosition = value;
                    RaiseNotifyPropertyChanged("Position");
                }
            }
        }

        [DataMember]
        public string ListName
        {
            get { return mListName; }
            set
            {
                if (mListName != value)
                {
                    RaiseNotifyPropertyChanging("ListName");
                    mListName = value;
                    RaiseNotifyPropertyChanged("ListName");
                }
            }
        }

        [DataMember]
        public string Header
        {
            get { return mHeader; }
            set
            {
                if (mHeader != value)
                {
                    RaiseNotifyPropertyChanging("Header");
                    mHeader = value;
                    RaiseNotifyPropertyChanged("Header");
                }
            }
        }

        [DataMember]
        public DataListViewTypeEnum Type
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
        public DataListViewIsVisibleType IsVisible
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

        [DataMember]
        public bool HasDetailSql
        {
            get { return mHasDetailSql; }
            set
            {
                if (mHasDetailSql != value)
                {
                    RaiseNotifyPropertyChanging("HasDetailSql");
                    mHasDetailSql = value;
                    RaiseNotifyPropertyChanged("HasDetailSql");
                }
            }
        }

        [DataMember]
        public string DetailSql
        {
            get { return mDetailSql; }
            set
            {
                if (mDetailSql != value)
                {
                    RaiseNotifyPropertyChanging("DetailSql");
                    mDetailSql = value;
                    RaiseNotifyPropertyChanged("DetailSql");
                }
            }
        }

        [DataMember]
        public string OnlineDayColumn
        {
            get { return mOnlineDayColumn; }
            set
            {
                if (mOnlineDayColumn != value)
                {
                    RaiseNotifyPropertyChanging("OnlineDayColumn");
                    mOnlineDayColumn = value;
                    RaiseNotifyPropertyChanged("OnlineDayColumn");
                }
            }
        }

        /// <summary>
        /// The only property in this class with a Column attribute, naming UseSimpleMode as its
        /// column.
        /// </summary>
        [DataMember]
        [Column(Name = "UseSimpleMode")]
        public bool UseSimpleMode
        {
            get { return mUseSimpleMode; }
            set
            {
                if (mUseSimpleMode != value)
                {
                    RaiseNotifyPropertyChanging("UseSimpleMode");
                    mUseSimpleMode = value;
                    RaiseNotifyPropertyChanged("UseSimpleMode");
                }
            }
        }

        [DataMember]
        public bool DeleteCustomization
        {
            get { return mDeleteCustomization; }
            set
            {
                if (mDeleteCustomization != value)
                {
                    RaiseNotifyPropertyChanging("DeleteCustomization");
                    mDeleteCustomization = value;
                    RaiseNotifyPropertyChanged("DeleteCustomization");
                }
            }
        }

        /// <summary>
        /// Nothing in this class or in VerifyViews limits how many views set this flag at once.
        /// </summary>
        [DataMember]
        public bool IsDefaultView
        {
            get { return mIsDefaultView; }
            set
            {
                if (mIsDefaultView != value)
                {
                    RaiseNotifyPropertyChanging("IsDefaultView");
                    mIsDefaultView = value;
                    RaiseNotifyPropertyChanged("IsDefaultView");
                }
            }
        }

        [DataMember]
        public string SourceListName
        {
            get { return mSourceListName; }
            set
            {
                if (mSourceListName != value)
                {
                    RaiseNotifyPropertyChanging("SourceListName");
                    mSourceListName = value;
                    RaiseNotifyPropertyChanged("SourceListName");
                }
            }
        }
    }
}
