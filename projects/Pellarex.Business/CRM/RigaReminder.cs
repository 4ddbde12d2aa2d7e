/*
 * Describes one reminder row for an activity: the activity id, subject, start date, a Scadenza
 * text and a PostponiAttivita value of type ReminderAttivita. It derives from an updatable entity
 * rather than a temp-table item, yet each property still carries a Column attribute, and every
 * setter raises changing and changed notifications around its store.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaReminder : AbstractUpdatableEntity
    {
        #region Present Members
        /// <summary>
        /// Backing fields, each written only by its property setter.
        /// </summary>
        private int mIdAttivita;
        private string mSubject;
        private DateTime mStartDate;
        private string mScadenza;
        private ReminderAttivita mPostponiAttivita;

        /// <summary>
        /// Column names here match the property names for all five members.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "IdAttivita")]
        public int IdAttivita
        {
            get { return mIdAttivita; }

            set
            {
                if (mIdAttivita != value)
                {
                    RaiseNotifyPropertyChanging("IdAttivita");
                    mIdAttivita = value;
                    RaiseNotifyPropertyChanged("IdAttivita");
                }
            }
        }

        [System.Runtime.Serialization.DataMember, Column(Name = "Subject")]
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

        [System.Runtime.Serialization.DataMember, Column(Name = "StartDate")]
        public DateTime StartDate
        {
            get { return mStartDate; }

            set
            {
                // DateTime equality ignores Kind, so changing only the Kind of StartDate raises no
                // notification.
                if (mStartDate != value)
                {
                    RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }

        /// <summary>
        /// Scadenza is a string, not a date, so nothing here parses it or relates it to StartDate.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "Scadenza")]
        public string Scadenza
        {
            get { return mScadenza; }

            set
            {
                if (mScadenza != value)
                {
                    RaiseNotifyPropertyChanging("Scadenza");
                    mScadenza = value;
                    RaiseNotifyPropertyChanged("Scadenza");
                }
            }
        }


        /// <summary>
        /// The only member whose type is not int, string or DateTime; it is compared with the != of
        /// ReminderAttivita.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "PostponiAttivita")]
        public ReminderAttivita PostponiAttivita
        {
            get { return mPostponiAttivita; }

            set
            {
                if (mPostponiAttivita != value)
                {
                    // Changing is raised before the store and Changed after, as in the other
                    // setters.
                    RaiseNotifyPropertyChanging("PostponiAttivita");
                    mPostponiAttivita = value;
                    RaiseNotifyPropertyChanged("PostponiAttivita");
                }
            }
        }

        #endregion
    }
}
