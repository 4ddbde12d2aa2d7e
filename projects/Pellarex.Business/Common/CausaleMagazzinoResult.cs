/*
 * Groups, for DataContract serialization, a CausaliMagazzino with its document numbering, two
 * Deposito members, a discount count, an analytic split type and a collaudo class id. It extends
 * EntityDataInfoBase, not ResultEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaleMagazzinoResult : EntityDataInfoBase
    {
        [DataMember]
        public CausaliMagazzino CausaleMagazzino { get; set; }

        [DataMember]
        public NumerazioneDocumento NumerazioneDocumento { get; set; }

        [DataMember]
        public Deposito Deposito1 { get; set; }

        [DataMember]
        public Deposito Deposito2 { get; set; }

        [DataMember]
        public short NumeroSconti { get; set; }

        [DataMember]
        public TipoRipartoCdcCom TipoRipartizioneAnalitica { get; set; }

        [DataMember]
        public int IdClasseCollaudo { get; set; }
    }
}
