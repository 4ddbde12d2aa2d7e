/*
 * Pairs the RecurrenceInfo string with a StartDate in a DataContract parameter object derived from
 * GenericParamEntity.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RicorrenzeParamEntity : GenericParamEntity
    {
        #region Property

        #region public string RecurrenceInfo

        [DataMember]
        public string RecurrenceInfo { get; set; }

        #endregion
        #region public DateTime StartDate

        [DataMember]
        public DateTime StartDate { get; set; }

        #endregion

        #endregion

        #region Constructors
        public RicorrenzeParamEntity() : base() { }

        /// <summary>
        /// Stores both arguments as given: a null recurrenceInfo stays null, and startDate is
        /// neither converted nor normalized.
        /// </summary>
        public RicorrenzeParamEntity(string recurrenceInfo, DateTime startDate)
            : base()
        {
            this.RecurrenceInfo = recurrenceInfo;
            this.StartDate = startDate;
        }
        #endregion
    }
}
