/*
 * A serializable parameter set for transforming an opportunity. It carries the opportunity ID, the
 * pipeline, the state and closing state typed as on TrasformaOpportunitaEntity, and a property
 * code.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TrasformaOpportunitaParamEntity : GenericParamEntity
    {
        public TrasformaOpportunitaParamEntity()
        {
        }

        #region Properties
        [DataMember] public string CodiceProprieta { get; set; }
        [DataMember] public int IdOpportunita { get; set; }
        [DataMember] public int IdPipeline { get; set; }
        /// <summary>
        /// It is typed Int16, so a value above 32767 cannot be stored here.
        /// </summary>
        [DataMember] public System.Int16 IdStatoOpportunita { get; set; }
        [DataMember] public StatoChiusuraAttivitaOpportunita StatoChiusura { get; set; }
        #endregion

    }
}
