/*
 * Abstract data-contract type that adds no members; derived entities inherit everything from
 * DocumentoCommonNavigazioneDocEntity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class DocumentoOperativoNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
    }
}
