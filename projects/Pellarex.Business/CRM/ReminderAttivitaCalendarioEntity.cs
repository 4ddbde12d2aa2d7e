/*
 * Holds reminder data for calendar activities: a subject and start date as text items, a notifying
 * list of reminder rows, a plain list of reminders and calendar storage items. The constructor
 * gives the row list a starting value.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ReminderAttivitaCalendarioEntity : AbstractModalEntity
    {
        #region Field Members
        private TextItem mSubject;
        private TextItem mStartDate;
        private ObservableList<RigaReminder> mReminder;

        #endregion Field Members
        public ReminderAttivitaCalendarioEntity()
        {
            // Set through the property, so changing and changed fire once during construction; a
            // DataContractSerializer does not run constructors, so after deserialization the list
            // holds only what was serialized.
            this.Reminder = new ObservableList<RigaReminder>();
        }
        /// <summary>
        /// Adds nothing to messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region Present Members

        [DataMember]
        public TextItem Subject
        {
            get { return mSubject; }
            set
            {
                if (mSubject != value)
                {
                    this.RaiseNotifyPropertyChanging("Subject");
                    mSubject = value;
                    this.RaiseNotifyPropertyChanged("Subject");
                }
            }
        }

        [DataMember]
        public TextItem StartDate
        {
            get { return mStartDate; }
            set
            {
                if (mStartDate != value)
                {
                    this.RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    this.RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }

        [DataMember]
        public ObservableList<RigaReminder> Reminder
        {
            get { return mReminder; }
            set
            {
                if (mReminder != value)
                {
                    this.RaiseNotifyPropertyChanging("Reminder");
                    mReminder = value;
                    this.RaiseNotifyPropertyChanged("Reminder");
                }
            }
        }

        /// <summary>
        /// The type name is written in full because inside this class the bare name Reminder
        /// resolves to the Reminder property; this list starts null and its setter raises no
        /// notification.
        /// </summary>
        [DataMember]
        public List<Pellarex.CRM.Reminder> ReminderList { get; set; }

        [DataMember]
        public ObservableList<AttivitaCalendarioStorage> AttivitaCalendario { get; set; }

        #endregion
    }
}
