/*
 * Abstract serializable filter for analytic account analyses: a registration date range, a
 * competence date range and an analytic account code range, added to the mail-sending report
 * fields it inherits. Only the registration bounds carry DynamicDate defaults, for the first and
 * last day of the year. The competence bounds have no such attribute.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Pellarex.Analitica
{
    /// <summary>
    ///  Corrisponde all'app WindowsForms FormSelezioneAnalisi
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class AnalisiAnaliticaEntity : InvioMailBaseReportEntity
    {
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public abstract DateTime DallaDataRegistrazione { get; set; }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public abstract DateTime AllaDataRegistrazione { get; set; }

        [DataMember]
        public abstract DateTime DallaDataCompetenza { get; set; }

        [DataMember]
        public abstract DateTime AllaDataCompetenza { get; set; }

        [DataMember]
        public abstract string DalContoAnalitico { get; set; }

        [DataMember]
        public abstract string AlContoAnalitico { get; set; }
    }
}
