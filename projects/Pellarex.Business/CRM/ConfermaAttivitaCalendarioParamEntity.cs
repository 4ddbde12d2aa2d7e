/*
 * Gathers appointment data into a DataContract parameter object derived from GenericParamEntity:
 * ids, a subject, start and end times, a RecurrenceInfo string, an integer Type and a DevExpress
 * Appointment held as RecurrencePattern. There is only a parameterless constructor, so every value
 * is assigned through the setters.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;
using DevExpress.XtraScheduler;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// KnownType adds DevExpress.XtraScheduler.Appointment to the types the data contract
    /// serializer accepts for this contract, which the declared type of RecurrencePattern relies
    /// on.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(DevExpress.XtraScheduler.Appointment))]
    public class ConfermaAttivitaCalendarioParamEntity : GenericParamEntity
    {
        #region Property

        #region public int IdAttivita

        [DataMember]
        public int IdAttivita { get; set; }

        #endregion

        #region public Int32 ScheduleID

        [DataMember]
        public Int32 ScheduleID { get; set; }

        #endregion

        #region public string Subject

        [DataMember]
        public string Subject { get; set; }

        #endregion

        #region public DateTime StartDate

        [DataMember]
        public DateTime StartDate { get; set; }

        #endregion

        #region public DateTime EndDate

        [DataMember]
        public DateTime EndDate { get; set; }

        #endregion

        #region public bool Modifica

        [DataMember]
        public bool Modifica { get; set; }

        #endregion

        #region public string RecurrenceInfo

        /// <summary>
        /// RecurrenceInfo is kept as an opaque string; nothing here parses it or keeps it in step
        /// with RecurrencePattern, IsRecurrence or RecurrenceIdAttivita.
        /// </summary>
        [DataMember]
        public string RecurrenceInfo { get; set; }

        #endregion

        #region public Int32 Type

        /// <summary>
        /// Type is a plain Int32 with no range check, so any integer is accepted and passed on.
        /// </summary>
        [DataMember]
        public Int32 Type { get; set; }

        #endregion

        #region public Int32 RecurrenceIdAttivita

        [DataMember]
        public Int32 RecurrenceIdAttivita { get; set; }

        #endregion

        #region public Appointment RecurrencePattern

        [DataMember]
        public Appointment RecurrencePattern { get; set; }

        #endregion

        #region public bool IsRecurrence

        [DataMember]
        public bool IsRecurrence { get; set; }

        #endregion
        #endregion

        // ---------------------------------------------------------------------------
        #region Costructors

        public ConfermaAttivitaCalendarioParamEntity() : base() { }

        #endregion
    }
}
