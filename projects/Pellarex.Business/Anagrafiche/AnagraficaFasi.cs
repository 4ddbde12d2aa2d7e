/*
 * Describes one production phase record that moves between tiers through data contract
 * serialization and is bound to table columns. The phase code in Fase is read from the CodArt
 * column. The class is marked EDICachable under the AnagraficaFasi card item. The decimal and enum
 * members start at zero when a record is built empty.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "AnagraficaFasi" })]
    public class AnagraficaFasi : EntityDataInfoBase
    {
        public AnagraficaFasi()
        {
        }

        // Fase is bound to the column named CodArt and not to a column named after the property,
        // so queries and mappings must use CodArt.
        [DataMember]
        [Column(Name = "CodArt")]
        public string Fase { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        // TipoFase holds the enum's zero value until a row sets it.
        [DataMember]
        [Column(Name = "TipoFaseProduzione")]
        public TipoFaseProduzione TipoFase { get; set; }
        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase { get; set; }

        // ImportoCosto is a decimal, so it reads as 0 rather than null when the column gives no
        // value.
        [DataMember]
        [Column(Name = "ImportoCosto")]
        public decimal ImportoCosto { get; set; }
        [DataMember]
        [Column(Name = "CodLavEsterna")]
        public string LavorazioneEsterna { get; set; }

        // These two accounts, ContoAnaliticoAcqComDefault and ContoAnaliticoAcqCdcDefault, pair
        // with the two Ricavo variants below, which are bound to the same column names with a
        // Ricavo suffix.
        [DataMember]
        [Column(Name = "CodContoANAAcqComDefault")]
        public string ContoAnaliticoAcqComDefault { get; set; }
        [DataMember]
        [Column(Name = "CodContoANACdcAcq")]
        public string ContoAnaliticoAcqCdcDefault { get; set; }
        [DataMember]
        [Column(Name = "CodLavInterna")]
        public string LavorazioneInterna { get; set; }

        [DataMember]
        [Column(Name = "CodContoANAAcqComDefaultRicavo")]
        public string ContoAnaliticoAcqComDefaultRicavo { get; set; }
        [DataMember]
        [Column(Name = "CodContoANACdcAcqRicavo")]
        public string ContoAnaliticoAcqCdcDefaultRicavo { get; set; }
    }
}
