/*
 * Data-contract parameter object for one phase-progress registration against a production order.
 * It records the order and processing row, registration date, causal, phase type and code, work
 * centre, machine and operator. It also records start and end times, processing time, quantity
 * worked, and links to a received DDT document and to a lavorazione order and row.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AvanzamentoFasiParamEntity : GenericParamEntity
    {
        public AvanzamentoFasiParamEntity()
        {

        }

        [DataMember]
        public int IdDocOrdineProduzione { get; set; }

        [DataMember]
        public int IdRigaLavorazioneOrdineProduzione { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public string CodCausaleAvanzamento { get; set; }

        [DataMember]
        public TipoFaseProduzione TipoLavorazione { get; set; }

        [DataMember]
        public string CodLavorazione { get; set; }

        [DataMember]
        public string CodCentroLavoro { get; set; }

        [DataMember]
        public string CodMacchina { get; set; }

        [DataMember]
        public string CodOperaio { get; set; }

        /// <summary>
        /// OraInizio, OraFine and TempoLavorazione are plain integers; this class enforces no unit,
        /// range or format on them.
        /// </summary>
        [DataMember]
        public int OraInizio { get; set; }

        [DataMember]
        public int OraFine { get; set; }

        [DataMember]
        public int TempoLavorazione { get; set; }

        [DataMember]
        public decimal QuantitaLavorata { get; set; }

        [DataMember]
        public int IdDocDDTRicevutoLink { get; set; }

        [DataMember]
        public int IdDocOrdineLavorazioneLink { get; set; }

        [DataMember]
        public int IdRigaOrdineLavorazioneLink { get; set; }

    }
}
