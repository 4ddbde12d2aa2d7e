/*
 * Specializes purchase-document navigation by fixing the document type, with no state of its own.
 */
using Pellarex.Acquisti;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Terzisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OrdineDiLavorazioneNavigazioneDocEntity : DocumentoAcquistoNavigazioneDocEntity
    {
        /// <summary>
        /// Every instance reports OrdineLavorazione, whatever data it holds.
        /// </summary>
        public override TipologiaDocumento TipoDocumento => TipologiaDocumento.OrdineLavorazione;
    }
}
