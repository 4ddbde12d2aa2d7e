/*
 * Parameter entity extending GenericParamEntity with four plain auto-properties: Distinta,
 * IdRevisione, DepositoRicalcoloValoreUnitario and DataCalcolo. None of them validates input or
 * raises notifications.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    public class DistintaBaseInfoParamEntity : GenericParamEntity
    {
        [DataMember]
        public string Distinta { get; set; }

        [DataMember]
        public int IdRevisione { get; set; }

        [DataMember]
        public string DepositoRicalcoloValoreUnitario { get; set; }

        [DataMember]
        public DateTime DataCalcolo { get; set; }
    }
}
