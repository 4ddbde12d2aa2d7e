/*
 * Describes one transport-cost row for a carrier as a serializable entity registered under the
 * AnagraficaVettori cache item: a province and CAP range, a cost category, and the cost with a
 * surcharge given both as a percentage and as an amount.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "AnagraficaVettori" })]
    public class AnagraficaVettoreCostiTrasporto : EntityDataInfoBase
    {
        public AnagraficaVettoreCostiTrasporto()
        { }

        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        [DataMember()]
        [Column(Name = "NrRiga")]
        public int NrRiga { get; set; }

        [DataMember()]
        [Column(Name = "Provincia")]
        public string Provincia { get; set; }

        // Postal codes are held as strings, which keeps the leading zeros an int would drop.
        [DataMember()]
        [Column(Name = "CapDa")]
        public string CapDa { get; set; }

        [DataMember()]
        [Column(Name = "CapA")]
        public string CapA { get; set; }

        [DataMember()]
        [Column(Name = "CodCatCosto")]
        public string CodCatCosto { get; set; }

        // A percentage and a fixed surcharge are both stored; this class does not combine either
        // of them with Costo.
        [DataMember()]
        [Column(Name = "PercMaggiorazione")]
        public decimal PercMaggiorazione { get; set; }

        [DataMember()]
        [Column(Name = "Maggiorazione")]
        public decimal Maggiorazione { get; set; }

        [DataMember()]
        [Column(Name = "Costo")]
        public decimal Costo { get; set; }
    }
}
