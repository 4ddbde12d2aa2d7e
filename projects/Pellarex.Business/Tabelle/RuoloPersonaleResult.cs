/*
 * A serializable record of a staff role with its hourly cost and the default analytic accounts for
 * job and cost-centre costs and revenues. Each property carries a short RP wire name and a Column
 * attribute naming its source field. This keeps the wire format and the source names separate from
 * the property names.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// EDICachable tags this entity with the card item name RuoliPersonale.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "RuoliPersonale"})]
    public class RuoloPersonaleResult : EntityDataInfoBase
    {
        public RuoloPersonaleResult() : base()
        {
        }

        [DataMember(Name = "RP1")]
        [Column(Name = "CodRuolo")]
        public string RuoloPersonale { get; set; }
        // DataContractSerializer includes members marked DataMember whatever their access level.
        [DataMember(Name = "RP2")]
        [Column(Name = "Descrizione")]
        private string Descrizione { get; set; }
        [DataMember(Name = "RP3")]
        [Column(Name = "CostoOrario")]
        public decimal CostoOrario { get; set; }
        [DataMember(Name = "RP4")]
        [Column(Name = "CodContoANAManodoperaDefault")]
        public string ContoAnaliticoCommessaDefault { get; set; }
        [DataMember(Name = "RP5")]
        [Column(Name = "CodContoANAManodoperaDefaultCdc")]
        public string ContoAnaliticoCdcDefault { get; set; }
        [DataMember(Name = "RP6")]
        [Column(Name = "CodContoANAManodoperaDefaultRicavo")]
        public string ContoAnaliticoCommessaDefaultRicavo { get; set; }
        [DataMember(Name = "RP7")]
        [Column(Name = "CodContoANAManodoperaDefaultCdcRicavo")]
        public string ContoAnaliticoCdcDefaultRicavo { get; set; }
    }
}
