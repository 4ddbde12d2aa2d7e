using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity per liquidazione Iva per attivita
    /// </summary>
    [DataContract]
    public class LiquidazioneIvaAttivita : EntityDataInfoBase
    {
        /// <summary>
        /// Costruttore di base di <see cref="LiquidazioneIvaAttivita"/>
        /// </summary>
        public LiquidazioneIvaAttivita() { }

        /// <summary>
        /// Id liquidazione
        /// </summary>
        [DataMember]
        [Column(Name = "IdLiquidazione")]
        public int IdLiquidazione { get; protected set; }

        /// <summary>
        /// Anno di liquidazione
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        public short Anno { get; set; }

        /// <summary>
        /// Periodo di liquidazione
        /// </summary>
        [DataMember]
        [Column(Name = "Periodo")]
        public short Periodo { get; set; }

        /// <summary>
        /// Codice attivita
        /// </summary>
        [DataMember]
        [Column(Name = "CodAttivita")]
        public string CodAttivita { get; set; }

        /// <summary>
        /// Descrizione attivita
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// Percentuale prorata
        /// </summary>
        [DataMember]
        [Column(Name = "PercProrata")]
        public decimal PercentualeProrata { get; set; }

        /// <summary>
        /// Iva acquisti
        /// </summary>
        [DataMember]
        [Column(Name = "IVAAcquisti")]
        public decimal IVAAcquisti { get; set; }

        /// <summary>
        /// Iva corrispettivi
        /// </summary>
        [DataMember]
        [Column(Name = "IVACorrispettivi")]
        public decimal IVACorrispettivi { get; set; }

        /// <summary>
        /// Iva vendite
        /// </summary>
        [DataMember]
        [Column(Name = "IVAVendite")]
        public decimal IVAVendite { get; set; }

        /// <summary>
        /// Iva ventilazione
        /// </summary>
        [DataMember]
        [Column(Name = "IVAVentilazione")]
        public decimal IVAVentilazione { get; set; }

        /// <summary>
        /// Iva prorata
        /// </summary>
        [DataMember]
        [Column(Name = "IVAProrata")]
        public decimal IVAProRata { get; set; }

        /// <summary>
        /// Liquidazione
        /// </summary>
        [DataMember]
        [Column(Name = "Liquidazione")]
        public decimal Liquidazione { get; set; }

        /// <summary>
        /// Acconto
        /// </summary>
        [DataMember]
        [Column(Name = "Acconto")]
        public decimal Acconto { get; set; }

        /// <summary>
        /// Link acconto
        /// </summary>
        [DataMember]
        [Column(Name = "LinkAcconto")]
        public short LinkAcconto { get; set; }

        /// <summary>
        /// Iva Vendite Arrotondata
        /// </summary>
        [DataMember]
        [Column(Name = "IVAVenditeArr")]
        public decimal IVAVenditeArrotondata { get; set; }

        /// <summary>
        /// Iva Acquisti Arrotondata
        /// </summary>
        [DataMember]
        [Column(Name = "IVAAcquistiArr")]
        public decimal IVAAcquistiArrotondata { get; set; }

        /// <summary>
        /// Iva Liquidazione Arrotondata
        /// </summary>
        [DataMember]
        [Column(Name = "IVALiquidazioneArr")]
        public decimal IVALiquidazioneArrotondata { get; set; }

        /// <summary>
        /// Imposta credito acconto analitico
        /// </summary>
        [DataMember]
        [Column(Name = "ImpostaCreditoAccontoAnalitico")]
        public decimal ImpostaCreditoAccontoAnalitico { get; set; }

        /// <summary>
        /// Imposta debito acconto analitico
        /// </summary>
        [DataMember]
        [Column(Name = "ImpostaDebitoAccontoAnalitico")]
        public decimal ImpostaDebitoAccontoAnalitico { get; set; }
        
        /// <summary>
        /// IVA Prorata provvisoria
        /// </summary>
        [DataMember]
        [Column(Name = "IVAProrataProv")]
        public decimal IVAProrataProv { get; set; }

        /// <summary>
        /// Conguaglio prorata
        /// </summary>
        [DataMember]
        [Column(Name = "ConguaglioProrata")]
        public decimal ConguaglioProrata { get; set; }

        /// <summary>
        /// Somma Iva prorata provvisoria
        /// </summary>
        [DataMember]
        [Column(Name = "SommaIVAProrataProvv")]
        public decimal SommaIVAProrataProvv { get; set; }

        /// <summary>
        /// Riporto periodo precedente
        /// </summary>
        [DataMember]
        [Column(Name = "RiportoPrec")]
        public decimal RiportoPeriodoPrecedente { get; set; }

        /// <summary>
        /// Riporto periodo precedente analitico
        /// </summary>
        [DataMember]
        [Column(Name = "RiportoPrecAnalitico")]
        public decimal RiportoPeriodoPrecedenteAnalitico { get; set; }

        /// <summary>
        /// Riporto da periodo precendete visualizzato nella gestione
        /// </summary>
        [DataMember]
        public decimal RiportoPeriodoPrecedenteVisualizzato { get; set; }

        /// <summary>
        /// Riporto da periodo precendete analitico visualizzato nella gestione
        /// </summary>
        [DataMember]
        public decimal RiportoPeriodoPrecedenteVisualizzatoAnalitico { get; set; }

        /// <summary>
        /// DDT emessi non fatturati
        /// </summary>
        [DataMember]
        [Column(Name = "DDTEmessiNonFatturati")]
        public decimal DDTEmessiNonFatturati { get; set; }

        /// <summary>
        /// Importo compensato
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoCompensato")]
        public decimal ImportoCompensato { get; set; }

        /// <summary>
        /// Importo rimborso
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoRimborso")]
        public decimal ImportoRimborso { get; set; }

        /// <summary>
        /// Versato (flag)
        /// </summary>
        [DataMember]
        [Column(Name = "Versato")]
        public bool Versato { get; protected set; }

        /// <summary>
        /// Acconto analitico
        /// </summary>
        [DataMember]
        [Column(Name = "AccontoAnalitico")]
        public decimal AccontoAnalitico { get; set; }

        /// <summary>
        /// Liquidazione analitico
        /// </summary>
        [DataMember]
        [Column(Name = "LiquidazioneAnalitico")]
        public decimal LiquidazioneAnalitico { get; set; }

        /// <summary>
        /// Importo tributo
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoTributo")]
        public decimal ImportoTributo { get; set; }
    }
}
