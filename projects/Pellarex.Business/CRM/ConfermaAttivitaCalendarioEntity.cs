/*
 * Holds the data of a calendar appointment being confirmed: two text items, start and end dates
 * and hours, operator and subject, plus the activity, its ids, a modify flag, recurrence data and
 * calendar storage items. The eight fields behind the first properties raise changing and changed
 * notifications around each store, while the later auto-properties raise none. The DevExpress
 * scheduler import supplies the Appointment type.
 */
using DevExpress.XtraScheduler;

namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The KnownType attribute registers Appointment with the serializer for this contract;
    /// Appointment is the declared type of RecurrencePattern.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(Appointment))]
    public class ConfermaAttivitaCalendarioEntity : AbstractModalEntity
    {
        #region Present Members
        /// <summary>
        /// Backing fields of the notifying properties below; in this type each is written only
        /// inside its own setter.
        /// </summary>
        private TextItem mTesto;
        private TextItem mTesto1;
        private DateTime mStartDate;
        private DateTime mEndDate;
        private int mStartHour;
        private int mEndHour;
        private string mOperatore;
        private string mSubject;

        [System.Runtime.Serialization.DataMember]
        public TextItem Testo
        {
            get { return mTesto; }
            set
            {
                // The equality check keeps a repeated assignment from raising notifications; for
                // TextItem it relies on whatever != means for that type.
                if (mTesto != value)
                {
                    // Changing goes out before the store and Changed after, so handlers see the
                    // old value first and the new one second.
                    RaiseNotifyPropertyChanging("Testo");
                    mTesto = value;
                    RaiseNotifyPropertyChanged("Testo");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public TextItem Testo1
        {
            get { return mTesto1; }
            set
            {
                if (mTesto1 != value)
                {
                    RaiseNotifyPropertyChanging("Testo1");
                    mTesto1 = value;
                    RaiseNotifyPropertyChanged("Testo1");
                }
            }
        }

        /// <summary>
        /// StartDate and EndDate are DateTime values compared by value, so setting the same instant
        /// again raises nothing.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime StartDate
        {
            get { return mStartDate; }

            set
            {
                if (mStartDate != value)
                {
                    RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public DateTime EndDate
        {
            get { return mEndDate; }

            set
            {
                if (mEndDate != value)
                {
                    RaiseNotifyPropertyChanging("EndDate");
                    mEndDate = value;
                    RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }

        /// <summary>
        /// StartHour and EndHour are separate integers beside the dates; nothing here checks their
        /// range or that EndHour follows StartHour.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int StartHour
        {
            get { return mStartHour; }

            set
            {
                if (mStartHour != value)
                {
                    RaiseNotifyPropertyChanging("StartHour");
                    mStartHour = value;
                    RaiseNotifyPropertyChanged("StartHour");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public int EndHour
        {
            get { return mEndHour; }

            set
            {
                if (mEndHour != value)
                {
                    RaiseNotifyPropertyChanging("EndHour");
                    mEndHour = value;
                    RaiseNotifyPropertyChanged("EndHour");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string Operatore
        {
            get { return mOperatore; }

            set
            {
                if (mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string Subject
        {
            get { return mSubject; }

            set
            {
                if (mSubject != value)
                {
                    RaiseNotifyPropertyChanging("Subject");
                    mSubject = value;
                    RaiseNotifyPropertyChanged("Subject");
                }
            }
        }

        /// <summary>
        /// From here on the members are auto-properties: changing them raises no notification, so
        /// anything bound to them is not told of updates.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public AttivitaEntity AttivitaCardEntity { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int IdAttivita { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int ScheduleID { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool Modifica { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string RecurrenceInfo { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int Type { get; set; }

        [System.Runtime.Serialization.DataMember]
        public int RecurrenceIdAttivita { get; set; }

        /// <summary>
        /// Kept as a DevExpress Appointment while RecurrenceInfo is a plain string; nothing in this
        /// type keeps the two in step.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Appointment RecurrencePattern { get; set; }

        [System.Runtime.Serialization.DataMember]
        public ObservableList<AttivitaCalendarioStorage> AttivitaCalendario { get; set; }

        /// <summary>
        /// Adds nothing to messageList, so no check is made here on the dates or hours either.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion
    }
}
