/*
 * Holds one set of stock totals for an article as decimal quantities, serializable as a data
 * contract on EntityDataInfoBase. Nothing here computes one total from another, so Disponibile,
 * PresuntoDisponibile and Vendibile keep whatever values are assigned. An unset total serializes
 * as zero, which a reader cannot tell apart from a real zero.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PluginTotaliCruscottoArticoli : EntityDataInfoBase
    {
        [DataMember]
        public decimal Disponibile { get; set; }

        [DataMember]
        public decimal Giacenza { get; set; }

        [DataMember]
        public decimal ImpegnatoCliente { get; set; }

        [DataMember]
        public decimal ImpegnatoTerzista { get; set; }

        [DataMember]
        public decimal ImpegnatoProduzione { get; set; }

        [DataMember]
        public decimal ImpegnatoPressoProduzione { get; set; }

        [DataMember]
        public decimal ImpegnatoPressoTerzista { get; set; }

        [DataMember]
        public decimal OrdinatoFornitore { get; set; }

        [DataMember]
        public decimal OrdinatoTerzista { get; set; }

        [DataMember]
        public decimal OrdinatoProduzione { get; set; }

        [DataMember]
        public decimal PresuntoDisponibile { get; set; }

        [DataMember]
        public decimal Vendibile { get; set; }
    }
}
