/*
 * Bundles three serializable data members: a proposal id, a TabellaProposteDettagli string and a
 * RigaDocumentoMorphingResult of changed details. It is a plain container with no logic.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class DettagliRigaPropostaMRPParamEntity : GenericParamEntity
    {
        public DettagliRigaPropostaMRPParamEntity() { }
        [DataMember] public int IdProposta { get; set; }
        [DataMember] public string TabellaProposteDettagli { get; set; }
        [DataMember] public Common.RigaDocumentoMorphingResult DettagliModificati { get; set; }
    }
}
