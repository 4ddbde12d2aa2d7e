/*
 * RiepilogoOre carries an hour summary: a list of external timesheet rows, a list of default rows
 * and a PeriodoPresente flag used for validation.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiepilogoOre : EntityDataInfoBase
    {
        #region Costruttori

        /// <summary>
        /// Only RigheTimesheetEsterne starts as an empty list, and RigheTimesheetDefault stays null
        /// until it is set. DataContractSerializer does not run this constructor when
        /// deserializing, so either list can be null after deserialization.
        /// </summary>
        public RiepilogoOre()
        {
            this.RigheTimesheetEsterne = new List<RigaTimeSheet>();
        }

        #endregion

        #region Proprietà

        [DataMember]
        public List<RigaTimeSheet> RigheTimesheetEsterne
        {
            get;
            set;
        }

        [DataMember]
        public List<RigaDefaultTimeSheetEdi> RigheTimesheetDefault
        {
            get;
            set;
        }
        /// <summary>
        /// Per validazione
        /// </summary>
        [DataMember]
        public Boolean PeriodoPresente
        {
            get;
            set;
        }
        #endregion
    }
}
