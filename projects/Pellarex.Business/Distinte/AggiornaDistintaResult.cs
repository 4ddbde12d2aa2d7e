/*
 * Carries the result of updating a distinta as a DataContract: a TempTable1N of scadenza rows,
 * plus totals, rates, rounding and exchange difference, several of them in two forms. Each scalar
 * property is bound to a column by its Column attribute, so column "TotaleVB" fills
 * TotaleValutaBase and "RateVB" fills RateValutaBase.
 */
namespace Pellarex.Distinte
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AggiornaDistintaResult : ResultEntity
    {
        [DataMember]
        public TempTable1N RigheScadenzeDistinta { get; set; }

        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale { get; set; }

        [DataMember]
        [Column(Name = "TotaleVB")]
        public decimal TotaleValutaBase { get; set; }

        [DataMember]
        [Column(Name = "Rate")]
        public decimal Rate { get; set; }

        [DataMember]
        [Column(Name = "RateVB")]
        public decimal RateValutaBase { get; set; }

        [DataMember]
        [Column(Name = "ArrotondamentoVB")]
        public decimal ArrotondamentoValutaBase { get; set; }

        [DataMember]
        [Column(Name = "DifferenzaCambioVB")]
        public decimal DifferenzaCambioValutaBase { get; set; }

        /// <summary>
        /// This is an int count, unlike the decimal amounts above, so it stays 0 until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "ScadenzeSelezionate")]
        public int ScadenzeSelezionate { get; set; }
    }
}
