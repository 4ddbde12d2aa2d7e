/*
 * Defines two data entities used in an import. RowData is an updatable entity with ten
 * column-mapped properties: a name, a file, an enabled flag, source and group strings, a graphic
 * area size, a report file with its description, and a list name. CloudImportDBLogItemEntity is a
 * temp table item that pairs a log text with a success flag. Each setter compares the new value
 * against its backing field. Only on a change does it raise a changing notification, store the
 * value and raise a changed notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class RowData : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields. Until a setter fills them, the strings are null, the integers zero and
        /// the flag false.
        /// </summary>
        private string mName;
        private string mFile;
        private bool mEnabled;
        private string mDBSources;
        private string mGroups;
        private int mGraphicAreaWidth;
        private int mGraphicAreaHeight;
        private string mReportFile;
        private string mReportFileDescription;
        private string mListName;

        /// <summary>
        /// DataMember sits on the property, so deserialization assigns through this setter and
        /// raises the same notifications as code does.
        /// </summary>
        [DataMember]
        [Column(Name = "Name")]
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                // Strings compare by value, so a different instance holding the same text raises
                // nothing.
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging("Name");

                    mName = value;

                    RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        [DataMember]
        [Column(Name = "File")]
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

        [DataMember]
        [Column(Name = "Enabled")]
        public bool Enabled
        {
            get
            {
                return mEnabled;
            }
            set
            {
                // Value-type comparison: setting the same flag again does nothing and raises no
                // events.
                if (mEnabled != value)
                {
                    RaiseNotifyPropertyChanging("Enabled");

                    mEnabled = value;

                    RaiseNotifyPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// DBSources and Groups are single strings. Any structure inside them is left to the code
        /// that reads them.
        /// </summary>
        [DataMember]
        [Column(Name = "DBSources")]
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
                    RaiseNotifyPropertyChanging("DBSources");

                    mDBSources = value;

                    RaiseNotifyPropertyChanged("DBSources");
                }
            }
        }

        [DataMember]
        [Column(Name = "Groups")]
        public string Groups
        {
            get
            {
                return mGroups;
            }
            set
            {
                if (mGroups != value)
                {
                    RaiseNotifyPropertyChanging("Groups");

                    mGroups = value;

                    RaiseNotifyPropertyChanged("Groups");
                }
            }
        }

        /// <summary>
        /// There is no range check: zero or negative widths and heights are stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "GraphicAreaWidth")]
        public int GraphicAreaWidth
        {
            get
            {
                return mGraphicAreaWidth;
            }
            set
            {
                if (mGraphicAreaWidth != value)
                {
                    RaiseNotifyPropertyChanging("GraphicAreaWidth");

                    mGraphicAreaWidth = value;

                    RaiseNotifyPropertyChanged("GraphicAreaWidth");
                }
            }
        }

        [DataMember]
        [Column(Name = "GraphicAreaHeight")]
        public int GraphicAreaHeight
        {
            get
            {
                return mGraphicAreaHeight;
            }
            set
            {
                if (mGraphicAreaHeight != value)
                {
                    RaiseNotifyPropertyChanging("GraphicAreaHeight");

                    mGraphicAreaHeight = value;

                    RaiseNotifyPropertyChanged("GraphicAreaHeight");
                }
            }
        }

        /// <summary>
        /// ReportFile and ReportFileDescription are stored independently; setting one does not
        /// change the other.
        /// </summary>
        [DataMember]
        [Column(Name = "ReportFile")]
        public string ReportFile
        {
            get
            {
                return mReportFile;
            }
            set
            {
                if (mReportFile != value)
                {
                    RaiseNotifyPropertyChanging("ReportFile");

                    mReportFile = value;

                    RaiseNotifyPropertyChanged("ReportFile");
                }
            }
        }

        [DataMember]
        [Column(Name = "ReportFileDescription")]
        public string ReportFileDescription
        {
            get
            {
                return mReportFileDescription;
            }
            set
            {
                if (mReportFileDescription != value)
                {
                    RaiseNotifyPropertyChanging("ReportFileDescription");

                    mReportFileDescription = value;

                    RaiseNotifyPropertyChanged("ReportFileDescription");
                }
            }
        }

        /// <summary>
        /// Mapped to the ListName column. In this class every column name matches its property name
        /// one for one.
        /// </summary>
        [DataMember]
        [Column(Name = "ListName")]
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
                    RaiseNotifyPropertyChanging("ListName");

                    mListName = value;

                    RaiseNotifyPropertyChanged("ListName");
                }
            }
        }

        /// <summary>
        /// Only delegates to the base constructor, so all fields keep their default values.
        /// </summary>
        public RowData(): base()
        {

        }
    }

    //Aggiunto per logCloud
    [DataContract]
    public class CloudImportDBLogItemEntity : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields for one log entry: its text and whether it is marked successful.
        /// </summary>
        private string mLog;
        private bool mSuccess;

        /// <summary>
        /// Mapped to the Log column. A null or empty text is accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "Log")]
        public string Log
        {
            get
            {
                return mLog;
            }
            set
            {
                if (mLog != value)
                {
                    RaiseNotifyPropertyChanging("Log");

                    mLog = value;

                    RaiseNotifyPropertyChanged("Log");
                }
            }
        }

        [DataMember]
        [Column(Name = "Success")]
        public bool Success
        {
            get
            {
                return mSuccess;
            }
            set
            {
                // Only a real change of the flag raises notifications. The default is false, so
                // setting false on a new item raises none.
                if (mSuccess != value)
                {
                    RaiseNotifyPropertyChanging("Success");

                    mSuccess = value;

                    RaiseNotifyPropertyChanged("Success");
                }
            }
        }
        /// <summary>
        /// Leaves Log null and Success false.
        /// </summary>
        public CloudImportDBLogItemEntity() : base()
        {

        }
    }
}
