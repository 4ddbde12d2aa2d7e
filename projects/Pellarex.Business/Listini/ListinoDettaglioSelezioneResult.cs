/*
 * Holds one selected price-list detail row as a data-contract result: a unit value, a discount by
 * value, four numbered discounts, a unit of measure, the owning list id and a flag. It has no
 * logic of its own.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListinoDettaglioSelezioneResult : ResultEntity
    {
        [DataMember]
        public decimal ValoreUnitario { get; set; }

        [DataMember]
        public decimal ScontoAValore { get; set; }

        [DataMember]
        public decimal Sconto1 { get; set; }

        [DataMember]
        public decimal Sconto2 { get; set; }

        [DataMember]
        public decimal Sconto3 { get; set; }

        [DataMember]
        public decimal Sconto4 { get; set; }

        [DataMember]
        public string UnitaMisura { get; set; }

        /// <summary>
        /// Uses the same name as the IdListino that the import wizard sets.
        /// </summary>
        [DataMember]
        public int IdListino { get; set; }

        [DataMember]
        public bool ApplicaSuSconti { get; set; }
    }
}
