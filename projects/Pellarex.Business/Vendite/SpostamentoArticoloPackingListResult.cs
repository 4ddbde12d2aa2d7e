/*
 * Built by SpostamentoArticoloPackingListEntity.GeneraResult, carrying the collo string passed to
 * it and the entity's QuantitaSpostamento.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SpostamentoArticoloPackingListResult : ResultEntity
    {
        [DataMember]
        public string Collo { get; set;}
        [DataMember]
        public decimal QuantitaSpostamento { get; set; }
    }
}
