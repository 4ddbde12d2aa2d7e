/*
 * Identifies a document row by IdDocumento and IdRiga and adds a TipoAvanzamento value. All three
 * are serializable data members, and the ids default to 0 until set.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaOrdineControlloAvanzamentoProduzioneParamEntity : GenericParamEntity
    {
        public RigaOrdineControlloAvanzamentoProduzioneParamEntity() { }

        [DataMember]
        public Int32 IdDocumento { get; set; }

        [DataMember]
        public Int32 IdRiga { get; set; }

        [DataMember]
        public TipoAvanzamento TipoAvanzamento { get; set;}
    }
}
