/*
 * Holds the company-wide parameters: general company data, numeric precisions, search and decoding
 * modes, warehouse and document options. Each property except ValutaBase is a DataMember and
 * carries a Column attribute naming its column, which often differs from the property name. Most
 * setters are protected, so those values can be assigned only inside this class hierarchy, while a
 * group of warehouse and document flags has public setters. The base currency sits in a protected
 * field that subclasses fill through the constructor chain, as ParametriAziendaChiusuraApertura
 * does.
 */
namespace Pellarex.Common
{
    using System.Runtime.Serialization;

    using Pellarex.Enum;
    using Pellarex.EstroAF;
    
    /// <summary>
    /// EDICachable lists five card item names for this class; the DataContract namespace is part of
    /// the serialized contract, so changing it changes the XML namespace of every serialized
    /// instance.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[] { "ParametriAzienda", "ParametriAziendaAvanzati", "ParametriAziendaConsolidati", "ParametriQualita", "ParametriIntegrazioni" })]
    public class ParametriAzienda : EntityDataInfoBase
    {
        #region Fields

        // Serialized through this field rather than through ValutaBase, which has no DataMember
        // attribute of its own.
        [DataMember]
        protected Valuta mValutaBase;

        #endregion

        #region Ctor

        // Leaves every value at its default, the base currency included.
        public ParametriAzienda()
        {
        }

        // Only the base currency is set here; all other values keep their defaults.
        public ParametriAzienda(Valuta valutaBase)
        {
            this.mValutaBase = valutaBase;
        }

        #endregion

        #region Proprietà

        // Public read-write wrapper around mValutaBase, unlike most members below whose setters
        // are protected.
        public Valuta ValutaBase
        {
            get
            {
                return this.mValutaBase;
            }

            set
            {
                this.mValutaBase = value;
            }
        }
        #endregion

        #region Dati Generali

        [DataMember]
        [Column(Name = "CausaleContabileAnticipi")]
        public string CausaleContabileAnticipi { get; protected set; }

        [DataMember]
        [Column(Name = "SezionaleAnticipi")]
        public string SezionaleAnticipi { get; protected set; }

        // DataMember sets no Name, so the serialized name is the property name, while the column
        // is UsaNumerazioneAutomaticaAnticipi; renaming the property changes the former but not
        // the latter.
        [DataMember]
        [Column(Name = "UsaNumerazioneAutomaticaAnticipi")]
        public bool NumerazioneDistinteAnticipiAutomatica { get; protected set; }

        [DataMember]
        [Column(Name = "ClasseNumerazioneAnticipi")]
        public string ClasseNumerazioneAnticipi { get; protected set; }

        // Exposed as TokenDH but mapped to column TokenRicercaPartitaIVA, so a search by either
        // name alone misses the other.
        [DataMember]
        [Column(Name = "TokenRicercaPartitaIVA")]
        public string TokenDH { get; protected set; }

        // Property Email reads column E_Mail.
        [DataMember]
        [Column(Name = "E_Mail")]
        public string Email { get; protected set; }

        [DataMember]
        [Column(Name = "IdParametri")]
        public int IdParametri { get; protected set; }
        
        // The currency code is kept as a plain string in column CodDivisaBase, separate from the
        // ValutaBase object.
        [DataMember]
        [Column(Name = "CodDivisaBase")]
        public string DivisaBase { get; protected set; }
        
        [DataMember]
        [Column(Name = "MaskConto")]
        public string MaskConto { get; protected set; }
        
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; protected set; }
        
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2 { get; protected set; }
        
        [DataMember]
        [Column(Name = "AziendaEsente")]
        public bool AziendaEsente { get; protected set; }

        [DataMember]
        [Column(Name = "AbilitaGestioneDateValidita")]
        public bool AbilitaGestioneDateValidita { get; protected set; }

        [DataMember]
        [Column(Name = "GerarchiaCategorieClassificazioniClienti")]
        public bool GerarchiaCategorieClassificazioniClienti { get; protected set; }

        [DataMember]
        [Column(Name = "GerarchiaCategorieClassificazioniFornitori")]
        public bool GerarchiaCategorieClassificazioniFornitori { get; protected set; }

        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo { get; protected set; }

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta { get; protected set; }

        [DataMember]
        [Column(Name = "Cap")]
        public string Cap { get; protected set; }

        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia { get; protected set; }

        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione { get; protected set; }

        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva { get; protected set; }

        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; protected set; }

        [DataMember]
        [Column(Name = "CondizioniGenerali")]
        public string CondizioniGenerali { get; protected set; }

        #endregion

        #region Dati di integrità

        // The precision values are short integers; PercentualeSconto, despite its name, maps to
        // column PrecPercentualeSconto in this precision group.
        [DataMember]
        [Column(Name = "PrecQta")]
        public short PrecisioneQuantita { get; protected set; }

        [DataMember]
        [Column(Name = "PrecValoriProduzione")]
        public short PrecisioneValoriProduzione { get; protected set; }

        [DataMember]
        [Column(Name = "PrecPercentualeSconto")]
        public short PercentualeSconto { get; protected set; }

        [DataMember]
        [Column(Name = "PrecCambio")]
        public short PrecisioneCambio { get; protected set; }
        
        #endregion

        #region Ricerche e decodifiche

        // The same two enums are used again below for the PianoDeiConti variants, which are stored
        // in their own columns.
        [DataMember]
        [Column(Name = "TipoRicerca")]
        public TipoRicerca TipoRicerca { get; protected set; }

        [DataMember]
        [Column(Name = "TipoDecodifica")]
        public TipoDecodifica TipoDecodifica { get; protected set; }

        [DataMember]
        [Column(Name = "TipoRicercaPianoDeiConti")]
        public TipoRicerca TipoRicercaPianoDeiConti { get; protected set; }

        [DataMember]
        [Column(Name = "TipoDecodificaPianoDeiConti")]
        public TipoDecodifica TipoDecodificaPianoDeiConti { get; protected set; }

        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono { get; protected set; }

        #endregion

        #region Indici Magazzino

        [DataMember]
        [Column(Name = "TipoDataCalcoloIndiciMagazzino")]
        public TipoDataCalcoloIndiciMagazzino TipoDataCalcoloIndiciMagazzino { get; protected set; }

        // From here several flags have public setters, so any caller holding an instance can
        // change them.
        [DataMember]
        [Column(Name = "GestisciLineaProdotto")]
        public bool GestisciLineaProdotto { get; set; }

        [DataMember]
        [Column(Name = "GestisciUnitaBusiness")]
        public bool GestisciUnitaBusiness { get; set; }

        [DataMember]
        [Column(Name = "TipoScontoListino")]
        public TipoScontoListino TipoScontoListino { get; set; }

        [DataMember]
        [Column(Name = "ScontoAValoreUnitario")]
        public bool ScontoAValoreUnitario { get; set; }

        // Property names reword the columns here: ContoPrepagato is CodContoPrepagato and
        // ProprietaPrimaNoteFattElettronica is CodProprietaPN.
        [DataMember]
        [Column(Name = "CodContoPrepagato")]
        public string ContoPrepagato { get; set; }

        [DataMember]
        [Column(Name = "CodProprietaPN")]
        public string ProprietaPrimaNoteFattElettronica { get; set; }

        [DataMember]
        [Column(Name = "ConsideraProvvisorie")]
        public bool ConsideraProvvisorie { get; set; }

        [DataMember]
        [Column(Name = "AttivitaSeparate")]
        public bool AttivitaSeparate { get; set; }

        [DataMember]
        [Column(Name = "PelderoInLingua")]
        public bool PelderoInLingua { get; set; }

        [DataMember]
        [Column(Name = "GenerazioneArticoliSeparatore1")]
        public string GenerazioneArticoliSeparatore1 { get; set; }

        #endregion

        #region Magazzino

        // Reuses the TipoDataCalcoloIndiciMagazzino enum, but is stored in the separate column
        // TipoDataCalcoloDettagli.
        [DataMember]
        [Column(Name = "TipoDataCalcoloDettagli")]
        public TipoDataCalcoloIndiciMagazzino TipoDataCalcoloDisponibileDettagli { get; protected set; }

        [DataMember]
        [Column(Name = "PromozioniScontoMerce")]
        public bool PromozioniScontoMerce { get; set; }

        // IvaDefault maps to column CodIvaDefault.
        [DataMember]
        [Column(Name = "CodIvaDefault")]
        public string IvaDefault { get; protected set; }

        [DataMember]
        [Column(Name = "AbilitaGestioneAttributiDettagli")]
        public bool AbilitaGestioneAttributiDettagli { get; protected set; }

        [DataMember]
        [Column(Name = "ModificaQtaRigaQtaDettagli")]
        public bool ModificaQtaRigaQtaDettagli { get; protected set; }

        [DataMember]
        [Column(Name = "ControlloSottoScortaObbligatorio")]
        public bool ControlloSottoScortaObbligatorio { get; protected set; }

        #endregion

        #region Documenti

        [DataMember]
        [Column(Name = "IdTemplateAutorizzazione")]
        public int IdTemplateAutorizzazione { get; protected set; }

        [DataMember]
        [Column(Name = "AutorizzazioniDistintaPagamenti")]
        public bool AutorizzazioniDistintaPagamenti { get; protected set; }

        [DataMember]
        [Column(Name = "ClasseAutorizzazioneDefault")]
        public string ClasseAutorizzazioneDefault { get; protected set; }

        [DataMember]
        [Column(Name = "MaxNrScadenzeDistinta")]
        public int MaxNrScadenzeDistinta { get; protected set; }

        [DataMember]
        [Column(Name = "BloccoCausaleDaDepADep")]
        public bool BloccoCausaleDaDepADep { get; protected set; }

        [DataMember]
        [Column(Name = "PreservaCostiEsPrecedente")]
        public bool PreservaCostiEsPrecedente { get; protected set; }

        [DataMember]
        [Column(Name = "DisattivaSostituzioneDettagli")]
        public bool DisattivaSostituzioneDettagli { get; protected set; }

        // Each NoCtrlPlafond flag is its own column and is false in any instance where it was
        // never assigned.
        [DataMember]
        [Column(Name = "NoCtrlPlafondOrdCli")]
        public bool NoCtrlPlafondOrdCli { get; protected set; }

        [DataMember]
        [Column(Name = "NoCtrlPlafondOrdFor")]
        public bool NoCtrlPlafondOrdFor { get; protected set; }

        [DataMember]
        [Column(Name = "NoCtrlPlafondDdtEmessi")]
        public bool NoCtrlPlafondDdtEmessi { get; protected set; }

        [DataMember]
        [Column(Name = "NoCtrlPlafondDdtRicevuti")]
        public bool NoCtrlPlafondDdtRicevuti { get; protected set; }

        [DataMember]
        [Column(Name = "RicalcolaRigheDocumento")]
        public bool RicalcolaRigheDocumento { get; protected set; }

        // The property names add Vendite and Acquisti, while the columns are
        // AbilitaChiusuraRigheNota and AcqAbilitaChiusuraRigheNota.
        [DataMember]
        [Column(Name = "AbilitaChiusuraRigheNota")]
        public bool AbilitaChiusuraRigheNotaVendite { get; protected set; }

        [DataMember]
        [Column(Name = "AcqAbilitaChiusuraRigheNota")]
        public bool AbilitaChiusuraRigheNotaAcquisti { get; protected set; }

        #endregion
    }
}
