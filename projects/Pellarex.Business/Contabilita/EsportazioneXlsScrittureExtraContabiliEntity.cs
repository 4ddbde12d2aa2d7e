/*
 * Declares an empty data-contract entity that adds only its own contract type to
 * EsportazioneXlsEntity.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class EsportazioneXlsScrittureExtraContabiliEntity : EsportazioneXlsEntity
    {
    }
}
