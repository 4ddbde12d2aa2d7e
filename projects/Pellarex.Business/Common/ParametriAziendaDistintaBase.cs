using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Company parameters for bills of materials, extending ParametriAzienda; read from
    /// PRDParametriDistintaBase (left-joined, so every value is at its default when the company has
    /// no row there). The columns are those the settings card ParametriDistintaBase edits, under
    /// the shorter names the engines use (DepositoCaricoSL for CodDepCaricoSL).
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaDistintaBase : ParametriAzienda
    {
        #region Costruttori
        public ParametriAziendaDistintaBase() { }
        #endregion

        #region Proprietà Mappate

        /// <summary>
        /// Gestione delle revisioni della distinta base
        /// </summary>
        [DataMember()]
        [Column(Name = "GestioneRevisioni")]
        public bool GestioneRevisioni { get; set; }

        /// <summary>
        /// Modificabilità della descrizione dei legami
        /// </summary>
        [DataMember()]
        [Column(Name = "ModificaDescrizioneLegami")]
        public bool ModificaDescrizioneLegami { get; set; }

        /// <summary>
        /// Modificabilità dei costi delle fasi
        /// </summary>
        [DataMember()]
        [Column(Name = "ModificaCostiFasi")]
        public bool ModificaCostiFasi { get; set; }

        /// <summary>
        /// Controllo dei figli duplicati nella distinta
        /// </summary>
        [DataMember()]
        [Column(Name = "ControlloDuplicazioneFiglio")]
        public bool ControlloDuplicazioneFiglio { get; set; }

        /// <summary>
        /// Coefficiente proposto sui nuovi legami
        /// </summary>
        [DataMember()]
        [Column(Name = "CoefficenteDefault")]
        public decimal CoefficienteDefault { get; set; }

        /// <summary>
        /// Tipo di quantità dei legami
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoQta")]
        public TipoQuantitaDistinta TipoQuantita { get; set; }

        /// <summary>
        /// Causale di carico dei semilavorati
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauCaricoSL")]
        public string CausaleCaricoSL { get; set; }

        /// <summary>
        /// Deposito di carico dei semilavorati
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepCaricoSL")]
        public string DepositoCaricoSL { get; set; }

        /// <summary>
        /// Causale di scarico dei semilavorati
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauScaricoSL")]
        public string CausaleScaricoSL { get; set; }

        /// <summary>
        /// Deposito di scarico dei semilavorati
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepScaricoSL")]
        public string DepositoScaricoSL { get; set; }

        /// <summary>
        /// Causale di scarico delle materie prime
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauScaricoMP")]
        public string CausaleScaricoMP { get; set; }

        /// <summary>
        /// Deposito di scarico delle materie prime
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepScaricoMP")]
        public string DepositoScaricoMP { get; set; }

        /// <summary>
        /// Tipo di movimentazione dei semilavorati
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoMovSL")]
        public TipoMovimentazioneSemilavorati TipoMovimentazioneSemilavorati { get; set; }

        /// <summary>
        /// Tipo di movimentazione delle materie prime
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoMovMP")]
        public TipoMovimentazioneMateriePrime TipoMovimentazioneMateriePrime { get; set; }

        /// <summary>
        /// Tipo di valorizzazione del prodotto finito
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito { get; set; }

        /// <summary>
        /// Tipo di valorizzazione dei semilavorati
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValCostoSL")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneSemilavorati { get; set; }

        /// <summary>
        /// Tipo di valorizzazione delle materie prime
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValCostoMPSL")]
        public TipoValorizzazioneMateriePrime TipoValorizzazioneMateriePrime { get; set; }

        #endregion
    }
}
