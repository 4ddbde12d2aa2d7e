/*
 * Parameter entity that points at one document row by document type, document id and row id,
 * serialized with the inherited GenericParamEntity members.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoAnalisiFabbisogniParamEntity : GenericParamEntity
    {
        public RigaDocumentoAnalisiFabbisogniParamEntity() 
        {
        }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set;}

        [DataMember]
        public int IdDocumento { get; set;}

        [DataMember]
        public int IdRiga { get; set;}
    }
}
