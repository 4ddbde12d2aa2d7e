/*
 * Holds a company's accounting parameters as one object: chart-of-accounts codes, ledger section
 * codes, payment types, split payment and VAT options, and a group of settings whose names end in
 * DF. Both constructors only forward to ParametriAziendaConti, and the class adds no logic, just
 * properties. Each property has a DataMember attribute, so it is part of the serialized contract,
 * and a Column attribute that names the column it is bound to. Most setters are protected, so
 * values are set by derived types or by the serializer; a few are public and any caller may change
 * them.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// The Namespace string is part of the contract's identity on the wire, so changing it stops
    /// other endpoints matching this type. With DataContract only members marked DataMember are
    /// serialized, so a property added without that attribute is silently dropped from the
    /// contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAziendaContabili : ParametriAziendaConti
    {
        /// <summary>
        /// This sets none of this class's properties, so each starts at its type default: false,
        /// zero, null, or DateTime.MinValue. DataContractSerializer does not run constructors when
        /// it rebuilds an instance, so any setup done in the base constructor is skipped on
        /// deserialization.
        /// </summary>
        public ParametriAziendaContabili() : base() { }

        /// <summary>
        /// Passes valutaBase straight to the base constructor; this class's own properties stay at
        /// their defaults here too.
        /// </summary>
        public ParametriAziendaContabili(Common.Valuta valutaBase) : base(valutaBase) { }

        #region -------------------------	   PARAMETRI	    ----------------------
        /// <summary>
        /// In this region the serialized member name is the property name, while the Column Name
        /// can differ. When tracing a stored value back to a property, search by the Column string,
        /// not the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaRegAutomatiche")]
        public bool AbilitaRegAutomatiche { get; protected set; }

        [DataMember]
        [Column(Name = "GestioneDelta")]
        public bool GestioneDelta { get; protected set; }

        /// <summary>
        /// The column is CausaleRegAutomatiche but the property is CausaleRegAutomatica; renaming
        /// either one alone breaks the pairing.
        /// </summary>
        [DataMember]
        [Column(Name = "CausaleRegAutomatiche")]
        public string CausaleRegAutomatica { get; protected set; }

        /// <summary>
        /// Bound to column CodContoErarioIva even though the property name drops the Iva suffix.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoErarioIva")]
        public string CodContoErario { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoInteressi")]
        public string CodContoInteressi { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoImposteDiverse")]
        public string CodContoImposteDiverse { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoRimborso")]
        public string CodContoRimborso { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoErarioAcconto")]
        public string CodContoErarioAcconto { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoCreditoAnnoPrec")]
        public string CodContoCreditoAnnoPrec { get; protected set; }

        [DataMember]
        [Column(Name = "SezionaleRegistrazioni")]
        public string SezionaleRegistrazioni { get; protected set; }

        [DataMember]
        [Column(Name = "CodProprietaRegistrazioni")]
        public string CodProprietaRegistrazioni { get; protected set; }

        /// <summary>
        /// The property and its type share the name ChiusuraIva. An unset value is the type's
        /// default.
        /// </summary>
        [DataMember]
        [Column(Name = "ChiusuraIva")]
        public ChiusuraIva ChiusuraIva { get; protected set; }

        [DataMember]
        [Column(Name = "QuadraImpostaInValuta")]
        public bool QuadraImpostaInValuta { get; protected set; }

        /// <summary>
        /// Column PartitaDaNrDocumento maps to property PartitaDaNumeroDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "PartitaDaNrDocumento")]
        public bool PartitaDaNumeroDocumento { get; protected set; }

        [DataMember]
        [Column(Name = "CompetenzaIvaDaDocumento")]
        public bool CompetenzaIvaDaDataDocumento { get; protected set; }

        [DataMember]
        [Column(Name = "DateCompAutomatiche")]
        public bool DateCompetenzaAutomatiche { get; protected set; }

        [DataMember]
        [Column(Name = "PlafondSuProvvisorie")]
        public bool PlafondSuPNProvvisorie { get; protected set; }

        /// <summary>
        /// Column IvaCassa maps to property AziendaIVAPerCassa; a search for either name alone will
        /// not find the other.
        /// </summary>
        [DataMember]
        [Column(Name = "IvaCassa")]
        public bool AziendaIVAPerCassa { get; protected set; }

        /// <summary>
        /// A decimal that starts at zero until assigned, so an unset value and an explicit zero
        /// look the same.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoLiqMinIVA")]
        public decimal ImportoLiquidazioneMinimaIVA { get; protected set; }

        [DataMember]
        [Column(Name = "PercMaggiorazIVATrim")]
        public decimal PercentualeMaggiorazioneIVATrimestrale { get; protected set; }

        /// <summary>
        /// This payment type and TipologiaPagamentoContanti are short, while the insoluto and
        /// effetto-in-PN ones just below are int. Changing a width changes both the serialized
        /// contract and the expected column type.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipoPagamentoManuale")]
        public short TipologiaPagamentoManuale { get; protected set; }

        /// <summary>
        /// The column name carries a Default prefix and an ID fragment that the property name
        /// drops.
        /// </summary>
        [DataMember]
        [Column(Name = "DefaultIDTipolPagamentoInsoluto")]
        public int TipologiaPagamentoInsoluto { get; protected set; }

        [DataMember]
        [Column(Name = "IdTipolPagamentoEffettoInPN")]
        public int TipologiaPagamentoEffettoInPN { get; protected set; }

        [DataMember]
        [Column(Name = "IdTipoPagamentoContanti")]
        public short TipologiaPagamentoContanti { get; protected set; }

        [DataMember]
        [Column(Name = "RiepilogoIvaInIvaVendite")]
        public bool RiepilogoIvaInIvaVendite { get; protected set; }

        [DataMember]
        [Column(Name = "SezionaleIvaVenPerRiepilogoIva")]
        public string SezionaleIvaVenditePerRiepilogoIva { get; protected set; }

        /// <summary>
        /// Column SezionaleAutofatture maps to property SezionaleIvaVenditePerIntegrazione, so the
        /// two names share no word.
        /// </summary>
        [DataMember]
        [Column(Name = "SezionaleAutofatture")]
        public string SezionaleIvaVenditePerIntegrazione { get; protected set; }

        [DataMember]
        [Column(Name = "RagSocBollato")]
        public string RagioneSocialeBollato { get; protected set; }

        [DataMember]
        [Column(Name = "PartitaIvaBollato")]
        public string PartitaIvaBollato { get; protected set; }

        [DataMember]
        [Column(Name = "CodiceFiscaleBollato")]
        public string CodiceFiscaleBollato { get; protected set; }

        /// <summary>
        /// From here through NumerazoneProgressivaIva the setters are public, so any code holding
        /// the object can overwrite these flags, unlike the protected ones around them.
        /// </summary>
        [DataMember]
        [Column(Name = "CompetenzaIntraDaDataReg")]
        public bool CompetenzaIntrastatDaDataRegistrazione { get; set; }

        [DataMember]
        [Column(Name = "UsaContoCassaDefaultINC")]
        public bool UsaContoCassaDefaultIncassi { get; set; }

        [DataMember]
        [Column(Name = "UsaContoCassaDefaultPAG")]
        public bool UsaContoCassaDefaultPagamenti { get; set; }

        [DataMember]
        [Column(Name = "FlagNumerazioneDistinteINCAuto")]
        public bool NumerazioneDistinteIncassiAutomatico { get; set; }

        [DataMember]
        [Column(Name = "FlagNumerazioneDistintePAGAuto")]
        public bool NumerazioneDistintePagamentiAutomatico { get; set; }

        [DataMember]
        [Column(Name = "FlagNumerazioneDistinteEFFAuto")]
        public bool NumerazioneDistinteEffettiAutomatico { get; set; }

        [DataMember]
        [Column(Name = "AbbuonoSegueRotturaCli")]
        public bool AbbuonoSegueRotturaCliente { get; set; }

        /// <summary>
        /// Columns NumProgressiva and NumProgressivaIva map to properties named
        /// NumerazoneProgressiva and NumerazoneProgressivaIva, spelled exactly as they stand.
        /// </summary>
        [DataMember]
        [Column(Name = "NumProgressiva")]
        public bool NumerazoneProgressiva { get; set; }

        [DataMember]
        [Column(Name = "NumProgressivaIva")]
        public bool NumerazoneProgressivaIva { get; set; }

        /// <summary>
        /// Protected setters resume here after the public block. Column CambioDaDataDocumento maps
        /// to property DataCambioDaDataDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "CambioDaDataDocumento")]
        public bool DataCambioDaDataDocumento { get; protected set; }

        [DataMember]
        [Column(Name = "DichiarazioneIntentoDaDataDocumento")]
        public bool DataDichiarazioneIntentoDaDataDocumento { get; protected set; }

        [DataMember]
        [Column(Name = "SezDefaultIncassi")]
        public string SezionaleDefaultDistinteIncassi { get; protected set; }

        [DataMember]
        [Column(Name = "SezDefaultPagamenti")]
        public string SezionaleDefaultDistintePagamenti { get; protected set; }

        [DataMember]
        [Column(Name = "SezDefaultEffetti")]
        public string SezionaleDefaultDistinteEffetti { get; protected set; }

        [DataMember]
        [Column(Name = "NoCheckDatiParcellaInPNC")]
        public bool NoCheckDatiParcellaInPNC { get; protected set; }

        [DataMember]
        [Column(Name = "RegistrazioniRateiDettegliate")]
        public bool RegistrazioniRateiDettegliate { get; protected set; }

        /// <summary>
        /// A short, so the value cannot exceed 32767; it is zero when unset.
        /// </summary>
        [DataMember]
        [Column(Name = "NrMaxRigheRegRatei")]
        public short NrMaxRigheRegRatei { get; protected set; }

        [DataMember]
        [Column(Name = "DefaultTipoSequenza")]
        public short DefaultTipoSequenza { get; protected set; }

        [DataMember]
        [Column(Name = "CodMetodoPagamento")]
        public short MetodoPagamento { get; protected set; }

        /// <summary>
        /// One of the few public setters outside the block above, so callers can change
        /// TipologiaCommissioni at any time.
        /// </summary>
        [DataMember]
        [Column(Name = "TipologiaCommissioni")]
        public TipoCommissioni TipologiaCommissioni { get; set; }

        [DataMember]
        [Column(Name = "CodIndicazionePriorita")]
        public short IndicazionePriorita { get; protected set; }

        [DataMember]
        [Column(Name = "CodFinalita")]
        public string Finalita { get; protected set; }

        /// <summary>
        /// This and GestioneSplitPaymentPassivo share the type TipoGestioneSplitPayment. The column
        /// suffix PAS is what separates the passive setting from the active one.
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneSplitPayment")]
        public TipoGestioneSplitPayment GestioneSplitPayment { get; protected set; }

        /// <summary>
        /// Column GestioneSplitPaymentPAS maps to property GestioneSplitPaymentPassivo.
        /// </summary>
        [DataMember]
        [Column(Name = "GestioneSplitPaymentPAS")]
        public TipoGestioneSplitPayment GestioneSplitPaymentPassivo { get; protected set; }

        [DataMember]
        [Column(Name = "NoCheckFiscalitaAgevolataInPNC")]
        public bool NoCheckFiscalitaAgevolataInPNC { get; protected set; }

        [DataMember]
        [Column(Name = "SezIncassiDef")]
        public string SezionaleIncassiDefinitivo { get; protected set; }

        [DataMember]
        [Column(Name = "SezPagamentiDef")]
        public string SezionalePagamentiDefinitivo { get; protected set; }

        [DataMember]
        [Column(Name = "SezEffettiDef")]
        public string SezionaleEffettiDefinitivo { get; protected set; }

        [DataMember]
        [Column(Name = "SezIncassiProvv")]
        public string SezionaleIncassiProvvisorio { get; protected set; }

        [DataMember]
        [Column(Name = "SezPagamentiProvv")]
        public string SezionalePagamentiProvvisorio { get; protected set; }

        [DataMember]
        [Column(Name = "SezRateiRisconti")]
        public string SezionaleRateiRisconti { get; protected set; }

        [DataMember]
        [Column(Name = "SezAnticipiPosticipi")]
        public string SezionaleAnticipiPosticipi { get; protected set; }

        [DataMember]
        [Column(Name = "ApriPrimeNoteConDettaglioConti")]
        public bool ApriPrimeNoteConDettaglioConti { get; protected set; }

        [DataMember]
        [Column(Name = "GestisciPNInfragruppo")]
        public bool GestisciPrimeNoteInfragruppo { get; protected set; }

        /// <summary>
        /// Column CodAzienda maps to property AziendaInfragruppo, a name that gives no sign of the
        /// column.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string AziendaInfragruppo { get; protected set; }

        /// <summary>
        /// Column CodContoSplitPayment maps to property ContoIvaSplitPayment.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoSplitPayment")]
        public string ContoIvaSplitPayment { get; protected set; }

        [DataMember]
        [Column(Name = "SplittaRateScadenzeEffetto")]
        public bool SplittaRateScadenzeEffetto { get; protected set; }

        [DataMember]
        [Column(Name = "NonProporreScostamento")]
        public bool NonProporreScostamento { get; protected set; }

        [DataMember]
        [Column(Name = "AziendaSplitPayment")]
        public bool AziendaSplitPayment { get; protected set; }

        /// <summary>
        /// DateTime is not nullable, so an unset start date reads as DateTime.MinValue rather than
        /// null; code that checks for a missing date must compare against that value.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioSplitPayment")]
        public DateTime DataInizioSplitPayment { get; protected set; }

        [DataMember]
        [Column(Name = "ContoDebitoFornitoreSplitPayment")]
        public string ContoDebitoFornitoreSplitPayment { get; protected set; }

        [DataMember]
        [Column(Name = "CausaleIntegrazione")]
        public string CausaleIntegrazione { get; protected set; }

        [DataMember]
        [Column(Name = "CausaleIntegrazioneNoteCred")]
        public string CausaleIntegrazioneNoteCredito { get; protected set; }

        /// <summary>
        /// An int; zero both when unset and when explicitly stored as zero.
        /// </summary>
        [DataMember]
        [Column(Name = "ClienteIntegrazione")]
        public int ClienteIntegrazione { get; protected set; }

        [DataMember]
        [Column(Name = "CodPagamentoIntegrazione")]
        public string CodPagamentoIntegrazione { get; protected set; }

        /// <summary>
        /// Also a non-nullable DateTime, so it defaults to DateTime.MinValue when unset.
        /// </summary>
        [DataMember]
        [Column(Name = "EscludiDaCashFlowDocPrimaDi")]
        public DateTime EscludiDaCashFlowDocPrimaDi { get; protected set; }

        [DataMember]
        [Column(Name = "PercInsoluti")]
        public decimal PercInsoluti { get; protected set; }

        [DataMember]
        [Column(Name = "FatturazioneFineMese")]
        public bool FatturazioneFineMese { get; protected set; }

        [DataMember]
        [Column(Name = "CodPagamentoCashFlow")]
        public string PagamentoCashFlow { get; protected set; }

        [DataMember]
        [Column(Name = "BloccaDocIvaDefinitiva")]
        public bool BloccaDocIvaDefinitiva { get; protected set; }

        [DataMember]
        [Column(Name = "NomeFileMovimentiDF")]
        public string NomeFileMovimentiDF { get; protected set; }

        [DataMember]
        [Column(Name = "NomeFileAnagraficheDF")]
        public string NomeFileAnagraficheDF { get; protected set; }

        [DataMember]
        [Column(Name = "NomeFileScadenziarioDF")]
        public string NomeFileScadenziarioDF { get; protected set; }

        [DataMember]
        [Column(Name = "PathInterscambioDF")]
        public string PathInterscambioDF { get; protected set; }

        [DataMember]
        [Column(Name = "CodProprietaDF")]
        public string ProprietaPrimaNotaDF { get; protected set; }

        /// <summary>
        /// System.DateTime is the same type as the DateTime used elsewhere here. The three
        /// DataUltimaExp dates default to DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "DataUltimaExpFornitoriDF")]
        public System.DateTime DataUltimaExpFornitoriDF { get; protected set; }

        [DataMember]
        [Column(Name = "DataUltimaExpClientiDF")]
        public System.DateTime DataUltimaExpClientiDF { get; protected set; }

        [DataMember]
        [Column(Name = "DataUltimaExpPianoDeiContiDF")]
        public DateTime DataUltimaExpPianoDeiContiDF { get; protected set; }

        [DataMember]
        [Column(Name = "CodAziendaDF")]
        public string CodAziendaDF { get; protected set; }

        [DataMember]
        [Column(Name = "RatingDefaultFornitoriDF")]
        public string RatingDefaultFornitoriDF { get; protected set; }

        [DataMember]
        [Column(Name = "RatingDefaultClientiDF")]
        public string RatingDefaultClientiDF { get; protected set; }

        /// <summary>
        /// The column is VoceFinanziariaDefaultClientiDF while the property name is spelled
        /// VoceFinanaziariaDefaultClientiDF. Code referring to the property must use that spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "VoceFinanziariaDefaultClientiDF")]
        public string VoceFinanaziariaDefaultClientiDF { get; protected set; }

        [DataMember]
        [Column(Name = "VoceFinanziariaDefaultFornitoriDF")]
        public string VoceFinanziariaDefaultFornitoriDF { get; protected set; }

        [DataMember]
        [Column(Name = "UtenteLoginDF")]
        public string UtenteLoginDF { get; protected set; }

        /// <summary>
        /// Int32 is int. Column AnnoUltimaImportazioneDF maps to property AnnoCogeUltimaImpDF.
        /// </summary>
        [DataMember]
        [Column(Name = "AnnoUltimaImportazioneDF")]
        public Int32 AnnoCogeUltimaImpDF { get; protected set; }

        /// <summary>
        /// Column NumeroRitornoCogeDF maps to property RitornoCogeDF.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroRitornoCogeDF")]
        public Int32 RitornoCogeDF { get; protected set; }

        /// <summary>
        /// Int16 is short. Column TipoPagamentoApertureDefaultDF maps to property
        /// TipologiaPagamentoApertureDF.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoPagamentoApertureDefaultDF")]
        public Int16 TipologiaPagamentoApertureDF { get; protected set; }

        /// <summary>
        /// Column CodContoTranInsolutiDF maps to property ContoTransitorioInsolutiDF.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoTranInsolutiDF")]
        public string ContoTransitorioInsolutiDF { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoStornoIvaBeniUsati")]
        public string CodContoStornoIvaBeniUsati { get; protected set; }

        [DataMember]
        [Column(Name = "DividiRigheEsitazEffetti")]
        public bool DividiRigheEsitazioneEffetti { get; protected set; }

        [DataMember]
        [Column(Name = "WarningSplitBloccante")]
        public bool WarningSplitBloccante { get; protected set; }

        [DataMember]
        [Column(Name = "NonCopiareCommentoPN")]
        public bool NonCopiareCommentoPN { get; protected set; }

        /// <summary>
        /// The active and passive split payment causali differ only by the PAS suffix on the
        /// column, mirroring GestioneSplitPayment and GestioneSplitPaymentPassivo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleSplitPayment")]
        public string CausaleContabileSplitPayment { get; protected set; }

        [DataMember]
        [Column(Name = "CodCausaleSplitPaymentPAS")]
        public string CausaleContabileSplitPaymentPassivo { get; protected set; }

        [DataMember]
        [Column(Name = "DefaultRigaContropartita")]
        public bool DefaultRigaContropartita { get; protected set; }

        /// <summary>
        /// These four have public setters and BonificiLiberi column names, yet their property names
        /// share no part of those names. For example, column TipologiaPagamentoBonificiLiberi maps
        /// to TipologiaPagamentiDefault, an Int32, and column ContoBonificiLiberi maps to
        /// ContropartitaDefault.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseBonificiLiberi")]
        public string ClasseDefaultBonifici { get; set; }

        [DataMember]
        [Column(Name = "SezionaleBonificiLiberi")]
        public string SezionaleDefaultBonifici { get; set; }

        [DataMember]
        [Column(Name = "TipologiaPagamentoBonificiLiberi")]
        public Int32 TipologiaPagamentiDefault { get; set; }

        [DataMember]
        [Column(Name = "ContoBonificiLiberi")]
        public string ContropartitaDefault { get; set; }

        [DataMember]
        [Column(Name = "BloccoCodConto")]
        public bool BloccoCodConto { get; protected set; }

        /// <summary>
        /// Column TassoPassivo maps to property PercTassoPassivo, a decimal that is zero when
        /// unset.
        /// </summary>
        [DataMember]
        [Column(Name = "TassoPassivo")]
        public decimal PercTassoPassivo { get; protected set; }
        /// <summary>
        /// Column and property share the name RiconcDett; the setter is protected.
        /// </summary>
        [DataMember]
        [Column(Name = "RiconcDett")]
        public bool RiconcDett { get; protected set; }
        /// <summary>
        /// The last member of the region. A property added after it needs both DataMember and
        /// Column, or it will be missing from the contract or from the column mapping.
        /// </summary>
        [DataMember]
        [Column(Name = "NoteSuCommentoDF")]
        public bool NoteSuCommentoDF { get; protected set; }
        #endregion
    }
}
