/*
 * Abstract navigation entity whose subclasses supply, as read-only properties, the names of three
 * document tables and the document type for one kind of document.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class DocumentoCommonNavigazioneDocEntity : AbstractDocumentNavigationEntity
    {
        /// <summary>
        /// These have no DataMember, so they are not serialized and each subclass must answer them
        /// itself.
        /// </summary>
        public abstract string TabellaTeste { get; }

        public abstract string TabellaRighe { get; }

        public abstract string TabellaDettaglioEvasione { get; }

        public abstract TipologiaDocumento TipoDocumento { get; }
    }
}
