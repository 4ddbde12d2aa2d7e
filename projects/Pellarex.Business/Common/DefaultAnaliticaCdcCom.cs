/*
 * Holds default analytic settings: cost centre and sottocentro, commessa and sottocommessa, a
 * ModelloRiparto code, and two flags for generating CDC and Com analytic movements.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class DefaultAnaliticaCdcCom : EntityDataInfoBase
    {
        /// <summary>
        /// These members carry DataMember but no Column attribute, so they travel in serialized
        /// payloads without any column mapping declared here.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string CentroDiCosto { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Sottocentro { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Commessa { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string Sottocommessa { get; set; }

        [System.Runtime.Serialization.DataMember]
        public string ModelloRiparto { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool GeneraMovimentoAnaliticoCDC { get; set; }

        [System.Runtime.Serialization.DataMember]
        public bool GeneraMovimentoAnaliticoCom { get; set; }
    }
}
