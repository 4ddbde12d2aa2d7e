/*
 * Holds a report card entity's panel title and type, parent, enabled flag, group and data source
 * strings, item, viewer type, description and a list of filter rows. The constructor sets defaults
 * through the notifying setters, so a new instance already has an empty filter list and a non-null
 * item and description. OnIsValid walks the filter rows that are neither deleted nor detached. For
 * each one it adds an error for a missing field name, table name or title, keyed by the row's
 * position in ReportFilters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Linq;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPReportEntityBase : AbstractCardEntity
    {
        private string mPanelTitle;

        [DataMember]
        public string PanelTitle
        {
            get
            { return mPanelTitle; }
            set
            {
                if (mPanelTitle != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PanelTitle));
                    mPanelTitle = value;
                    RaiseNotifyPropertyChanged(nameof(PanelTitle));
                }
            }
        }

        /// <summary>
        /// PanelType and ViewerType are enums compared by value. The constructor leaves both unset,
        /// so each starts at its zero value.
        /// </summary>
        private PanelType mPanelType;

        [DataMember]
        public PanelType PanelType
        {
            get
            { return mPanelType; }
            set
            {
                if (mPanelType != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PanelType));
                    mPanelType = value;
                    RaiseNotifyPropertyChanged(nameof(PanelType));
                }
            }
        }
        /// <summary>
        /// Parent, Groups and DBSources are plain strings, and OnIsValid does not check them.
        /// </summary>
        private string mParent;

        [DataMember]
        public string Parent
        {
            get { return mParent; }
            set
            {
                if (mParent != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Parent));
                    mParent = value;
                    RaiseNotifyPropertyChanged(nameof(Parent));
                }
            }
        }

        private bool mEnabled;

        [DataMember]
        public bool Enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Enabled));
                    mEnabled = value;
                    RaiseNotifyPropertyChanged(nameof(Enabled));
                }
            }
        }

        private string mGroups;

        [DataMember]
        public string Groups
        {
            get { return mGroups; }
            set
            {
                if (mGroups != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Groups));
                    mGroups = value;
                    RaiseNotifyPropertyChanged(nameof(Groups));
                }
            }
        }

        private string mDBSources;

        [DataMember]
        public string DBSources
        {
            get { return mDBSources; }
            set
            {
                if (mDBSources != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DBSources));
                    mDBSources = value;
                    RaiseNotifyPropertyChanged(nameof(DBSources));
                }
            }
        }

        private string mItem;

        [DataMember]
        public string Item
        {
            get { return mItem; }
            set
            {
                if (mItem != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Item));
                    mItem = value;
                    RaiseNotifyPropertyChanged(nameof(Item));
                }
            }
        }

        private ReportViewerType mViewerType;

        [DataMember]
        public ReportViewerType ViewerType
        {
            get
            {
                return mViewerType;
            }
            set
            {
                if (mViewerType != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ViewerType));
                    mViewerType = value;
                    RaiseNotifyPropertyChanged(nameof(ViewerType));
                }
            }
        }

        private string mDescription;

        [DataMember]
        public string Description
        {
            get
            { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Description));
                    mDescription = value;
                    RaiseNotifyPropertyChanged(nameof(Description));
                }
            }
        }

        /// <summary>
        /// The backing field is named mReportFields but holds ReportFilters. Only replacing the
        /// whole list goes through this setter's notifications; adding or editing items does not.
        /// </summary>
        private ObservableList<SDPReportFilterRow> mReportFields;

        [DataMember]
        public ObservableList<SDPReportFilterRow> ReportFilters
        {
            get { return mReportFields; }
            set
            {
                // OnIsValid calls Where on this list, so it assumes the list is non-null. If the
                // list is set to null, validation throws.
                if (mReportFields != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ReportFilters));
                    mReportFields = value;
                    RaiseNotifyPropertyChanged(nameof(ReportFilters));
                }
            }
        }

        /// <summary>
        /// Each of the six assignments goes through a setter and differs from the field's default,
        /// so all six raise changing and changed notifications during construction. Enabled becomes
        /// true, and DBSources and Groups receive fixed default words.
        /// </summary>
        public SDPReportEntityBase() : base()
        {
            ReportFilters = new ObservableList<SDPReportFilterRow>();
            Item = string.Empty;
            Description = string.Empty;
            Enabled = true;
            DBSources = "Tutte";
            Groups = "Tutti";
        }
        

        #region Checks
        /// <summary>
        /// Only rows whose State is neither Deleted nor Detached are checked, so a removed row with
        /// empty fields adds no error. One row can add up to three errors.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            foreach (var filterRow in ReportFilters.Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted && a.State != Pellarex.EstroAF.EntityState.Detached))
            {
                if (string.IsNullOrEmpty(filterRow.FieldName))
                {
                    // The key uses IndexOf on the full list, including deleted rows, so it matches
                    // the row's position there. For example, with the rows [deleted, blank], the
                    // blank row produces the key ReportFilters.1, not 0.
                    messageList.Add(new MessageItem("Inserire una proprietà valida ed utilizzata dal file .rpt !", -1, "ReportFilters." + ReportFilters.IndexOf(filterRow).ToString(), MessageType.Error));
                }
                // The check uses RealTableName, not Table, so a row that has only Table filled in
                // still fails here.
                if (string.IsNullOrEmpty(filterRow.RealTableName))
                {
                    messageList.Add(new MessageItem("Inserire una tabella valida ed utilizzata dal file .rpt !", -1, "ReportFilters." + ReportFilters.IndexOf(filterRow).ToString(), MessageType.Error));
                }
                if (string.IsNullOrEmpty(filterRow.Title))
                {
                    // IsNullOrEmpty treats a space as non-empty, so a Title made only of
                    // whitespace passes this check.
                    messageList.Add(new MessageItem("Inserire una descrizione !", -1, "ReportFilters." + ReportFilters.IndexOf(filterRow).ToString(), MessageType.Error));
                }
            }
        }
        #endregion

    }
}
