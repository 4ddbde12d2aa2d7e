/*
 * Flat serializable record with no base class. It carries a historic cost, civil, fiscal and
 * deductible percentages, classification codes, useful-life dates and duration, ids of a purchase
 * row and a journal row, concession data and cost-centre codes.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiCespitiResult
    {
        /// <summary>
        /// Empty constructor. DataContractSerializer does not call it, so any member missing from
        /// the payload keeps its default value.
        /// </summary>
        public DatiCespitiResult()
        {
        }

        [DataMember]
        public decimal CostoStoricoVB { get; set; }
        [DataMember]
        public decimal PercentualeCivilistica { get; set; }
        [DataMember]
        public decimal PercentualeFiscale { get; set; }
        [DataMember]
        public decimal PercentualeDeducibile { get; set; }
        [DataMember]
        public string Categoria { get; set; }
        [DataMember]
        public string Classe { get; set; }
        [DataMember]
        public string SottoClasse { get; set; }
        [DataMember]
        public string AnagraficaCespite { get; set; }
        [DataMember]
        public string Descrizione { get; set; }
        /// <summary>
        /// The start date, the end date and DurataVitaUtile are stored independently, and nothing
        /// here keeps the duration consistent with the two dates.
        /// </summary>
        [DataMember]
        public DateTime DataInizioVitaUtile { get; set; }
        [DataMember]
        public DateTime DataFineVitaUtile { get; set; }
        [DataMember]
        public short DurataVitaUtile { get; set; }
        [DataMember]
        public int IdRigaDocAcq { get; set; }
        [DataMember]
        public int IdRigaPrimaNota { get; set; }
        [DataMember]
        public int QtaAcquisto { get; set; }
        [DataMember]
        public bool AbilitaAmmCivilistico { get; set; }
        [DataMember]
        public bool ManutenzioneOrdinaria { get; set; }
        [DataMember]
        public short DurataConcessione { get; set; }
        [DataMember]
        public decimal ContributoConcedente { get; set; }
        [DataMember]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento { get; set; }
        [DataMember]
        public string CentroDiCosto { get; set; }
        [DataMember]
        public string Sottocentro { get; set; }
    }
}
