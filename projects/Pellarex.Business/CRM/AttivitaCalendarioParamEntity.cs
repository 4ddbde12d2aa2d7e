/*
 * Carries six values for one calendar entry as a DataContract parameter object derived from
 * GenericParamEntity: two integer ids, a start and an end DateTime, and two flags. It holds no
 * logic of its own. Callers either set the properties after the parameterless constructor or pass
 * all six values to the full constructor, which stores them unchanged.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AttivitaCalendarioParamEntity : GenericParamEntity
    {
        #region Property

        #region public int IdAttivita

        [DataMember]
        public int IdAttivita { get; set; }

        #endregion
        #region public int ScheduleID

        [DataMember]
        public int ScheduleID { get; set; }

        #endregion
        #region public DateTime StartDate

        [DataMember]
        public DateTime StartDate { get; set; }

        #endregion
        #region public DateTime EndDate

        [DataMember]
        public DateTime EndDate { get; set; }

        #endregion
        #region public bool IsOccurrence

        [DataMember]
        public bool IsOccurrence { get; set; }

        #endregion
        #region public bool IsRecurring

        [DataMember]
        public bool IsRecurring { get; set; }

        #endregion

        #endregion

        #region Constructors
        public AttivitaCalendarioParamEntity() : base() { }

        /// <summary>
        /// Stores each argument exactly as given, with no checks, so an endDate earlier than
        /// startDate is kept, and so are both flags set to true at once.
        /// </summary>
        public AttivitaCalendarioParamEntity(int idAttivita, int scheduleID, DateTime startDate, DateTime endDate, bool isOccurrence, bool isRecurring)
            : base()
        {
            this.IdAttivita = idAttivita;
            this.ScheduleID = scheduleID;
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.IsOccurrence = isOccurrence;
            this.IsRecurring = isRecurring;
        }
        #endregion
    }
}
