/*
 * Parameter entity that points at a document row by type, document id and row id, adding a
 * transformation id and the CrossArea and Modifica flags on top of GenericParamEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoMorphingParamEntity : GenericParamEntity
    {
        public RigaDocumentoMorphingParamEntity()
        {
        }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set;}

        [DataMember]
        public int IdDocumento { get; set;}

        [DataMember]
        public int IdRiga { get; set;}

        [DataMember]
        public int IdTrasformazioneDocumenti { get; set;}

        [DataMember]
        public bool CrossArea { get; set;}

        [DataMember]
        public bool Modifica { get; set;}
    }
}
