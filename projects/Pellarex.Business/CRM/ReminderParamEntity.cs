/*
 * Defines a DataContract parameter object that holds a list of Reminder items, and the Reminder
 * item itself, which holds an id, a TimeSpan, two DateTimes and a subject. ReminderParamEntity
 * starts with an empty list that callers fill by adding items. Reminder is a plain data holder
 * that derives directly from object, not from GenericParamEntity.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ReminderParamEntity : GenericParamEntity
    {   
        #region Property

        #region public List<Reminder> ReminderList

        [DataMember]
        public List<Reminder> ReminderList { get; set; }

        #endregion
        #endregion

        // ---------------------------------------------------------------------------
        #region Costructors

        public ReminderParamEntity():base() 
        {
            // The list is created here so that a new instance can take items at once. A data
            // contract serializer does not run constructors when it reads, so a payload without
            // ReminderList leaves the property null on the receiving side.
            this.ReminderList = new List<Reminder>();
        }

        #endregion
    }
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Reminder 
    {
        #region Property

        #region public int IdAttivita

        [DataMember]
        public int IdAttivita { get; set; }

        #endregion

        #region public TimeSpan InizioRemider

        [DataMember]
        public TimeSpan InizioRemider { get; set; }

        #endregion

        #region public DateTime AlertTime

        [DataMember]
        public DateTime AlertTime { get; set; }

        #endregion

        #region public DateTime StartDate

        [DataMember]
        public DateTime StartDate { get; set; }

        #endregion

        #region public String Subject

        [DataMember]
        public String Subject { get; set; }

        #endregion
        #endregion

        // ---------------------------------------------------------------------------
        #region Costructors

        public Reminder() : base()
        {
        }
        /// <summary>
        /// AlertTime is stored as passed and is not derived from startDate and inizioRemider, so
        /// the three values can disagree.
        /// </summary>
        public Reminder(int idAttivita, TimeSpan inizioRemider, DateTime alertTime, DateTime startDate, String subject)
            : base()
        {
            this.IdAttivita = idAttivita;
            this.InizioRemider = inizioRemider;
            this.AlertTime = alertTime;
            this.StartDate = startDate;
            this.Subject = subject;
        }
        #endregion
    }
    // ---------------------------------------------------------------------------
}
