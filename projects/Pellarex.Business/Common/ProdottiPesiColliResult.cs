/*
 * A serializable, logic-free result holding two strings (Articolo, UnitaMisura), four decimals
 * (QuantitaBase, PesoNetto, PesoLordo, Cubaggio) and two ints (NumeroColli, PezziPerCollo). Each
 * value keeps its type default, null or 0, until a caller sets it.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

#pragma warning disable 1591

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottiPesiColliResult : EntityDataInfoBase
    {
        public ProdottiPesiColliResult()
        {
        }

        [DataMember]
        public string Articolo { get; set; }

        [DataMember]
        public string UnitaMisura { get; set; }

        [DataMember]
        public decimal QuantitaBase { get; set; }

        [DataMember]
        public decimal PesoNetto { get; set; }

        [DataMember]
        public decimal PesoLordo { get; set; }

        [DataMember]
        public decimal Cubaggio { get; set; }

        [DataMember]
        public int NumeroColli { get; set; }

        [DataMember]
        public int PezziPerCollo { get; set; }
    }
}
