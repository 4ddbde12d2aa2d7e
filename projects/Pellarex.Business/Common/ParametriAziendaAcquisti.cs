/*
 * Extends the inherited parameters with purchase-side settings: VAT codes and accounts for the
 * various expense kinds, the number of purchase discounts and flags for purchase documents. Every
 * property is serialized under its property name and mapped through Column to a column mostly
 * prefixed Acq. All setters are protected, so values can be assigned only within the class
 * hierarchy.
 */
namespace Pellarex.Common
{
    using System.Runtime.Serialization;

    using Pellarex.EstroAF;
    
    /// <summary>
    /// EDICachable names only the PianoDeiConti card item for this class.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "PianoDeiConti" })]
    public class ParametriAziendaAcquisti : ParametriAziendaConti
    {
        #region Ctor

        public ParametriAziendaAcquisti()
        {
        }

        // Passes the base currency up the constructor chain; nothing else is set.
        public ParametriAziendaAcquisti(Valuta valutaBase)
            : base(valutaBase)
        {
        }

        #endregion

        #region Dati Contabili

        // Six VAT code properties cover bolli, incasso, spedizione, imballo, accessorie and varie;
        // the five account properties below have no bolli counterpart.
        [DataMember]
        [Column(Name = "AcqCodIvaBolli")]
        public string AliquotaIvaSpeseBolli { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodIvaIncasso")]
        public string AliquotaIvaSpeseIncasso { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodIvaSped")]
        public string AliquotaIvaSpeseSpedizione { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodIvaImballo")]
        public string AliquotaIvaSpeseImballo { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodIvaAcc")]
        public string AliquotaIvaSpeseAccessorie { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodIvaVarie")]
        public string AliquotaIvaSpeseVarie { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodContoImballo")]
        public string ContoSpeseImballo { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodContoAcc")]
        public string ContoSpeseAccessorie { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodContoVarie")]
        public string ContoSpeseVarie { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodContoIncasso")]
        public string ContoSpeseIncasso { get; protected set; }

        [DataMember]
        [Column(Name = "AcqCodContoSped")]
        public string ContoSpeseSpedizione { get; protected set; }

        #endregion

        #region Dati per il pagamento
        
        // Short integer read from column AcqNumeroSconti; it is 0 when never assigned.
        [DataMember]
        [Column(Name = "AcqNumeroSconti")]
        public short NumeroScontiAcquisto { get; protected set; }
        
        #endregion
        
        #region Dati per i documenti

        // Property and column names diverge in this region: ConsideraDepositoTerzista maps to
        // ConsideraDepTerzistaIndSpedMerce and AggiornaValoriMagazzinoDaFatturaRicevuta to
        // AggValMagDaFR.
        [DataMember]
        [Column(Name = "ConsideraDepTerzistaIndSpedMerce")]
        public bool ConsideraDepositoTerzista { get; protected set; }

        // ImportaFlagNoStampaNoteAcquisti reads column AcqAbilitaImpPropNote.
        [DataMember]
        [Column(Name = "AcqAbilitaImpPropNote")]
        public bool ImportaFlagNoStampaNoteAcquisti { get; protected set; }

        [DataMember]
        [Column(Name = "AggValMagDaFR")]
        public bool AggiornaValoriMagazzinoDaFatturaRicevuta { get; protected set; }

        [DataMember]
        [Column(Name = "NoScontoSuOmaggioAcquisti")]
        public bool NoScontoSuOmaggioAcquisti { get; protected set; }

        [DataMember]
        [Column(Name = "AcqGeneraCommentoAutomatico")]
        public bool GeneraCommentoAutomatico { get; protected set; }

        [DataMember]
        [Column(Name = "NuovaRigaQtaZeroAcq")]
        public bool NuovaRigaQtaZeroAcquisti { get; protected set; }
        #endregion
    }
}
