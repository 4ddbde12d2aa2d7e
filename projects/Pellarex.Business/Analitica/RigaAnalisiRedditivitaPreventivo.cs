/*
 * Extends the job profitability row with quote-side figures: quote number, quote cost, revenue and
 * margin, and three delta values. They are plain auto-properties with no notifications. The Column
 * attributes give source column names, and MarginePreventivo maps to MarginePrev.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAnalisiRedditivitaPreventivo : RigaAnalisiRedditivitaCommessa
    {
        [DataMember()]
        [Column(Name = "NumeroPreventivo")]
        public string NumeroPreventivo { get; set; }

        [DataMember()]
        [Column(Name = "CostoVBPrev")]
        public decimal CostoVBPrev { get; set; }

        [DataMember()]
        [Column(Name = "RicavoVBPrev")]
        public decimal RicavoVBPrev { get; set; }

        [DataMember()]
        [Column(Name = "MarginePrev")]
        public decimal MarginePreventivo { get; set; }

        [DataMember()]
        [Column(Name = "Delta")]
        public decimal Delta { get; set; }

        [DataMember()]
        [Column(Name = "DeltaCosto")]
        public decimal DeltaCosto { get; set; }

        [DataMember()]
        [Column(Name = "DeltaRicavo")]
        public decimal DeltaRicavo { get; set; }
    }
}
