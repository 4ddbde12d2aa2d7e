using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Company parameters for outsourced manufacturing, extending ParametriAzienda. Most properties
    /// map to a column with a different name, for example CausaleUscitaMateriaPrima to
    /// CodCauUmatPrima. The DataMember takes the property name, so renaming a property keeps the
    /// database mapping but changes the serialized contract seen by services. Both ends of the
    /// service must use the same namespace given here. The four IdCoordinata properties and
    /// TipoGenerazioneMovAnalitica have protected setters. Outside code can only read them, and
    /// their values come through the column mapping, deserialization or a derived class. Enum
    /// properties are written by member name by default. Renaming a member of
    /// TipoValorizzazioneProdottoFinitoSemilavorati, TipoValorizzazioneMateriePrime or
    /// TipoGenerazioneMovimentoAna therefore changes the wire form.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaTerzisti : ParametriAzienda
    {
        #region Costruttori
        /// <summary>
        /// DataContractSerializer does not run this constructor when deserializing, so
        /// initialization added here would not reach instances received from a service. A new
        /// instance starts with every code null, every flag false and every enum at its zero value.
        /// </summary>
        public ParametriAziendaTerzisti() { }
        #endregion

        #region Proprietà Mappate

        /// <summary>
        /// Causale di default per generare i movimenti di uscita testina
        /// in caso di terzisti (utilizato in alcune stampe) 
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauUmatPrima")]
        public string CausaleUscitaMateriaPrima { get; set; }
        /// <summary>
        /// Causale di default per lo scarico della materia prima (lato fornitore) 
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauSMatPrima")]
        public string CausaleScaricoMateriaPrima { get; set; }
        /// <summary>
        /// Causale di default per il carico del prodotto finito
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauProdFinito")]
        public string CausaleProdottoFinito { get; set; }
        /// <summary>
        /// Causale di default richiamata durante una generazione di movimenti di magazzino per
        /// i terzisti
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauEMatPrima")]
        public string CausaleEntrataMateriaPrimaTerzista { get; set; }
        /// <summary>
        /// Indica se il deposito iniziale dovrà essere trattato come disponibile negli ordini 
        /// di lavorazione dei terzisti (a livello di default, poi sarà modificabile a livello di singolo ordine)
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraDepositoTerz")]
        public bool ConsideraDisponibileDepositoTerzista { get; set; }
        /// <summary>
        /// Causale di default per l'entrata delle materie prime dai resi
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauEMPReso")]
        public string CausaleEntrataMateriaPrimaReso { get; set; }
        /// <summary>
        /// Causale di default per gli scarichi da reso materie prime terzisti
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCauUMPReso")]
        public string CausaleUscitaMateriaPrimaReso { get; set; }
        /// <summary>
        /// Causale predefinita per gli scarichi da reso delle materie prima da utilizzare
        /// per lo scarico dei prelievi
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausaleUtilizzoMaterialiPrel")]
        public string CausaleUtilizzoMaterialiPrelievo { get; set; }
        /// <summary>
        /// Deposito da considerare per i movimenti dei resi da terzisti
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDepEMPReso")]
        public string DepostioEntrataMateriaPrimaReso { get; set; }
        /// <summary>
        /// Indica se durante le lavorazioni dei terzisti, si utilizzare i costi a consuntivo dei PF/SL
        /// per confrontarli con il valore ordine.
        /// </summary>
        [DataMember()]
        [Column(Name = "ValorizConsuntivo")]
        public bool ValorizzaAConsuntivo { get; set; }

        /// <summary>
        /// Conside i depositi degli indirizzi di spedizione durante le ricerca dei residui/disponibili dai terzisti
        /// </summary>
        [DataMember()]
        [Column(Name = "ConsideraDepTerzistaIndSpedMerce")]
        public bool ConsideraDepositoTerzistaIndirizziSpedizioneMerce { get; set; }

        /// <summary>
        /// Indica il tipo di valorizzazione del prodotto finito da effettaure all'interno del conto lavoro
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValCostoPFTerzisti")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito { get; set; }

        /// <summary>
        /// Indica il tipo di valorizzazione delle materie prime da effettaure all'interno del conto lavoro
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoValCostoMPSLTerzisti")]
        public TipoValorizzazioneMateriePrime TipoValorizzazioneMateriePrime { get; set; }

        /// <summary>
        /// Abilita la generazioen dei movimenti analitici anche per i movimenti di magazzino terzisti
        /// </summary>
        [DataMember()]
        [Column(Name = "GeneraAnaliticaComTerz")]
        public bool GeneraAnaliticaComTerz { get; set; }

        /// <summary>
        /// Causale di default per lo scarico automatico a chiusura per i carichi materiali e dei prodotti finiti
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausaleScaricoChiusuraSaldo")]
        public string CausaleScaricoChiusuraSaldo { get; set; }


        /// <summary>
        /// Causale per i carichi dei prodotti finiti in contolavorazione
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausaleCaricoPFContoLavoro")]
        public string CausaleCaricoProdottiFinitiContoLavoro { get; set; }
        /// <summary>
        /// Causale per gli scarichi dei materiali utilizzati in contolavorazione
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCausaleScaricoMaterialiContoLavoro")]
        public string CausaleScaricoMaterialiContoLavoro { get; set; }


        #endregion

        #region Nuove Proprietà

        /// <summary>
        /// Indica la proprietà documentale che viene utilizzata in generazione di nuova versione di configurazione
        /// nella gestione Conto-Terzi.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCoordinataXTerzista")]
        public int IdCoordinataXTerzista { get; protected set; }

        /// <summary>
        /// Indica la proprietà documentale che viene utilizzata in generazione di nuova versione di configurazione
        /// nella gestione Conto-Terzi (ad es. tipo configurazione)
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCoordinataYTerzista")]
        public int IdCoordinataYTerzista { get; protected set; }

        /// <summary>
        /// Indica la proprietà documentale che viene utilizzata in generazione di nuova versione di configurazione
        /// nella gestione Conto-Terzi (ad es. versione pre-configurata)
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCoordinataZTerzista")]
        public int IdCoordinataZTerzista { get; protected set; }

        /// <summary>
        /// Indica la proprietà documentale che viene utilizzata in generazione di nuova versione di configurazione
        /// nella gestione Conto-Terzi (ad es. versione post-configurata)
        /// </summary>
        [DataMember()]
        [Column(Name = "IdCoordinataWTerzista")]
        public int IdCoordinataWTerzista { get; protected set; }

        /// <summary>
        /// Durante la generazione dei movimenti analitica di un ordine conto-terzi, indica se
        /// debbono essere generati movimenti sintetici, analitici o misti
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoGenerazioneAnalitica")]
        public TipoGenerazioneMovimentoAna TipoGenerazioneMovAnalitica { get; protected set; }

        #endregion
    }
}
