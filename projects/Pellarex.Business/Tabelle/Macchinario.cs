/*
 * Maps a machine row: its code, its description, the work centre it belongs to by code, and setup
 * and processing times and costs. It also holds theoretical daily working hours and default
 * analytic account codes for cost and revenue. Setters are public, and each column name comes from
 * ETableDefinition.Macchinari.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { ETableName.Macchinari })]
    public class Macchinario : EntityDataInfoBase
    {
        #region Constructors

        public Macchinario() : base() { }

        #endregion

        #region Properties

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.CodMacchina)]
        public string Macchina { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.Descrizione)]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.CodCentro)]
        public string CentroLavoro { get; set; }

        // Times and daily hours are int, while the two costs are decimal; the types carry no unit.
        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.TempoAtt)]
        public int TempoAttrezzaggio { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.TempoLav)]
        public int TempoLavorazione { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.CostoAtt)]
        public decimal CostoAttrezzaggio { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.CostoLav)]
        public decimal CostoLavorazione { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.OreTeoricheLavGG)]
        public int OreTeoricheLavGG { get; set; }

        // These four account codes mirror the plain Com and Cdc defaults of CentroLavoro and their
        // Ricavo variants, but without the LavInt pair.
        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.CodContoANAComDefault)]
        public string ContoANAComDefault { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.CodContoANACdcDefault)]
        public string ContoANACdcDefault { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.CodContoANAComDefaultRicavo)]
        public string ContoANAComDefaultRicavo { get; set; }

        [DataMember]
        [Column(Name = ETableDefinition.Macchinari.CodContoANACdcDefaultRicavo)]
        public string ContoANACdcDefaultRicavo { get; set; }

        #endregion
    }
}
