/*
 * Extends RigaOrdineProduzioneParamEntity with an IdDocumento and two table-name strings,
 * MaterialiTableName and DettagliMaterialiTableName, each a serializable data member.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaAvanzamentoOrdineProduzioneParamEntity : RigaOrdineProduzioneParamEntity
    {
        public RigaAvanzamentoOrdineProduzioneParamEntity() { }

        [DataMember]
        public Int32 IdDocumento { get; set; }

        [DataMember]
        public String MaterialiTableName { get; set; }

        [DataMember]
        public String DettagliMaterialiTableName { get; set; }
    }
}
