/*
 * Serializable parameter contract pairing a TempTable of Scadenze with one
 * RigaTemporaneoScadenzeManutenzione in RigaCorrente. Both are references that stay null until a
 * caller assigns them.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Scadenziario;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ManutenzioneScadenzeParamEntity : GenericParamEntity
    {
        public ManutenzioneScadenzeParamEntity()
        {
        }

        [DataMember]
        public TempTable Scadenze { get; set; }

        [DataMember]
        public RigaTemporaneoScadenzeManutenzione RigaCorrente { get; set; }
    }
}
