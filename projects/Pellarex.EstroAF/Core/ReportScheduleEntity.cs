/*
 * Report schedule record that reports its changes. Each property pairs a field with a setter that
 * calls RaiseNotifyPropertyChanging before storing and RaiseNotifyPropertyChanged after, passing
 * the property name as a string literal. Column attributes tie properties to storage columns, and
 * StringLen sets text limits on some. Setters differ: some notify on every assignment, others only
 * when the value changes, and TemplateXml notifies nothing.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class ReportScheduleEntity : AbstractUpdatableEntity
    {
        private string mReportItemName;
        /// <summary>
        /// Bound to column ItemName, not to a column named after the property; limited to 70
        /// characters.
        /// </summary>
        [DataMember]
        [Column("ItemName")]
        [StringLen(70)]
        public string ReportItemName
        {
            get { return mReportItemName; }
            set 
            {
                // Notifies even when the same value is assigned again, unlike the guarded setters
                // starting at StartTime. The name string must match the property exactly, so
                // renaming a property means updating its literals too.
                RaiseNotifyPropertyChanging("ReportItemName");
                mReportItemName = value; 
                RaiseNotifyPropertyChanged("ReportItemName");
            }
        }

        private string mReportItemNameDescription;
        [DataMember]
        [Column("ReportItemNameDescription")]
        public string ReportItemNameDescription
        {
            get { return mReportItemNameDescription; }
            set 
            {
                RaiseNotifyPropertyChanging("ReportItemNameDescription");
                mReportItemNameDescription = value;
                RaiseNotifyPropertyChanged("ReportItemNameDescription");
            }
        }

        private string mScheduleName;
        [DataMember]
        [Column("ScheduleName")]
        [StringLen(50)]
        public string ScheduleName
        {
            get { return mScheduleName; }
            set 
            {
                RaiseNotifyPropertyChanging("ScheduleName");
                mScheduleName = value;
                RaiseNotifyPropertyChanged("ScheduleName");
            }
        }

        private string mTime;
        /// <summary>
        /// Time is kept as text of up to 50 characters, separate from the integer StartTime.
        /// </summary>
        [DataMember]
        [Column("Time")]
        [StringLen(50)]
        public string Time
        {
            get { return mTime; }
            set
            {
                RaiseNotifyPropertyChanging("Time");
                mTime = value;
                RaiseNotifyPropertyChanged("Time");
            }
        }

        private string mDescription;
        [DataMember]
        [Column("Description")]
        [StringLen(255)]
        public string Description
        {
            get { return mDescription; }
            set 
            {
                RaiseNotifyPropertyChanging("Description");
                mDescription = value;
                RaiseNotifyPropertyChanged("Description");
            }
        }

        private int mStartTime;
        [DataMember]
        [Column("StartTime")]
        public int StartTime
        {
            get => mStartTime;
            set
            {
                // Guarded setter: assigning the current value raises neither notification.
                if (mStartTime != value)
                {
                    RaiseNotifyPropertyChanging("StartTime");
                    mStartTime = value;
                    RaiseNotifyPropertyChanged("StartTime");
                }
            }
        }

        private ReportScheduleFrequency mFrequencyHour;
        [DataMember]
        [Column("FrequencyHour")]
        public ReportScheduleFrequency FrequencyHour
        {
            get => mFrequencyHour;
            set
            {
                // Enum values compare by their underlying number, so only a different member
                // triggers the notifications.
                if (mFrequencyHour != value)
                {
                    RaiseNotifyPropertyChanging("FrequencyHour");
                    mFrequencyHour = value;
                    RaiseNotifyPropertyChanged("FrequencyHour");
                }
            }
        }

        private bool mIsEnabled;
        [DataMember]
        [Column("IsEnabled")]
        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set 
            {
                // Notifies on every assignment, including setting the flag to its current value.
                RaiseNotifyPropertyChanging("IsEnabled");
                mIsEnabled = value;
                RaiseNotifyPropertyChanged("IsEnabled");
            }
        }

        private int mTemplateMail;
        [DataMember]
        [Column("TemplateMail")]
        public int TemplateMail
        {
            get { return mTemplateMail; }
            set 
            {
                RaiseNotifyPropertyChanging("TemplateMail");
                mTemplateMail = value;
                RaiseNotifyPropertyChanged("TemplateMail");
            }
        }

        private DateTime mLastExecution;
        [DataMember]
        [Column("LastExecution")]
        public DateTime LastExecution
        {
            get { return mLastExecution; }
            set 
            {
                // Unguarded, so reassigning the same timestamp still raises both notifications.
                RaiseNotifyPropertyChanging("LastExecution");
                mLastExecution = value;
                RaiseNotifyPropertyChanged("LastExecution");
            }
        }

        private string mReportUser;
        [DataMember]
        [Column("ReportUser")]
        public string ReportUser
        {
            get { return mReportUser; }
            set 
            {
                RaiseNotifyPropertyChanging("ReportUser");
                mReportUser = value; 
                RaiseNotifyPropertyChanged("ReportUser");
            }
        }

        private ReportScheduleExportType mScheduleExportType;
        [DataMember]
        [Column("ScheduleExportType")]
        public ReportScheduleExportType ScheduleExportType
        {
            get { return mScheduleExportType; }
            set
            {
                if (mScheduleExportType != value)
                {
                    RaiseNotifyPropertyChanging("ScheduleExportType");
                    mScheduleExportType = value;
                    RaiseNotifyPropertyChanged("ScheduleExportType");
                }
            }
        }

        private string mMailAddress;
        [DataMember]
        [Column("MailAddress")]
        public string MailAddress
        {
            get { return mMailAddress; }
            set
            {
                // String != compares contents, so an equal text held by a different instance
                // raises nothing.
                if (mMailAddress != value)
                {
                    RaiseNotifyPropertyChanging("MailAddress");
                    mMailAddress = value;
                    RaiseNotifyPropertyChanged("MailAddress");
                }
            }
        }

        private int mIdMailingList;
        [DataMember]
        [Column("IdMailingList")]
        public int IdMailingList
        {
            get { return mIdMailingList; }
            set
            {
                if (mIdMailingList != value)
                {
                    RaiseNotifyPropertyChanging("IdMailingList");
                    mIdMailingList = value;
                    RaiseNotifyPropertyChanged("IdMailingList");
                }
            }
        }

        private ReportScheduleSendMailType mMailAddressType;
        [DataMember]
        [Column("MailAddressType")]
        public ReportScheduleSendMailType MailAddressType
        {
            get { return mMailAddressType; }
            set
            {
                if (mMailAddressType != value)
                {
                    RaiseNotifyPropertyChanging("MailAddressType");
                    mMailAddressType = value;
                    RaiseNotifyPropertyChanged("MailAddressType");
                }
            }
        }

        /// <summary>
        /// Protected, so derived classes can write it directly without notification.
        /// </summary>
        protected string mTemplateXml;
        [DataMember]
        [Column("TemplateXml")]
        public string TemplateXml
        {
            get { return mTemplateXml; }
            // No notifications here, so listeners are not told when TemplateXml changes.
            set
            {
                mTemplateXml = value;
            }
        }

        private bool mIsEditing;
        /// <summary>
        /// Indica se l'utente torna all'interfaccia web di modifica del report anche se ha da poco creato la pianificazione stessa, in modo da poter utilizzare lo stesso xml di default
        /// </summary>
        [DataMember]
        public bool IsEditing
        {
            // IsEditing is a data member without a Column attribute.
            get { return mIsEditing; }
            set 
            {
                if (mIsEditing != value)
                {
                    RaiseNotifyPropertyChanging("IsEditing");
                    mIsEditing = value;
                    RaiseNotifyPropertyChanged("IsEditing");
                }
            }
        }

        private DateTime mScheduledRun;
        [DataMember]
        [Column(Name = "ScheduledRun")]
        public DateTime ScheduledRun
        {
            get { return mScheduledRun; }
            set
            {
                // DateTime equality compares ticks only, so values that differ just in Kind count
                // as equal and raise nothing.
                if (mScheduledRun != value)
                {
                    RaiseNotifyPropertyChanging("ScheduledRun");
                    mScheduledRun = value;
                    RaiseNotifyPropertyChanged("ScheduledRun");
                }
            }
        }
    }



}
