/*
 * Collects accounting settings into one serializable object by copying them from several parameter
 * sources: company accounting, percipienti, analitica, CRM and sales parameters, plus the document
 * accounting properties given to SetProprieta. Each Set method copies fields one by one and
 * dereferences its argument without a null check, so passing null throws a NullReferenceException.
 * Call order matters where two methods write the same property. CodCausaleCommessa is filled by
 * SetParametriAnalitica and, when the AnaliticaCommesse module is licensed, overwritten by
 * SetProprieta, so the later call wins. SetProprieta is also the one method that changes an object
 * outside this class, filling the payment condition of the given prima nota entity.
 */
namespace Pellarex.Contabilita
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// The serialized names are short codes (I2 to I109, not contiguous) rather than property
    /// names. A property can therefore be renamed without changing the contract, while changing or
    /// reusing a code breaks compatibility with data or clients that already use it. Most setters
    /// are protected, and DataContractSerializer can still fill them on deserialization.
    /// </summary>
    [DataContract(Name = "ImpostazioniContabili", Namespace = "http://www.pellarex.it/entity")]
    public class ImpostazioniContabili
    {
        [DataMember(Name = "I2")]
        public bool DataCompetenzaDaDataDocumento { get; protected set; }

        [DataMember(Name = "I3")]
        public bool CompetenzaIvaDaDataDocumento { get; protected set; }

        [DataMember(Name = "I4")]
        public bool QuadraImpostaInValuta { get; protected set; }

        [DataMember(Name = "I5")]
        public bool PlafondSuPNProvvisorie { get; protected set; }

        [DataMember(Name = "I6")]
        public string ContoIvaCredito { get; protected set; }

        [DataMember(Name = "I7")]
        public string ContoIvaDebito { get; protected set; }

        [DataMember(Name = "I8")]
        public string ContoIvaCorrispettivi { get; protected set; }

        [DataMember(Name = "I10")]
        public string ContropartitaFornitori { get; protected set; }

        [DataMember(Name = "I11")]
        public string ContropartitaClienti { get; protected set; }

        [DataMember(Name = "I12")]
        public string ContropartitaCorrispettivi { get; protected set; }

        [DataMember(Name = "I13")]
        public bool AbilitaGestioneDateValidita { get; protected set; }

        [DataMember(Name = "I17")]
        public string ContropartitaProprieta { get; protected set; }

        [DataMember(Name = "I18")]
        public string SezionaleContabileProvvisorio { get; protected set; }

        [DataMember(Name = "I19")]
        public string SezionaleContabileDefinitivo { get; protected set; }

        [DataMember(Name = "I20")]
        public string SezionaleIvaAcquistiProvvisorio { get; protected set; }

        [DataMember(Name = "I21")]
        public string SezionaleIvaAcquistiDefinitivo { get; protected set; }

        [DataMember(Name = "I22")]
        public string SezionaleIvaVenditeProvvisorio { get; protected set; }

        [DataMember(Name = "I23")]
        public string SezionaleIvaVenditeDefinitivo { get; protected set; }

        [DataMember(Name = "I24")]
        public string SezionaleIvaCorrispettiviProvvisorio { get; protected set; }

        [DataMember(Name = "I25")]
        public string SezionaleIvaCorrispettiviDefinitivo { get; protected set; }

        /// <summary>
        /// First of three values copied together from the document properties in SetProprieta,
        /// alongside the explicit ContropartitaProprieta at I17; nothing in this class reads them.
        /// </summary>
        [DataMember(Name = "I26")]
        public TipoDefaultContropartitaContabile PrimoDefaultContropartita { get; protected set; }

        [DataMember(Name = "I27")]
        public TipoDefaultContropartitaContabile SecondoDefaultContropartita { get; protected set; }

        [DataMember(Name = "I28")]
        public TipoDefaultContropartitaContabile TerzoDefaultContropartita { get; protected set; }

        [DataMember(Name = "I29")]
        public bool EliminaRigheZero { get; protected set; }

        [DataMember(Name = "I30")]
        public bool CompetenzaIntrastatDaDataRegistrazione { get; protected set; }

        [DataMember(Name = "I31")]
        public string SchemaImportazioneFileXls { get; protected set; }

        [DataMember(Name = "I36")]
        public string ContoInps { get; protected set; }

        [DataMember(Name = "I37")]
        public string ContoCostoInps { get; protected set; }

        [DataMember(Name = "I38")]
        public string ContoInail { get; protected set; }

        [DataMember(Name = "I39")]
        public string ContoCostoInail { get; protected set; }

        /// <summary>
        /// A second triple of the same kind, for percipienti, copied in SetProprieta together with
        /// ContropartitaProprietaPercipiente.
        /// </summary>
        [DataMember(Name = "I40")]
        public TipoDefaultContropartitaPercipiente PrimoDefaultContropartitaPercipiente { get; protected set; }

        [DataMember(Name = "I41")]
        public TipoDefaultContropartitaPercipiente SecondoDefaultContropartitaPercipiente { get; protected set; }

        [DataMember(Name = "I42")]
        public TipoDefaultContropartitaPercipiente TerzoDefaultContropartitaPercipiente { get; protected set; }

        [DataMember(Name = "I43")]
        public string ContropartitaProprietaPercipiente { get; protected set; }

        [DataMember(Name = "I47")]
        public bool GestioneAttivitaDocumenti { get; protected set; }

        /// <summary>
        /// Unlike most properties this setter is public and no method in this class assigns it, so
        /// its value comes only from callers or deserialization; a new instance holds false.
        /// </summary>
        [DataMember(Name = "I49")]
        public bool GestioneAttivitaOperatore { get; set; }

        [DataMember(Name = "I51")]
        public bool AttivaDettagliAnaliticaCdC { get; protected set; }

        [DataMember(Name = "I52")]
        public string CentroDiCosto { get; protected set; }

        [DataMember(Name = "I53")]
        public string SottocentroDiCosto { get; protected set; }

        [DataMember(Name = "I54")]
        public string Commessa { get; protected set; }

        [DataMember(Name = "I56")]
        public string Sottocommessa { get; protected set; }

        /// <summary>
        /// Written by two methods: SetParametriAnalitica copies the company default, and
        /// SetProprieta replaces it with the document-property value when the AnaliticaCommesse
        /// module is licensed, even if that value is null or empty. Calling SetParametriAnalitica
        /// after SetProprieta brings the company default back.
        /// </summary>
        [DataMember(Name = "I57")]
        public string CodCausaleCommessa { get; protected set; }

        [DataMember(Name = "I60")]
        public TipoContoAnalitico TipoPianoContiAnalitica { get; protected set; }

        [DataMember(Name = "I61")]
        public bool ForzaContoAnaliticoSeNonValorizzatoCom { get; protected set; }

        [DataMember(Name = "I62")]
        public bool ForzaContoAnaliticoSeNonValorizzatoCdc { get; protected set; }

        [DataMember(Name = "I63")]
        public string LineaBusinessDaCommessa { get; protected set; }

        [DataMember(Name = "I66")]
        public bool ApriPrimeNoteConDettaglioConti { get; protected set; }

        [DataMember(Name = "I67")]
        public bool GestisciPrimeNoteInfragruppo { get; protected set; }

        [DataMember(Name = "I68")]
        public string ContoIvaSplitPayment { get; protected set; }

        /// <summary>
        /// Only SetProprieta assigns this, and only under the AnaliticaCommesse license; otherwise
        /// it keeps its previous value, which is null on a new instance.
        /// </summary>
        [DataMember(Name = "I71")]
        public string CodCausaleCommessaVend { get; protected set; }

        [DataMember(Name = "I74")]
        public string CodRitenutaAccontoAttivaAccertata { get; protected set; }

        [DataMember(Name = "I75")]
        public string CodRitenutaAccontoAttivaDaAccertare { get; protected set; }

        [DataMember(Name = "I76")]
        public bool DivisaSuRighe { get; protected set; }

        [DataMember(Name = "I77")]
        public bool FixingSuRighe { get; protected set; }

        [DataMember(Name = "I78")]
        public bool PartitaDaNumeroDocumento { get; protected set; }

        [DataMember(Name = "I79")]
        public bool AziendaSplitPayment { get; protected set; }

        /// <summary>
        /// Copied as is from the company parameters; until SetParametriAzienda runs it holds
        /// default(DateTime), that is DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "I80")]
        public DateTime DataInizioSplitPayment { get; protected set; }

        /// <summary>
        /// TipoRipartoCDC and TipoRipartoCommessa have public setters and no method here assigns
        /// them; until a caller does, each holds the enum's zero value.
        /// </summary>
        [DataMember(Name = "I84")]
        public TipoRipartoCdcCom TipoRipartoCDC { get; set; }

        [DataMember(Name = "I85")]
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }

        /// <summary>
        /// The setter is public, but SetParametriAzienda overwrites this from the company
        /// parameters, so a value a caller set earlier is lost if that method runs afterwards.
        /// </summary>
        [DataMember(Name = "I86")]
        public bool ConsideraProvvisorie { get; set; }

        [DataMember(Name = "I87")]
        public string CausaleFatturaIntrastat { get; protected set; }

        [DataMember(Name = "I88")]
        public string CausaleNoteIntrastat { get; protected set; }

        [DataMember(Name = "I89")]
        public string CausaleFatturaReverseCharge { get; protected set; }

        [DataMember(Name = "I90")]
        public string CausaleNoteReverseCharge { get; protected set; }

        /// <summary>
        /// Two pairs of autofattura causali are kept apart: the ...Parametri pair comes from the
        /// company accounting parameters and the ...Proprieta pair at I96 and I97 from the document
        /// properties, so neither source overwrites the other.
        /// </summary>
        [DataMember(Name = "I91")]
        public string CausaleFatturaAutofatturaParametri { get; protected set; }

        [DataMember(Name = "I92")]
        public string CausaleNotaAutofattura { get; protected set; }

        /// <summary>
        /// Same as ConsideraProvvisorie: publicly settable, but replaced whenever
        /// SetParametriAzienda runs.
        /// </summary>
        [DataMember(Name = "I93")]
        public bool NonProporreScostamento { get; set; }

        /// <summary>
        /// Set by SetProprieta only when the GestioneAutorizzazioni module is licensed; otherwise
        /// the public setter or deserialization are its only sources and the value stays as it was.
        /// </summary>
        [DataMember(Name = "I94")]
        public string ClasseAutorizzazione { get; set; }

        [DataMember(Name = "I95")]
        public string CausaleNotaAutofatturaParametri { get; protected set; }

        [DataMember(Name = "I96")]
        public string CausaleFatturaAutofatturaProprieta { get; protected set; }

        [DataMember(Name = "I97")]
        public string CausaleNotaAutofatturaProprieta { get; protected set; }

        [DataMember(Name = "I99")]
        public string CodContoIndetraibile { get; protected set; }

        [DataMember(Name = "I100")]
        public bool NonCopiareCommentoPN { get; protected set; }

        [DataMember(Name = "I101")]
        public bool SpeseAcquistiCOMConsiderate { get; protected set; }

        [DataMember(Name = "I102")]
        public bool SpeseAcquistiCDCConsiderate { get; protected set; }

        [DataMember(Name = "I103")]
        public bool SpeseVenditeCOMConsiderate { get; protected set; }

        [DataMember(Name = "I104")]
        public bool SpeseVenditeCDCConsiderate { get; protected set; }

        [DataMember(Name = "I105")]
        public bool ANASegueCOGE { get; protected set; }

        [DataMember(Name = "I106")]
        public bool RecuperaAnaCdcAperture { get; protected set; }

        [DataMember(Name = "I107")]
        public bool RecuperaAnaComAperture { get; protected set; }

        [DataMember(Name = "I108")]
        public bool BloccoCodConto { get; protected set; }

        [DataMember(Name = "I109")]
        public bool RegistrazioniRitenuteDettagliate { get; protected set; }

        /// <summary>
        /// Copies the company accounting parameters. The method is virtual, so a subclass can
        /// override it, and an override that does not call the base method leaves all these
        /// properties unset.
        /// </summary>
        public virtual void SetParametriAzienda(ParametriAziendaContabili aziendaContabili)
        {
            this.BloccoCodConto = aziendaContabili.BloccoCodConto;

            this.DataCompetenzaDaDataDocumento = aziendaContabili.DataCompetenzaDaDataDocumento;
            this.CompetenzaIvaDaDataDocumento = aziendaContabili.CompetenzaIvaDaDataDocumento;
            this.QuadraImpostaInValuta = aziendaContabili.QuadraImpostaInValuta;
            this.PlafondSuPNProvvisorie = aziendaContabili.PlafondSuPNProvvisorie;
            this.ContoIvaCredito = aziendaContabili.ContoIvaCredito;
            this.ContoIvaDebito = aziendaContabili.ContoIvaDebito;
            this.ContoIvaCorrispettivi = aziendaContabili.ContoIvaCorrispettivi;
            this.ContropartitaFornitori = aziendaContabili.ContropartitaFornitori;
            this.ContropartitaClienti = aziendaContabili.ContropartitaClienti;
            this.ContropartitaCorrispettivi = aziendaContabili.ContropartitaCorrispettivi;
            this.AbilitaGestioneDateValidita = aziendaContabili.AbilitaGestioneDateValidita;
            this.CompetenzaIntrastatDaDataRegistrazione = aziendaContabili.CompetenzaIntrastatDaDataRegistrazione;
            this.ContoIvaSplitPayment = aziendaContabili.ContoIvaSplitPayment;
            this.ApriPrimeNoteConDettaglioConti = aziendaContabili.ApriPrimeNoteConDettaglioConti;
            this.GestisciPrimeNoteInfragruppo = aziendaContabili.GestisciPrimeNoteInfragruppo;
            this.PartitaDaNumeroDocumento = aziendaContabili.PartitaDaNumeroDocumento;
            this.AziendaSplitPayment = aziendaContabili.AziendaSplitPayment;
            this.DataInizioSplitPayment = aziendaContabili.DataInizioSplitPayment;
            this.ConsideraProvvisorie = aziendaContabili.ConsideraProvvisorie;
            this.NonProporreScostamento = aziendaContabili.NonProporreScostamento;
            this.CodContoIndetraibile = aziendaContabili.CodContoIndetraibile;
            this.NonCopiareCommentoPN = aziendaContabili.NonCopiareCommentoPN;
            // The source names differ here: CausaleIntegrazione and CausaleIntegrazioneNoteCredito
            // go to the ...Parametri properties, not to the ...Proprieta ones that SetProprieta
            // fills.
            this.CausaleFatturaAutofatturaParametri = aziendaContabili.CausaleIntegrazione;
            this.CausaleNotaAutofatturaParametri = aziendaContabili.CausaleIntegrazioneNoteCredito;
        }

        /// <summary>
        /// Copies the percipienti parameters. Source names differ for the cost accounts:
        /// ContoContributiInpsAzienda feeds ContoCostoInps and ContoContributiInailAzienda feeds
        /// ContoCostoInail.
        /// </summary>
        public void SetParametriPercipienti(ParametriAziendaPercipienti aziendaPercipienti)
        {
            this.ContoInps = aziendaPercipienti.ContoInps;
            this.ContoCostoInps = aziendaPercipienti.ContoContributiInpsAzienda;
            this.ContoInail = aziendaPercipienti.ContoInail;
            this.ContoCostoInail = aziendaPercipienti.ContoContributiInailAzienda;
            this.RegistrazioniRitenuteDettagliate = aziendaPercipienti.RegistrazioneRitenuteDettagliate;
        }

        /// <summary>
        /// Copies the analitica parameters. The Cod...Default values become the default
        /// CentroDiCosto, SottocentroDiCosto, Commessa, Sottocommessa and CodCausaleCommessa, and
        /// the SpeseACQ/SpeseVEN flags map to the Spese...Considerate properties, matching COM and
        /// CDC by name. CodCausaleCommessa set here can later be replaced by SetProprieta.
        /// </summary>
        public void SetParametriAnalitica(ParametriAziendaAnalitica parametriAziendaAnalitica)
        {
            this.AttivaDettagliAnaliticaCdC = parametriAziendaAnalitica.AttivaDettagliAnaliticaCdC;
            this.CentroDiCosto = parametriAziendaAnalitica.CodCDCDefault;
            this.SottocentroDiCosto = parametriAziendaAnalitica.CodSottoCdcDefault;
            this.CodCausaleCommessa = parametriAziendaAnalitica.CodCausaleComDefault;
            this.Commessa = parametriAziendaAnalitica.CodCommessaDefault;
            this.Sottocommessa = parametriAziendaAnalitica.CodSottoCommessaDefault;
            this.TipoPianoContiAnalitica = parametriAziendaAnalitica.TipoPianoContiAnalitica;
            this.ForzaContoAnaliticoSeNonValorizzatoCom = parametriAziendaAnalitica.ForzaContoAnaliticoSeNonValorizzatoCom;
            this.ForzaContoAnaliticoSeNonValorizzatoCdc = parametriAziendaAnalitica.ForzaContoAnaliticoSeNonValorizzatoCdc;
            this.LineaBusinessDaCommessa = parametriAziendaAnalitica.LineaBusinessDaCommessa;
            this.SpeseAcquistiCOMConsiderate = parametriAziendaAnalitica.SpeseACQInAnaCom;
            this.SpeseAcquistiCDCConsiderate = parametriAziendaAnalitica.SpeseACQInAnaCdc;
            this.SpeseVenditeCOMConsiderate = parametriAziendaAnalitica.SpeseVENInAnaCom;
            this.SpeseVenditeCDCConsiderate = parametriAziendaAnalitica.SpeseVENInAnaCdc;
            this.ANASegueCOGE = parametriAziendaAnalitica.ANASegueCOGE;
            this.RecuperaAnaCdcAperture = parametriAziendaAnalitica.RecuperaAnaCdcAperture;
            this.RecuperaAnaComAperture = parametriAziendaAnalitica.RecuperaAnaComAperture;
        }

        /// <summary>
        /// Copies the document accounting properties, applies two license-gated groups, then
        /// optionally writes a default payment condition into primaNotaEntity. primaNotaEntity is
        /// read only when applicaDefault is true, so with false it is never touched; proprieta is
        /// always dereferenced.
        /// </summary>
        public void SetProprieta(PrimaNotaEntity primaNotaEntity, ProprietaDocumentoContabile proprieta, bool applicaDefault)
        {
            this.PrimoDefaultContropartita = proprieta.PrimoDefaultContropartita;
            this.SecondoDefaultContropartita = proprieta.SecondoDefaultContropartita;
            this.TerzoDefaultContropartita = proprieta.TerzoDefaultContropartita;
            this.ContropartitaProprieta = proprieta.Contropartita;
            this.EliminaRigheZero = proprieta.EliminaRigheZero;
            this.DivisaSuRighe = proprieta.DivisaSuRighe;
            this.FixingSuRighe = proprieta.FixingSuRighe;
            this.SezionaleContabileProvvisorio = proprieta.SezionaleContabileProvvisorio;
            this.SezionaleContabileDefinitivo = proprieta.SezionaleContabileDefinitivo;
            this.SezionaleIvaAcquistiProvvisorio = proprieta.SezionaleIvaAcquistiProvvisorio;
            this.SezionaleIvaAcquistiDefinitivo = proprieta.SezionaleIvaAcquistiDefinitivo;
            this.SezionaleIvaVenditeProvvisorio = proprieta.SezionaleIvaVenditeProvvisorio;
            this.SezionaleIvaVenditeDefinitivo = proprieta.SezionaleIvaVenditeDefinitivo;
            this.SezionaleIvaCorrispettiviProvvisorio = proprieta.SezionaleIvaCorrispettiviProvvisorio;
            this.SezionaleIvaCorrispettiviDefinitivo = proprieta.SezionaleIvaCorrispettiviDefinitivo;
            this.CausaleFatturaIntrastat = proprieta.CausaleFatturaIntrastat;
            this.CausaleNoteIntrastat = proprieta.CausaleNoteIntrastat;
            this.CausaleFatturaReverseCharge = proprieta.CausaleFatturaReverseCharge;
            this.CausaleNoteReverseCharge = proprieta.CausaleNoteReverseCharge;
            this.CausaleFatturaAutofatturaProprieta = proprieta.CausaleAutofattura;
            this.CausaleNotaAutofatturaProprieta = proprieta.CausaleAutofatturaNC;
            this.SchemaImportazioneFileXls = proprieta.SchemaImportazioneFileXls;

            this.PrimoDefaultContropartitaPercipiente = proprieta.PrimoDefaultContropartitaPercipiente;
            this.SecondoDefaultContropartitaPercipiente = proprieta.SecondoDefaultContropartitaPercipiente;
            this.TerzoDefaultContropartitaPercipiente = proprieta.TerzoDefaultContropartitaPercipiente;
            this.ContropartitaProprietaPercipiente = proprieta.ContropartitaPercipiente;

            // License checks gate these copies; with the module disabled the property keeps its
            // previous value instead of being cleared.
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneAutorizzazioni))
            {
                this.ClasseAutorizzazione = proprieta.ClasseAutorizzazione;
            }

            // Replaces the CodCausaleCommessa set by SetParametriAnalitica with the document's own
            // default and sets the sales one; both are copied even when null or empty.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                this.CodCausaleCommessa = proprieta.CausaleAnaliticaComDefault;
                this.CodCausaleCommessaVend = proprieta.CausaleAnaliticaComDefaultVend;
            }

            if (applicaDefault)
            {
                // Fills the entity's payment condition only when it is blank and a default exists.
                // An entity value of null or "  " with PagamentoDefault "P1" becomes "P1", while
                // an entity value of "P2" is kept. A blank PagamentoDefault leaves the entity as
                // it is, so an existing whitespace value is not replaced.
                if (string.IsNullOrWhiteSpace(primaNotaEntity.CondizionePagamento) && !string.IsNullOrWhiteSpace(proprieta.PagamentoDefault))
                {
                    primaNotaEntity.CondizionePagamento = proprieta.PagamentoDefault;
                }
            }
        }

        /// <summary>
        /// Only the contabilità activity flag of the CRM parameters is used;
        /// GestioneAttivitaOperatore is not touched here.
        /// </summary>
        public void SetParametriCRM(ParametriCRM parametriCRM)
        {
            this.GestioneAttivitaDocumenti = parametriCRM.GestioneAttivitaContabilita;
        }

        /// <summary>
        /// Copies the two CodRitenutaAccontoAttiva codes from the sales parameters; the two
        /// assignments are independent of each other.
        /// </summary>
        public void SetParametriAziendaVendite(ParametriAziendaVendite aziendaVendite)
        {
            this.CodRitenutaAccontoAttivaDaAccertare = aziendaVendite.CodRitenutaAccontoAttivaDaAccertare;
            this.CodRitenutaAccontoAttivaAccertata = aziendaVendite.CodRitenutaAccontoAttivaAccertata;
        }
    }
}
