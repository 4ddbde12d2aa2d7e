/*
 * Parameter object for the DettagliVersamentoLavorato requests, naming the document type, document
 * and row, and whether finished products or materials are meant.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DettagliVersamentoLavoratoParamEntity : GenericParamEntity
    {
        public DettagliVersamentoLavoratoParamEntity()
        {

        }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public int IdRiga { get; set; }

        [DataMember]
        public TipoElementoProduzione TipoElementoProduzione { get; set; }

        /// <summary>
        /// Typed as RigaDocumentoMorphingResult; the factory helpers assign a
        /// DettagliVersamentoLavoratoResult to it.
        /// </summary>
        [DataMember]
        public RigaDocumentoMorphingResult DettagliModificati { get; set; }
    }
}
