/*
 * Parameter object for the progress-details requests, carrying document and row id, progress type,
 * the caller's modified details and MovimentoMagazzino. The header request sends IdRiga 1, and
 * among the shown callers only the warehouse-movement request sets MovimentoMagazzino to true.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DettagliRigaAvanzamentoOrdineProduzioneParamEntity : GenericParamEntity
    {
        public DettagliRigaAvanzamentoOrdineProduzioneParamEntity()
        {

        }

        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public int IdRiga { get; set; }

        [DataMember]
        public TipoAvanzamento TipoAvanzamento { get; set; }

        [DataMember]
        public DettagliRigaAvanzamentoOrdineProduzioneResult DettagliModificati { get; set; }

        [DataMember]
        public bool MovimentoMagazzino { get; set; }
    }
}
