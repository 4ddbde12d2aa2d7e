/*
 * Holds the header of a purchase document and adapts the shared operative-document logic to the
 * supplier side. It adds supplier-specific state such as reverse charge, split payment,
 * electronic-invoice data and professional-fee (parcella) data, all serialized under short
 * DataMember names. Row tax is worked out in a fixed chain. CalcolaImposta splits each row's tax
 * into its nondeductible and at-cost parts, CalcolaTotaliRiga derives the row's historical cost,
 * AggiungiRigaCastelletto feeds the VAT summary, and ImpostaTotali/ImpostaTotaliValutaBase reduce
 * the amount payable, which GeneraParametriScadenzeApertura then reuses. Parcella state is
 * attached through SetDatiParcelleResult before GeneraRigheDocumentoDaParcella rebuilds the fee
 * rows from it. SetDocumentoFatturazioneElettronica fills the header from an imported e-invoice in
 * an order that later steps depend on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Abstract base for the concrete purchase document types. The KnownType list lets the
    /// serializer accept the purchase-specific properties, tail and settings objects wherever the
    /// base declares the more general types.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ProprietaDocumentoAcquisto))]
    [KnownType(typeof(CodaDocumentoAcquisto))]
    [KnownType(typeof(ImpostazioniAcquisto))]
    public abstract class DocumentoAcquistoEntity : DocumentoOperativoEntity
    {
        /// <summary>
        /// Backing fields for the change-notifying properties below. They are read and written only
        /// through those properties, so the notifications fire.
        /// </summary>
        private TipoGenerazioneMovimentoAna mTipoGenerazioneMovimentoAna;
        private bool mReverseCharge;
        private string mReparto;

        private bool mRibaltatoInAnalitica;
        private int mIdParcella;
        private string mTipoDocumentoPA;
        private bool mChiusuraAValore;

        /// <summary>
        /// The current state and the previous state of the electronic-invoice document are kept as
        /// two independent fields. Nothing in this class copies one into the other.
        /// </summary>
        private StatoDocumentoPA mStatoDocumentoPA;
        private StatoDocumentoPA mOldStatoDocumentoPA;
        /// <summary>
        /// Parcella (fee) data for this document, serialized as TA11. A null value means no
        /// parcella is attached. GeneraCompensi, SetRigaDocumento, GeneraParametriScadenzeApertura
        /// and GetParametriParcelle all test it, or pass it on, through GetDatiParcelle.
        /// </summary>
        [DataMember(Name = "TA11")]
        public DatiParcelle mDatiParcelle;

        /// <summary>
        /// Seeds the purchase settings object, so the Impostazioni getter's "as" cast finds an
        /// ImpostazioniAcquisto rather than null. It also starts DocumentiLink as an empty list
        /// rather than null.
        /// </summary>
        public DocumentoAcquistoEntity()
        {
            Impostazioni = new ImpostazioniAcquisto();
            DocumentiLink = new List<DocumentoAcquistoDocumentiLink>();
        }

        /// <summary>
        /// The setter raises the changing notification, assigns, then raises the changed
        /// notification, and it does so only when the value actually differs. Reassigning the
        /// current value is therefore silent. The other field-backed properties of this class
        /// follow the same pattern.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoGenerazioneAnalitica")]
        public TipoGenerazioneMovimentoAna TipoGenerazioneMovimentoAna
        {
            get { return mTipoGenerazioneMovimentoAna; }
            set
            {
                if (mTipoGenerazioneMovimentoAna != value)
                {
                    RaiseNotifyPropertyChanging("TipoGenerazioneMovimentoAna");
                    mTipoGenerazioneMovimentoAna = value;
                    RaiseNotifyPropertyChanged("TipoGenerazioneMovimentoAna");
                }
            }
        }

        /// <summary>
        /// The header reverse-charge flag drives several things: SetRigaDocumento marks rows,
        /// ImpostaTotali subtracts the reverse-charge tax, and GeneraParametriScadenzeApertura
        /// rewrites the schedule totals. Setting it to false does not clear flags already set on
        /// rows; AzzeraFlagReverseChargeRighe does that.
        /// </summary>
        [DataMember(Name = "TA1")]
        [Column(Name = "ReverseCharge")]
        public bool ReverseCharge
        {
            get { return mReverseCharge; }
            set
            {
                if (mReverseCharge != value)
                {
                    RaiseNotifyPropertyChanging("ReverseCharge");
                    mReverseCharge = value;
                    RaiseNotifyPropertyChanged("ReverseCharge");
                }
            }
        }

        [DataMember(Name = "TA2")]
        [Column(Name = "CodReparto")]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        [NoTemplate]
        [DataMember(Name = "TA6")]
        [Column(Name = "RibaltatoInAnalitica")]
        public bool RibaltatoInAnalitica
        {
            get { return mRibaltatoInAnalitica; }
            set
            {
                if (mRibaltatoInAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("RibaltatoInAnalitica");
                    mRibaltatoInAnalitica = value;
                    RaiseNotifyPropertyChanged("RibaltatoInAnalitica");
                }
            }
        }
        /// <summary>
        /// Identifier of the attached parcella. SetDatiParcelleResult sets it, and zero means none.
        /// GeneraParametriScadenzeApertura copies withholding and contribution amounts only when
        /// this is nonzero and parcella data is also present.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "TA10")]
        [Column(Name = "IdParcella")]
        public int IdParcella
        {
            get { return mIdParcella; }
            set
            {
                if (mIdParcella != value)
                {
                    RaiseNotifyPropertyChanging("IdParcella");
                    mIdParcella = value;
                    RaiseNotifyPropertyChanged("IdParcella");
                }
            }
        }

        /// <summary>
        /// Electronic-invoice document type code. SetDocumentoFatturazioneElettronica fills it from
        /// the imported document. OnIsValid compares it with the literal "TD28" for received
        /// invoices and credit notes.
        /// </summary>
        [DataMember(Name = "TA13")]
        [Column(Name = "TipoDocumentoPA")]
        public string TipoDocumentoPA
        {
            get { return mTipoDocumentoPA; }
            set
            {
                if (mTipoDocumentoPA != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoPA");
                    mTipoDocumentoPA = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoPA");
                }
            }
        }
        [DataMember(Name = "TA14")]
        [Column(Name = "ChiusuraAValore")]
        public bool ChiusuraAValore
        {
            get { return mChiusuraAValore; }
            set
            {
                if (mChiusuraAValore != value)
                {
                    RaiseNotifyPropertyChanging("ChiusuraAValore");
                    mChiusuraAValore = value;
                    RaiseNotifyPropertyChanged("ChiusuraAValore");
                }
            }
        }

        /// <summary>
        /// Mapped to the StatoDocumento column, whereas the property name carries the PA suffix.
        /// Code that queries the column must use the column name.
        /// </summary>
        [DataMember(Name = "TA27")]
        [Column(Name = "StatoDocumento")]
        [NoTemplate]
        public StatoDocumentoPA StatoDocumentoPA
        {
            get { return mStatoDocumentoPA; }
            set
            {
                if (mStatoDocumentoPA != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumentoPA");
                    mStatoDocumentoPA = value;
                    RaiseNotifyPropertyChanged("StatoDocumentoPA");
                }
            }
        }

        /// <summary>
        /// Unlike StatoDocumentoPA, this property has no Column attribute; it carries only a
        /// DataMember name.
        /// </summary>
        [DataMember(Name = "TA29")]
        public StatoDocumentoPA OldStatoDocumentoPA
        {
            get { return mOldStatoDocumentoPA; }
            set
            {
                if (mOldStatoDocumentoPA != value)
                {
                    RaiseNotifyPropertyChanging("OldStatoDocumentoPA");
                    mOldStatoDocumentoPA = value;
                    RaiseNotifyPropertyChanged("OldStatoDocumentoPA");
                }
            }
        }

        

        /// <summary>
        /// The following TA17–TA26 properties are plain auto-properties with no change
        /// notification. SetDocumentoFatturazioneElettronica fills them from the imported
        /// e-invoice: attachment flag, file id, attachment and XML file names, XML total, payment
        /// rows, VAT rows and document type.
        /// </summary>
        [DataMember(Name = "TA17")]
        public bool AllegatoPresenteFattEl { get; set; }

        [DataMember(Name = "TA18")]
        public int IdFileFattEl { get; set; }

        [DataMember(Name = "TA19")]
        public string NomeFileAllegato { get; set; }

        [DataMember(Name = "TA20")]
        public string NomeFileXml { get; set; }

        [DataMember(Name = "TA21")]
        public decimal TotaleDocumentoXml { get; set; }

        [DataMember(Name = "TA22")]
        public List<XmlFatturazioneElettronicaRigaPagamento> RighePagamentoXML { get; set; }

        [DataMember(Name = "TA23")]
        public List<XmlFatturazioneElettronicaRigaIva> RigheIvaXML { get; set; }

        [DataMember(Name = "TA26")]
        public string TipoDocumentoXml { get; set; }

        /// <summary>
        /// Hides the base tail with its purchase type by casting the base value. If the base holds
        /// a tail of another, non-null type, the getter throws InvalidCastException.
        /// GetSpeseVettoriDataParameters and the tail-field loops read through this property.
        /// </summary>
        public new CodaDocumentoAcquisto CodaDocumento
        {
            get { return (CodaDocumentoAcquisto)base.CodaDocumento; }
            set { base.CodaDocumento = value; }
        }


        /// <summary>
        /// Auto-properties with no change notification. No method in this class reads or writes
        /// CheckDocumentoDuplicato, OldIntra or OldReverseCharge.
        /// </summary>
        [DataMember(Name = "TA7")]
        public bool CheckDocumentoDuplicato { get; set; }

        [DataMember(Name = "TA8")]
        public bool OldIntra { get; set; }

        [DataMember(Name = "TA9")]
        public bool OldReverseCharge { get; set; }

        /// <summary>
        /// Copied from the supplier in SetControparte when the counterpart result is a
        /// FornitoreResult. The copy is skipped for BOLLA_DI_ACQUISTO_DA_CORRISPETTIVO documents.
        /// </summary>
        [DataMember]
        public bool Terzista { get; set; }

        [DataMember]
        public string ClasseQualificazione { get; set; }

        /// <summary>
        /// Serialized as TA28. No method in this class reads or writes it.
        /// </summary>
        [DataMember(Name = "TA28")]
        public string CausaleDatiCespiti { get; set; }

        /// <summary>
        /// Hides the base settings with the purchase settings. The getter uses "as", so it returns
        /// null if mImpostazioni holds another settings type. The constructor seeds the right type,
        /// and many methods here dereference it without a check.
        /// </summary>
        public new ImpostazioniAcquisto Impostazioni
        {
            get { return mImpostazioni as ImpostazioniAcquisto; }
            set { mImpostazioni = value; }
        }

        /// <summary>
        /// A purchase document's counterpart is fixed to a supplier. The setter discards any
        /// assigned value, so callers cannot change the counterpart type.
        /// </summary>
        public override TipoAnagraficaOperativa TipologiaControparte
        {
            get { return TipoAnagraficaOperativa.Fornitore; }
            set { }
        }

        /// <summary>
        /// Purchase documents never generate the subsidized tax treatment; the override pins the
        /// value to false.
        /// </summary>
        public override bool GeneraFiscalitaAgevolata
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the base explosion parameters and attaches the purchase row parameters built by
        /// GeneraParametriRigaAcquistoResultList, so the finished-product rows of the explosion
        /// inherit this document's analytic data and price-list date.
        /// </summary>
        public override RigaDocumentoEsplosioneDistintaBaseParamEntity GeneraParametriEsplosioneDistinta(RigaDocumentoBase rigaDocumentoBase)
        {
            base.GeneraParametriEsplosioneDistinta(rigaDocumentoBase);

            var param = base.GeneraParametriEsplosioneDistinta(rigaDocumentoBase);
            param.ParametriResultProdottoFinito = GeneraParametriRigaAcquistoResultList(rigaDocumentoBase);
            return param;
        }

        /// <summary>
        /// Builds purchase row parameters in three steps. CompilaRigaParamEntity copies the generic
        /// row data. The row's parcella type is added next; the cast throws if the row is not a
        /// RigaDocumentoAcquisto. Finally the header's job, cost center, analytic causale and
        /// price-list date are copied. Rows therefore take their analytic defaults from the header,
        /// not from the row.
        /// </summary>
        public virtual RigaDocumentoAcquistiParamEntity GeneraParametriRigaAcquistoResultList(RigaDocumentoBase rigaDocumentoBase)
        {
            var param = new RigaDocumentoAcquistiParamEntity();

            this.CompilaRigaParamEntity(rigaDocumentoBase, param);
            param.TipoRigaParcella = ((RigaDocumentoAcquisto)rigaDocumentoBase).TipoRigaParcella;

            param.Commessa = this.Commessa;
            param.Sottocommessa = this.Sottocommessa;
            param.DettagliCdc = this.DettagliCdc;
            param.CentroDiCosto = this.CentroDiCosto;
            param.Sottocentro = this.SottocentroDiCosto;
            param.CausaleAnalitica = this.CodCausaleCommessa;
            // When the properties say to take the price-list date from the delivery date, the date
            // falls back in order: confirmed delivery date, then requested delivery date, then
            // document date. For example, with no confirmed date and a requested date set, the
            // requested date is used.
            if (ProprietaEDI.DataListinoDaDataConsegna)
            {
                var data = DataPresConsConfermata;
                if (DBHelper.IsNullDate(data))
                    data = DataPresConsRichiesta;

                if (DBHelper.IsNullDate(data))
                    data = DataDocumento;

                param.DataListino = data;
            }
            else
            {
                // Without the delivery-date option, orders to suppliers take their price-list date
                // from the registration date. Every other document type uses the document date.
                param.DataListino = TipoDocumento == TipologiaDocumento.OrdineAFornitore ? DataRegistrazione : DataDocumento;
            }



            return param;
        }

        /// <summary>
        /// True only when the supplier is set up as a percipient (through
        /// Impostazioni.SetPercipiente in SetControparte) and parcella data is attached.
        /// </summary>
        public bool GeneraCompensi
        {
            get { return Impostazioni.IsPercipiente && GetDatiParcelle() != null; }
        }

        /// <summary>
        /// True when the company uses split payment and the supplier is subject to it. The date
        /// condition passes either when no start date is configured or when the reference date is
        /// on or after that start. The reference date is the document date if set, otherwise the
        /// registration date. ImpostaTotali and GeneraParametriScadenzeApertura repeat this test
        /// inline rather than calling the property.
        /// </summary>
        public bool IsDocumentoSplitPayment
        {
            get { return Impostazioni.AziendaSplitPayment && (DBHelper.IsNullDate(Impostazioni.DatainizioSplitPayment) || (!DBHelper.IsNullDate(Impostazioni.DatainizioSplitPayment) && (!DBHelper.IsNullDate(this.DataDocumento) ? this.DataDocumento >= Impostazioni.DatainizioSplitPayment : this.DataRegistrazione >= Impostazioni.DatainizioSplitPayment)) && Impostazioni.IsSoggettoSplitPayment); }
        }


        [DataMember(Name = "TA16")]
        public bool OldIsSplitPayment { get; set; }

        [DataMember(Name = "TA24")]
        public bool OldGeneraAutoFattura { get; set; }

        /// <summary>
        /// Activity code copied from the VAT sectional in SetSezionaleIva. Riparto document types
        /// keep the previous value.
        /// </summary>
        [DataMember(Name = "TA25")]
        public string CodAttivita { get; set; }

        /// <summary>
        /// The document properties viewed as purchase properties. It is null if ProprietaEDI holds
        /// another type, and GetParametriParcelle dereferences it without a check.
        /// </summary>
        public ProprietaDocumentoAcquisto ProprietaAcquistoEDI
        {
            get { return ProprietaEDI as ProprietaDocumentoAcquisto; }
        }

        /// <summary>
        /// Percipient settings that come with the parcella result. Only SetDatiParcelleResult
        /// assigns them from outside derived types. VerificaCongruenzaIvaContiParcelle does nothing
        /// while this is null.
        /// </summary>
        [DataMember(Name = "TA12")]
        public ImpostazioniPercipienti ImpostazioniPercipienti
        {
            get;
            protected set;
        }

        [DataMember(Name = "TA15")]
        public List<DocumentoAcquistoDocumentiLink> DocumentiLink
        {
            get;
            protected set;
        }

        /// <summary>
        /// The imported electronic-invoice document. When it is not null, GetParametriParcelle
        /// reads its XML for the parcella figures. SetDocumentoFatturazioneElettronica does not
        /// assign this property.
        /// </summary>
        [DataMember]
        public DocumentoFatturazioneElettronica DocumentoFatturazioneElettronica
        {
            get;
            set;
        }

        /// <summary>
        /// The register type is simply the VAT register type. GetParametriParcelle's comparisons
        /// against TipoRegistro and TipoRegistroIva therefore read the same value.
        /// </summary>
        public override TipoRegistro TipoRegistro
        {
            get { return TipoRegistroIva; }
        }

        protected override List<AccountMethodInfo> GetVBScriptAccountMethods()
        {
            return base.GetVBScriptAccountMethods();
        }

        /// <summary>
        /// After the base applies the properties, the VAT register is set. It takes the register of
        /// the accounting causale when the properties carry one and the document posts to accounts;
        /// otherwise it takes the purchases register. The applicaDefault flag is passed on to
        /// SetTipoRegistro.
        /// </summary>
        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);

            if (proprietaDocumento.CausaleContabileEDI != null && DocumentoContabile)
                SetTipoRegistro(proprietaDocumento.CausaleContabileEDI.TipoRegistro, applicaDefault);
            else
                SetTipoRegistro(TipoRegistro.Acquisti, applicaDefault);
        }

        /// <summary>
        /// Applies a counterpart in stages. The base logic runs first. Corrispettivo delivery notes
        /// then stop, keeping no supplier data. Supplier attributes, percipient and split-payment
        /// settings are copied next. Default-only fields (bank, VAT exemption, reverse charge,
        /// self-invoice, exclusion from lists) are overwritten only when applicaDefault is true.
        /// </summary>
        public override void SetControparte(ControparteResult controparteResult, bool applicaDefault)
        {
            base.SetControparte(controparteResult, applicaDefault);

            if (TipoDocumento == TipologiaDocumento.BOLLA_DI_ACQUISTO_DA_CORRISPETTIVO)
                return;

            // The "as" cast yields null when the counterpart result is not a supplier result. The
            // two supplier attributes are then left unchanged.
            var fornitoreResult = controparteResult as FornitoreResult;
            if (fornitoreResult != null)
            {
                Terzista = fornitoreResult.Terzista;
                ClasseQualificazione = fornitoreResult.ClasseQualificazione;
            }

            if (TipoDocumento != TipologiaDocumento.BOLLA_DI_ACQUISTO_DA_CORRISPETTIVO)
                Impostazioni.SetPercipiente(fornitoreResult);

            // The split-payment subject flag is copied on every call, regardless of
            // applicaDefault. IsDocumentoSplitPayment and the total calculations read it.
            Impostazioni.IsSoggettoSplitPayment = fornitoreResult.IsFornitoreSplitPayment;

            if (applicaDefault)
            {
                if (TipoDocumento == TipologiaDocumento.BOLLA_DI_ACQUISTO_DA_CORRISPETTIVO)
                    return;
                // Either branch leaves BancaCliFor equal to the supplier's bank id, zero included.
                if (fornitoreResult.IdBancaFornitore != 0)
                    BancaCliFor = fornitoreResult.IdBancaFornitore;
                else
                    BancaCliFor = 0;

                Impostazioni.SetEsenzione(fornitoreResult.SoggettoDichiarazioneIntento, fornitoreResult.AliquotaIvaEsente);

                // Overwriting ReverseCharge here does not touch rows already present. Rows pick up
                // a true flag only when SetRigaDocumento is next called on them.
                ReverseCharge = fornitoreResult.ReverseCharge;
                GeneraAutofattura = fornitoreResult.GeneraAutofattura;

                EscludiDaElenco = controparteResult.EscludiDaElenco;
            }
        }

        /// <summary>
        /// For received DDTs under defaults, SegueFattura is copied from the warehouse causale. It
        /// is read after the base call, so it reflects whatever that call left in
        /// CausaleMagazzinoEDI.
        /// </summary>
        public override void SetCausaleMagazzinoTesta(CausaleMagazzinoResult causaleMagazzinoResult, bool applicaDefault)
        {
            base.SetCausaleMagazzinoTesta(causaleMagazzinoResult, applicaDefault);
            if (TipoDocumento == TipologiaDocumento.DDTRicevuto && applicaDefault)
                SegueFattura = CausaleMagazzinoEDI.SegueFattura;
        }
        /// <summary>
        /// Builds the parameter set for the carrier cost lookup. It passes the first carrier of the
        /// tail, the counterpart anagrafica, the gross weight, volume, goods value in base
        /// currency, the shipping postal code and province, and the document date. Address and
        /// shipping anagrafica are passed as zero, and IsCicloAttivo as false, marking this as the
        /// purchase side.
        /// </summary>
        public override DataParameters GetSpeseVettoriDataParameters()
        {
            DataParameters returnValue = null;

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("IdVettore", DataType.Int, CodaDocumento.Vettore1));
            parameters.Add(new DataParameter("IdIndirizzo", DataType.Int, 0));
            parameters.Add(new DataParameter("IdAnagraficaControparte", DataType.Int, this.IdAnagrafica));
            parameters.Add(new DataParameter("IdAnagraficaSpedizione", DataType.Int, 0));
            parameters.Add(new DataParameter("Peso", DataType.Double, CodaDocumento.TotalePesoLordo));
            parameters.Add(new DataParameter("Volume", DataType.Double, CodaDocumento.TotaleCubaggio));
            parameters.Add(new DataParameter("Valore", DataType.Double, TotaleMerceVB));
            parameters.Add(new DataParameter("Cap", DataType.String, CodaDocumento.CapSpedizione));
            parameters.Add(new DataParameter("Provincia", DataType.String, CodaDocumento.ProvinciaSpedizione));
            parameters.Add(new DataParameter("IsCicloAttivo", DataType.Boolean, false));
            parameters.Add(new DataParameter("Data", DataType.Date, this.DataDocumento));
            returnValue = parameters;

            return returnValue;
        }

        /// <summary>
        /// The margin register is applied first for every document type. The activity code is then
        /// copied except for the two riparto types, which return early and keep their previous
        /// CodAttivita.
        /// </summary>
        public override void SetSezionaleIva(SezionaliIVA sezionale)
        {
            SetSezionaleAlMargine(sezionale);

            if (TipoDocumento == TipologiaDocumento.RIPARTO_IMPEGNO_FATTURA_DI_ACQUISTO || TipoDocumento == TipologiaDocumento.RIPARTO_IMPEGNO_NOTA_CREDITO_DI_ACQUISTO)
                return;

            CodAttivita = sezionale.CodAttivita;
        }

        /// <summary>
        /// Sets the margin VAT register only when the IvaMargine module is licensed and separate
        /// activity management is off. Among document types, only received invoices and received
        /// credit notes qualify. Any other case leaves SezionaleAlMargine unchanged.
        /// </summary>
        public void SetSezionaleAlMargine(SezionaliIVA sezionale)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine) && !GestioneAttivitaSeparate)
            {
                if (TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
                    TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
                    SezionaleAlMargine = sezionale.RegIvaMargineGlobale;
            }
        }

        /// <summary>
        /// Fills a document row from a result in order. The base sets the generic data first, then
        /// the purchase data follows: reverse charge, parcella type, asset data, deposit and
        /// analytic causale. Job and cost center come next, and last the parcella link. The order
        /// matters because the later cost-center block overrides the asset cost center written just
        /// before it.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
            var rigaAcquisto = rigaBase as RigaDocumentoAcquisto;
            var rigaAcquistoResult = rigaDocumentoBaseResult as RigaDocumentoAcquistoResult;

            if (rigaAcquistoResult != null)
            {
                // A true header flag forces the row flag on, but a false header flag leaves an
                // existing row flag as it was.
                if (ReverseCharge)
                    rigaAcquisto.ReverseCharge = true;
                rigaAcquisto.TipoRigaParcella = rigaAcquistoResult.TipoRigaParcella;

                rigaAcquisto.CategoriaCespite = rigaAcquistoResult.DatiCespiti.CategoriaCespiti;
                rigaAcquisto.CentroDiCosto = rigaAcquistoResult.DatiCespiti.CentroDiCosto;
                rigaAcquisto.Sottocentro = rigaAcquistoResult.DatiCespiti.Sottocentro;
                rigaAcquisto.ClasseCespite = rigaAcquistoResult.DatiCespiti.ClasseCespite;
                rigaAcquisto.SottoClasseCespite = rigaAcquistoResult.DatiCespiti.SottoClasseCespite;
                rigaAcquisto.PercentualeCivilisticaCespite = rigaAcquistoResult.DatiCespiti.PercentualeCivilistica;
                rigaAcquisto.PercentualeFiscaleCespite = rigaAcquistoResult.DatiCespiti.PercentualeFiscale;
                rigaAcquisto.PercentualeDeducibileCespite = rigaAcquistoResult.DatiCespiti.PercentualeDeducibile;
                rigaAcquisto.DurataVitaUtileCespite = rigaAcquistoResult.DatiCespiti.DurataVitaUtile;
                rigaAcquisto.TipoAmmortamento = rigaAcquistoResult.DatiCespiti.TipoAmmortamento;
                rigaAcquisto.AbilitaAmmCivilistico = rigaAcquistoResult.AbilitaAmmCivilistico;

                rigaAcquisto.DepositoDefault = rigaAcquistoResult.DepositoDefault;
                rigaAcquisto.CausaleAnalitica = rigaAcquistoResult.CausaleAnalitica;

                // Charge rows carry no warehouse movement data. Their causale and deposit are
                // emptied, the quantity sign is reset to none, coordinates go to zero and
                // locations become optional.
                if (rigaAcquisto.TipoRiga == TipoRigaDocumento.Addebito)
                {
                    rigaAcquisto.Causale1 = string.Empty;
                    rigaAcquisto.Causale1_FlagQtaDisponibile = Segno.Nessuno;
                    rigaAcquisto.Causale1_MovimentoDaDepositoADeposito = false;
                    rigaAcquisto.Deposito1 = string.Empty;
                    rigaAcquisto.Deposito1_GestisceUbicazioni = false;
                    rigaAcquisto.Deposito1_NumeroCoordinate = 0;
                    rigaAcquisto.Deposito1_UbicazioniFacoltative = true;
                }
            }

            // Job and cost center are taken from the result only when non-blank. With a blank
            // value the row keeps what the base or the asset data set.
            if (rigaAcquistoResult != null && !string.IsNullOrWhiteSpace(rigaAcquistoResult.Commessa))
            {
                rigaAcquisto.Commessa = rigaAcquistoResult.Commessa;
                rigaAcquisto.Sottocommessa = rigaAcquistoResult.Sottocommessa;
            }

            if (rigaAcquistoResult != null && !string.IsNullOrWhiteSpace(rigaAcquistoResult.CentroDiCosto))
            {
                rigaAcquisto.CentroDiCosto = rigaAcquistoResult.CentroDiCosto;
                rigaAcquisto.Sottocentro = rigaAcquistoResult.Sottocentro;
            }

            // Links the parcella row whose IdRiga equals the result's IdRigaParcella to this
            // document row. CancellaRigaDatiParcellaCompensoSpese keeps only rows that some
            // parcella row links to this way. If no parcella row matches, no link is written.
            if (GetDatiParcelle() != null)
            {
                var linkRigaParcellaRigaDocumento = GetDatiParcelle().Righe.Where(r => r.IdRiga == rigaAcquistoResult.IdRigaParcella).FirstOrDefault();
                if (linkRigaParcellaRigaDocumento != null)
                    linkRigaParcellaRigaDocumento.LinkIdRiga = rigaAcquisto.IdRiga;

            }
        }

        /// <summary>
        /// Numbering overload; it adds nothing to the base behaviour.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        /// <summary>
        /// After the base computes the row totals, taxable rows with a valid VAT rate get their
        /// historical cost, in document and base currency. With no nondeductible and no at-cost
        /// share, the historical cost is the taxable amount. Otherwise the tax share computed by
        /// CalcolaImposta at the relevant percentage is added on top. Other row types and invalid
        /// rates leave CostoStorico untouched.
        /// </summary>
        public override void CalcolaTotaliRiga(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, bool noScontoSuOmaggio, TipologiaDocumento tipoDocumento, AliquotaIva aliquotaIva, bool valoreUnitarioIvato, bool quadraImpostaInValuta, List<Agenti.RigaDettaglioAgenti> dettaglioAgenti, TipoScontoListino tipoSconto, bool scontoAValoreUnitario)
        {
            base.CalcolaTotaliRiga(riga, cambioDocumentoEDI, noScontoSuOmaggio, tipoDocumento, aliquotaIva, valoreUnitarioIvato, quadraImpostaInValuta, dettaglioAgenti, tipoSconto, scontoAValoreUnitario);
            if (riga.TipoRiga == TipoRigaDocumento.Imponibile)
            {
                if (aliquotaIva.IsValid)
                {
                    if (aliquotaIva.AliquotaIndetraibile == 0 && aliquotaIva.AliquotaACosto == 0)
                    {
                        ((RigaDocumentoAcquisto)riga).CostoStorico = riga.Imponibile;
                        ((RigaDocumentoAcquisto)riga).CostoStoricoVB = riga.ImponibileVB;
                    }
                    else
                    {
                        // The at-cost percentage takes precedence over the nondeductible one. With
                        // nondeductible 50 and at-cost 0, the share uses 50. With nondeductible 50
                        // and at-cost 40, it uses 40 and the 50 is ignored.
                        if (aliquotaIva.AliquotaACosto == 0)
                        {
                            ((RigaDocumentoAcquisto)riga).CostoStorico = riga.Imponibile + cambioDocumentoEDI.ValutaDocumento.CalcolaImposta(riga.Imposta, aliquotaIva.AliquotaIndetraibile);
                            ((RigaDocumentoAcquisto)riga).CostoStoricoVB = riga.ImponibileVB + cambioDocumentoEDI.ValutaBase.CalcolaImposta(riga.ImpostaVB, aliquotaIva.AliquotaIndetraibile);
                        }
                        else
                        {
                            ((RigaDocumentoAcquisto)riga).CostoStorico = riga.Imponibile + cambioDocumentoEDI.ValutaDocumento.CalcolaImposta(riga.Imposta, aliquotaIva.AliquotaACosto);
                            ((RigaDocumentoAcquisto)riga).CostoStoricoVB = riga.ImponibileVB + cambioDocumentoEDI.ValutaBase.CalcolaImposta(riga.ImpostaVB, aliquotaIva.AliquotaACosto);
                        }
                    }
                }


            }

        }

        /// <summary>
        /// After the base computes the tax, the nondeductible part and the at-cost part are derived
        /// from the row's tax with CalcolaPercentuale. Both branches assign the same four values,
        /// in a different order. The outcome is therefore the same whichever way the test goes, and
        /// with both percentages at zero the four fields receive CalcolaPercentuale of zero
        /// percent.
        /// </summary>
        protected override void CalcolaImposta(RigaDocumentoOperativo riga, Cambio cambioDocumentoEDI, bool valoreUnitarioIvato, bool quadraImpostaInValuta, AliquotaIva aliquotaIva)
        {

            base.CalcolaImposta(riga, cambioDocumentoEDI, valoreUnitarioIvato, quadraImpostaInValuta, aliquotaIva);
            if (aliquotaIva.AliquotaIndetraibile != 0 || aliquotaIva.AliquotaACosto != 0)
            {
                riga.Indetraibile = cambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.Imposta, aliquotaIva.AliquotaIndetraibile);
                riga.IndetraibileVB = cambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.ImpostaVB, aliquotaIva.AliquotaIndetraibile);
                riga.IndetraibileCosto = cambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.Imposta, aliquotaIva.AliquotaACosto);
                riga.IndetraibileCostoVB = cambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.ImpostaVB, aliquotaIva.AliquotaACosto);
            }
            else
            {
                riga.IndetraibileCosto = cambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.Imposta, aliquotaIva.AliquotaACosto);
                riga.IndetraibileCostoVB = cambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.ImpostaVB, aliquotaIva.AliquotaACosto);
                riga.Indetraibile = cambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.Imposta, aliquotaIva.AliquotaIndetraibile);
                riga.IndetraibileVB = cambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.ImpostaVB, aliquotaIva.AliquotaIndetraibile);

            }
        }

        /// <summary>
        /// Replaces the base castelletto insertion so the row's reverse-charge flag reaches the VAT
        /// summary. The castelletto then exposes TotaleImpostaReverseCharge, which ImpostaTotali
        /// and GeneraParametriScadenzeApertura subtract separately from the full tax.
        /// </summary>
        protected override void AggiungiRigaCastelletto(RigaDocumentoOperativo riga)
        {
            var rigaAcquisto = riga as RigaDocumentoAcquisto;
            mCastellettoIvaInternal.AggiungiRiga(riga.Iva, riga.Imponibile, riga.Totale, rigaAcquisto.ReverseCharge);
        }

        /// <summary>
        /// After the base updates the tail, it writes one set of reverse-charge and nondeductible
        /// fields per castelletto line. The field name suffix counts from 1 in castelletto order.
        /// For example, two VAT lines fill ReverseCharge1/Indetraibile1/IndetraibileVB1 and the
        /// same three fields with suffix 2.
        /// </summary>
        protected override void AggiornaAliquoteCoda()
        {
            base.AggiornaAliquoteCoda();

            int i = 1;
            foreach (RigaCastelletto riga in CastellettoIvaEDI.Castelletto)
            {
                CodaDocumento.Fields["ReverseCharge" + i.ToString()] = riga.ReverseCharge;
                CodaDocumento.Fields["Indetraibile" + i.ToString()] = riga.Indetraibile;
                CodaDocumento.Fields["IndetraibileVB" + i.ToString()] = riga.IndetraibileVB;
                i++;
            }
        }

        /// <summary>
        /// Resets the tail fields with suffixes 1 to 5. The loop runs while i &lt; 6, matching what
        /// AggiornaAliquoteCoda can have written for up to five castelletto lines.
        /// </summary>
        protected override void AzzeraImporti(bool check)
        {
            base.AzzeraImporti(check);

            for (int i = 1; i < 6; i++)
            {
                CodaDocumento.Fields["ReverseCharge" + i.ToString()] = false;
                CodaDocumento.Fields["Indetraibile" + i.ToString()] = 0M;
                CodaDocumento.Fields["IndetraibileVB" + i.ToString()] = 0M;
            }
        }

        /// <summary>
        /// The amount payable starts from the castelletto total less advance, gifts and allowance.
        /// Intrastat subtracts the whole tax; otherwise reverse charge subtracts only the
        /// reverse-charge tax. Intrastat wins when both flags are set. Split payment can then
        /// override this by subtracting the whole tax. For example, a total of 122 with tax 22 and
        /// no deductions gives 100 under split payment. If the reference date precedes the
        /// split-payment start, the first result stands.
        /// </summary>
        protected override void ImpostaTotali()
        {
            base.ImpostaTotali();

            if (Intrastat)
                TotaleDaPagare = mCastellettoIvaInternal.Totale - Acconto - TotaleOmaggi - Abbuono - mCastellettoIvaInternal.TotaleImposta;
            else if (ReverseCharge)
                TotaleDaPagare = mCastellettoIvaInternal.Totale - Acconto - TotaleOmaggi - Abbuono - mCastellettoIvaInternal.TotaleImpostaReverseCharge;
            else
                TotaleDaPagare = mCastellettoIvaInternal.Totale - Acconto - TotaleOmaggi - Abbuono;

            // Unlike GeneraParametriScadenzeApertura, this split-payment test does not exclude
            // reverse-charge documents.
            if (Impostazioni.AziendaSplitPayment && Impostazioni.IsSoggettoSplitPayment)
            {
                if (DBHelper.IsNullDate(Impostazioni.DatainizioSplitPayment))
                    TotaleDaPagare = mCastellettoIvaInternal.Totale - Acconto - TotaleOmaggi - Abbuono - mCastellettoIvaInternal.TotaleImposta;
                else
                {
                    if (!DBHelper.IsNullDate(this.DataDocumento))
                    {
                        if (this.DataDocumento >= Impostazioni.DatainizioSplitPayment)
                            TotaleDaPagare = mCastellettoIvaInternal.Totale - Acconto - TotaleOmaggi - Abbuono - mCastellettoIvaInternal.TotaleImposta;
                    }
                    else
                    {
                        if (this.DataRegistrazione >= Impostazioni.DatainizioSplitPayment)
                            TotaleDaPagare = mCastellettoIvaInternal.Totale - Acconto - TotaleOmaggi - Abbuono - mCastellettoIvaInternal.TotaleImposta;
                    }
                }

            }
        }

        /// <summary>
        /// Same calculation as ImpostaTotali, on the base-currency totals and deductions, producing
        /// TotaleDaPagareVB.
        /// </summary>
        protected override void ImpostaTotaliValutaBase()
        {
            base.ImpostaTotaliValutaBase();

            if (Intrastat)
                TotaleDaPagareVB = mCastellettoIvaInternal.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB - mCastellettoIvaInternal.TotaleImpostaVB;
            else if (ReverseCharge)
                TotaleDaPagareVB = mCastellettoIvaInternal.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB - mCastellettoIvaInternal.TotaleImpostaReverseChargeVB;
            else
                TotaleDaPagareVB = mCastellettoIvaInternal.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB;

            if (Impostazioni.AziendaSplitPayment && Impostazioni.IsSoggettoSplitPayment)
            {
                if (DBHelper.IsNullDate(Impostazioni.DatainizioSplitPayment))
                    TotaleDaPagareVB = mCastellettoIvaInternal.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB - mCastellettoIvaInternal.TotaleImpostaVB;
                else
                {
                    if (!DBHelper.IsNullDate(this.DataDocumento))
                    {
                        if (this.DataDocumento >= Impostazioni.DatainizioSplitPayment)
                            TotaleDaPagareVB = mCastellettoIvaInternal.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB - mCastellettoIvaInternal.TotaleImpostaVB;
                    }
                    else
                    {
                        if (this.DataRegistrazione >= Impostazioni.DatainizioSplitPayment)
                            TotaleDaPagareVB = mCastellettoIvaInternal.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB - mCastellettoIvaInternal.TotaleImpostaVB;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each purchase document type to its default property code. Any type not listed gets
        /// an empty string.
        /// </summary>
        public override string ImpostaProprietaDefault()
        {
            switch (TipoDocumento)
            {
                case TipologiaDocumento.PreventivoAcquisto:
                    return "PRAC";
                case TipologiaDocumento.OrdineAFornitore:
                    return "POFF";
                case TipologiaDocumento.ORDINE_DI_ACQUISTO:
                    return "PORD";
                case TipologiaDocumento.BOLLA_LAVORAZIONE_ESTERNA:
                    return "POLV";
                case TipologiaDocumento.DDTRicevuto:
                    return "PDDT";
                case TipologiaDocumento.BOLLA_DI_ACQUISTO_DA_CORRISPETTIVO:
                    return "PDTC";
                case TipologiaDocumento.FatturaRicevuta:
                    return "PFRC";
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    return "PNCR";
                case TipologiaDocumento.RIPARTO_IMPEGNO_FATTURA_DI_ACQUISTO:
                    return "PFRCPR";
                case TipologiaDocumento.RIPARTO_IMPEGNO_NOTA_CREDITO_DI_ACQUISTO:
                    return "PNCRPR";
            }

            return String.Empty;
        }

        /// <summary>
        /// Adjusts the base schedule parameters. It reads TotaleDaPagare and TotaleDaPagareVB, so
        /// ImpostaTotali and ImpostaTotaliValutaBase must already have run. Under reverse charge,
        /// the schedule is built on the amount payable and the tax excludes the reverse-charge
        /// part; for example, tax 30 of which 22 is reverse charge gives 8.
        /// </summary>
        public override Scadenziario.ParametriScadenzeApertura GeneraParametriScadenzeApertura(bool rigeneraScadenze)
        {
            var parametri = base.GeneraParametriScadenzeApertura(rigeneraScadenze);

            if (ReverseCharge)
            {
                parametri.Totale = TotaleDaPagare;
                parametri.TotaleVB = TotaleDaPagareVB;
                parametri.TotaleDaPagare = TotaleDaPagare;
                parametri.TotaleDaPagareVB = TotaleDaPagareVB;
                parametri.Imposta = CastellettoIvaEDI.TotaleImposta - CastellettoIvaEDI.TotaleImpostaReverseCharge;
            }

            // Split payment applies only without reverse charge, under the same date rule as
            // IsDocumentoSplitPayment. The schedule's amount payable is then the castelletto total
            // less advance, gifts and allowance, without the tax subtraction that ImpostaTotali
            // applies.
            if (Impostazioni.AziendaSplitPayment && Impostazioni.IsSoggettoSplitPayment && !ReverseCharge)
            {
                if (DBHelper.IsNullDate(Impostazioni.DatainizioSplitPayment))
                {
                    parametri.TotaleDaPagare = CastellettoIvaEDI.Totale - Acconto - TotaleOmaggi - Abbuono;
                    parametri.TotaleDaPagareVB = CastellettoIvaEDI.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB;
                }
                else
                {
                    if (!DBHelper.IsNullDate(this.DataDocumento))
                    {
                        if (this.DataDocumento >= Impostazioni.DatainizioSplitPayment)
                        {
                            parametri.TotaleDaPagare = CastellettoIvaEDI.Totale - Acconto - TotaleOmaggi - Abbuono;
                            parametri.TotaleDaPagareVB = CastellettoIvaEDI.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB;
                        }
                    }
                    else
                    {
                        if (this.DataRegistrazione >= Impostazioni.DatainizioSplitPayment)
                        {
                            parametri.TotaleDaPagare = CastellettoIvaEDI.Totale - Acconto - TotaleOmaggi - Abbuono;
                            parametri.TotaleDaPagareVB = CastellettoIvaEDI.TotaleVB - AccontoVB - TotaleOmaggiVB - AbbuonoVB;
                        }
                    }
                }
            }
            // Withholding and social-contribution amounts are copied only when a parcella id is
            // set and its data is loaded. Otherwise the base values stay. ImportoEnasarco and
            // EnasarcoPercipienti both receive the percipient's Enasarco share.
            if (IdParcella != 0 && GetDatiParcelle() != null)
            {
                parametri.ImportoIrpef = GetDatiParcelle().Ritenuta;
                parametri.ImportoIrpefVB = GetDatiParcelle().RitenutaVB;

                parametri.ImportoEnasarco = GetDatiParcelle().EnasarcoPercipienti;
                parametri.ImportoEnasarcoVB = GetDatiParcelle().EnasarcoPercipientiVB;
                parametri.ImportoInps = GetDatiParcelle().ContributoInps;
                parametri.ImportoInpsVB = GetDatiParcelle().ContributoInpsVB;
                parametri.ImportoInail = GetDatiParcelle().ContributoInail;
                parametri.ImportoInailVB = GetDatiParcelle().ContributoInailVB;

                parametri.EnasarcoPercipienti = GetDatiParcelle().EnasarcoPercipienti;
                parametri.EnasarcoPercipientiVB = GetDatiParcelle().EnasarcoPercipientiVB;
                parametri.EnasarcoAzienda = GetDatiParcelle().EnasarcoAzienda;
                parametri.EnasarcoAziendaVB = GetDatiParcelle().EnasarcoAziendaVB;
                parametri.ContributoInpsPercipiente = GetDatiParcelle().ContributoInpsPercipiente;
                parametri.ContributoInpsPercipienteVB = GetDatiParcelle().ContributoInpsPercipienteVB;
                parametri.ContributoInailPercipiente = GetDatiParcelle().ContributoInailPercipiente;
                parametri.ContributoInailPercipienteVB = GetDatiParcelle().ContributoInailPercipienteVB;
            }
            return parametri;
        }

        /// <summary>
        /// Clears the reverse-charge flag on every purchase row. This is needed because
        /// SetRigaDocumento can set the flag but never clears it.
        /// </summary>
        public void AzzeraFlagReverseChargeRighe()
        {
            foreach (RigaDocumentoAcquisto riga in GetRigheDocumento<RigaDocumentoAcquisto>())
            {
                riga.ReverseCharge = false;
            }
        }


        /// <summary>
        /// Collects the inputs for the parcella calculation: document identity, the VAT posting
        /// rule, contropartita defaults, the parcella itself, analytic header data, dates, currency
        /// and, when an imported e-invoice is attached, its figures. It dereferences
        /// ProprietaAcquistoEDI, so the properties must be purchase properties.
        /// </summary>
        public ParametriDatiParcelle GetParametriParcelle()
        {
            var parametriDatiParcelle = new ParametriDatiParcelle();
            parametriDatiParcelle.TipoDocumento = this.TipoDocumento;
            parametriDatiParcelle.IdDocumento = this.IdDocumento;
            parametriDatiParcelle.IdAnagrafica = this.IdAnagrafica;
            // For received and riparto invoices, VAT posting is on whenever a VAT register is set.
            // For other types it requires the register to be exactly Acquisti.
            if (TipoDocumento == TipologiaDocumento.FatturaRicevuta || TipoDocumento == TipologiaDocumento.RIPARTO_IMPEGNO_FATTURA_DI_ACQUISTO)
                parametriDatiParcelle.PrimaNotaIva = TipoRegistroIva != TipoRegistro.Nessuno;
            else
                parametriDatiParcelle.PrimaNotaIva = TipoRegistro == TipoRegistro.Acquisti;
            parametriDatiParcelle.CambioEDI = this.CambioDocumentoEDI;
            // Only these six document types take the percipient contropartita defaults from the
            // properties. Every other type gets Nessuno for all four slots and an empty
            // contropartita.
            if (TipoDocumento == TipologiaDocumento.FatturaRicevuta || TipoDocumento == TipologiaDocumento.RIPARTO_IMPEGNO_FATTURA_DI_ACQUISTO ||
                TipoDocumento == TipologiaDocumento.DDTRicevuto || TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta ||
                TipoDocumento == TipologiaDocumento.RIPARTO_IMPEGNO_NOTA_CREDITO_DI_ACQUISTO || TipoDocumento == TipologiaDocumento.ORDINE_DI_ACQUISTO)
            {
                parametriDatiParcelle.TipoContropartitaPercipiente = this.ProprietaAcquistoEDI.PrimoDefaultContropartitaPercipiente;
                parametriDatiParcelle.TipoContropartitaPercipiente2 = this.ProprietaAcquistoEDI.SecondoDefaultContropartitaPercipiente;
                parametriDatiParcelle.TipoContropartitaPercipiente3 = this.ProprietaAcquistoEDI.TerzoDefaultContropartitaPercipiente;
                parametriDatiParcelle.TipoContropartitaPercipiente4 = this.ProprietaAcquistoEDI.QuartoDefaultContropartitaPercipiente;
                parametriDatiParcelle.ContropartitaPercipienteProprieta = this.ProprietaAcquistoEDI.ContropartitaPercipiente;
            }
            else
            {
                parametriDatiParcelle.TipoContropartitaPercipiente = TipoDefaultContropartitaPercipiente.Nessuno;
                parametriDatiParcelle.TipoContropartitaPercipiente2 = TipoDefaultContropartitaPercipiente.Nessuno;
                parametriDatiParcelle.TipoContropartitaPercipiente3 = TipoDefaultContropartitaPercipiente.Nessuno;
                parametriDatiParcelle.TipoContropartitaPercipiente4 = TipoDefaultContropartitaPercipiente.Nessuno;
                parametriDatiParcelle.ContropartitaPercipienteProprieta = string.Empty;
            }
            parametriDatiParcelle.Parcella = this.GetDatiParcelle();
            parametriDatiParcelle.IdRigaContabile = 1;
            parametriDatiParcelle.Commessa = this.Commessa;
            parametriDatiParcelle.Sottocommessa = this.Sottocommessa;
            parametriDatiParcelle.CentroDiCosto = this.CentroDiCosto;
            parametriDatiParcelle.Sottocentro = this.SottocentroDiCosto;
            parametriDatiParcelle.DettagliCDC = this.DettagliCdc;
            parametriDatiParcelle.CodCausaleAnalitica = this.CodCausaleCommessa;
            parametriDatiParcelle.TipoRipartoCausaleAnalitica = this.TipoRipartoCausaleAnalitica;
            parametriDatiParcelle.DataDocumento = this.DataDocumento;
            parametriDatiParcelle.ProprietaDocumento = ProprietaAcquistoEDI.CodiceProprieta;
            parametriDatiParcelle.Divisa = this.Divisa;
            parametriDatiParcelle.DataCompetenza = DataCompetenza;
            parametriDatiParcelle.DataRegistrazione = DataRegistrazione;
            parametriDatiParcelle.CompetenzaDaDataDocumento = this.Impostazioni.CompetenzaDaDataDocumento;
            // When an imported e-invoice is attached, its contropartita rows are grouped by VAT
            // rate and nature, and their amounts are summed. For example, rows (22, none, 100),
            // (22, none, 50) and (0, natura A, 30) become two rows of 150 and 30. The XML's total,
            // withholding and pension-fund figures are copied unchanged.
            if (this.DocumentoFatturazioneElettronica != null)
            {

                parametriDatiParcelle.DatiParcellaDaXml = new DatiParcellaXML();
                parametriDatiParcelle.DatiParcellaDaXml.RigheContropartitaPerAliquota = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.RigheContropartita.GroupBy(a => new { a.AliquotaIva, a.Natura }).Select(b => new XmlFatturazioneElettronicaRiga
                {
                    AliquotaIva = b.First().AliquotaIva,
                    Natura = b.First().Natura,
                    ImportoRiga = b.Sum(c => c.ImportoRiga)
                }).ToList();
                parametriDatiParcelle.DatiParcellaDaXml.ImportoTotaleDocumento = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.ImportoTotaleDocumento;
                parametriDatiParcelle.DatiParcellaDaXml.ImportoRitenuta = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.ImportoRitenuta;
                parametriDatiParcelle.DatiParcellaDaXml.AliquotaRitenuta = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.AliquotaRitenuta;
                parametriDatiParcelle.DatiParcellaDaXml.TipoCassaPrevidenziale = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.TipoCassaPrevidenziale;
                parametriDatiParcelle.DatiParcellaDaXml.AliquotaCassaAlbo = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.AliquotaCassaAlbo;
                parametriDatiParcelle.DatiParcellaDaXml.ImportoContributoCassaAlbo = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.ImportoContributoCassaAlbo;
                parametriDatiParcelle.DatiParcellaDaXml.AliquotaIvaCassa = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.AliquotaIVACassaAlbo;
                parametriDatiParcelle.DatiParcellaDaXml.CassaSoggettaRitenuta = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.CassaSoggettaRitenuta;
                parametriDatiParcelle.DatiParcellaDaXml.TipoRitenuta = this.DocumentoFatturazioneElettronica.XmlFatturazioneElettronica.TipoRitenuta;
            }

            return parametriDatiParcelle;
        }

        /// <summary>
        /// Returns the attached parcella data, or null when none is set.
        /// </summary>
        public DatiParcelle GetDatiParcelle()
        {
            return mDatiParcelle;
        }

        /// <summary>
        /// A null result detaches everything: data, percipient settings and id. Otherwise data and
        /// settings are replaced. IdParcella is updated only when the new data is non-null, so null
        /// data inside a non-null result leaves the previous id in place.
        /// </summary>
        public void SetDatiParcelleResult(DatiParcellaResult resultParcella)
        {
            if (resultParcella == null)
            {
                SetDatiParcelle(null);
                ImpostazioniPercipienti = null;
                IdParcella = 0;

            }
            else
            {
                SetDatiParcelle(resultParcella.DatiParcella);
                if (GetDatiParcelle() != null)
                    IdParcella = GetDatiParcelle().IdParcella;
                ImpostazioniPercipienti = resultParcella.ImpostazioniPercipienti;
            }
        }

        public void SetDatiParcelle(DatiParcelle datiParcelle)
        {
            mDatiParcelle = datiParcelle;
        }


        /// <summary>
        /// Checks parcella rows against the percipient causale and adds an error message per
        /// mismatch or missing setting; it never throws or removes rows. It does nothing when there
        /// are no percipient settings or the causale is invalid. Compenso and Rivalsa use
        /// CodIvaParcella, and NonImponibile uses CodIvaParcellaNonImponibile. SpeseAnticipate
        /// checks its own VAT code and account. CassaAlbo picks the taxable or non-taxable code by
        /// CassaSoggettaIva.
        /// </summary>
        public void VerificaCongruenzaIvaContiParcelle(MessageList messageList)
        {
            if (ImpostazioniPercipienti == null || !ImpostazioniPercipienti.CausalePercipientiEDI.IsValid)
                return;

            // Groups rows by parcella type, VAT code and account and keeps only the keys. Several
            // rows with the same combination therefore yield a single message.
            var listaRighe = GetRigheDocumento<RigaDocumentoAcquisto>().Cast<RigaDocumentoAcquisto>().Where(rigaDocumento => rigaDocumento.TipoRigaParcella == TipoRigaParcella.Compenso || rigaDocumento.TipoRigaParcella == TipoRigaParcella.SpeseAnticipate || rigaDocumento.TipoRigaParcella == TipoRigaParcella.NonImponibile || rigaDocumento.TipoRigaParcella == TipoRigaParcella.Rivalsa || rigaDocumento.TipoRigaParcella == TipoRigaParcella.CassaAlbo).Select(rigaDocumento => new { TipoRigaParcella = rigaDocumento.TipoRigaParcella, Iva = rigaDocumento.Iva, Conto = rigaDocumento.ContoContabile }).GroupBy(c => new { c.TipoRigaParcella, c.Iva, c.Conto }).Select(c => new { TipoRigaParcella = c.Key.TipoRigaParcella, Iva = c.Key.Iva, Conto = c.Key.Conto });
            foreach (var riga in listaRighe)
            {
                switch (riga.TipoRigaParcella)
                {
                    case TipoRigaParcella.Compenso:
                        if (!string.IsNullOrWhiteSpace(ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella))
                        {
                            if (riga.Iva != ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella)
                                messageList.Add(new MessageItem("L'Aliquota Iva {0} utilizzata per una riga di Compenso è diversa da quella impostata sulla Causale Percipiente {1} ({2}) ", -1, MessageType.Error, new string[] { riga.Iva, ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale, ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella }));
                        }
                        else
                            messageList.Add(new MessageItem("Non è possibile inserire una riga di tipo Compenso perché nella Causale Percipiente {0} non è stata indicata l'Aliquota Iva", -1, MessageType.Error, new string[] { ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale }));
                        break;
                    case TipoRigaParcella.SpeseAnticipate:
                        if (!string.IsNullOrWhiteSpace(ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaSpeseAnticipate))
                        {
                            if (riga.Iva != ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaSpeseAnticipate)
                                messageList.Add(new MessageItem("L'Aliquota Iva {0} utilizzata per una riga di Spese Anticipate è diversa da quella impostata sulla Causale Percipiente {1} ({2}) ", -1, MessageType.Error, new string[] { riga.Iva, ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale, ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaSpeseAnticipate }));
                        }
                        else
                            messageList.Add(new MessageItem("Non è possibile inserire una riga di tipo Spese Anticipate perché nella Causale Percipiente {0} non è stata indicata l'Aliquota Iva", -1, MessageType.Error, new string[] { ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale }));
                        if (!string.IsNullOrWhiteSpace(ImpostazioniPercipienti.CausalePercipientiEDI.ContoSpeseAnticipate))
                        {
                            if (riga.Conto != ImpostazioniPercipienti.CausalePercipientiEDI.ContoSpeseAnticipate)
                                messageList.Add(new MessageItem("La Contropartita {0} utilizzata per una riga di Spese Anticipate è diversa da quella impostata sulla Causale Percipiente {1} ({2}) ", -1, MessageType.Error, new string[] { riga.Conto, ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale, ImpostazioniPercipienti.CausalePercipientiEDI.ContoSpeseAnticipate }));
                        }
                        else
                            messageList.Add(new MessageItem("Non è possibile inserire una riga di tipo Spese Anticipate perché nella Causale Percipiente {0} non è stata indicata la Contropartita", -1, MessageType.Error, new string[] { ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale }));
                        break;
                    case TipoRigaParcella.NonImponibile:
                        if (!string.IsNullOrWhiteSpace(ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcellaNonImponibile))
                        {
                            if (riga.Iva != ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcellaNonImponibile)
                                messageList.Add(new MessageItem("L'Aliquota Iva {0} utilizzata per una riga Non Imponibile è diversa da quella impostata sulla Causale Percipiente {1} ({2}) ", -1, MessageType.Error, new string[] { riga.Iva, ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale, ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcellaNonImponibile }));
                        }
                        else
                            messageList.Add(new MessageItem("Non è possibile inserire una riga Non Imponibile perché nella Causale Percipiente {0} non è stata indicata l'Aliquota Iva", -1, MessageType.Error, new string[] { ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale }));
                        break;
                    case TipoRigaParcella.Rivalsa:
                        if (!string.IsNullOrWhiteSpace(ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella))
                        {
                            if (riga.Iva != ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella)
                                messageList.Add(new MessageItem("L'Aliquota Iva {0} utilizzata per una riga di Rivalsa è diversa da quella impostata sulla Causale Percipiente {1} ({2}) ", -1, MessageType.Error, new string[] { riga.Iva, ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale, ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella }));
                        }
                        else
                            messageList.Add(new MessageItem("Non è possibile inserire una riga di Rivalsa perché nella Causale Percipiente {0} non è stata indicata l'Aliquota Iva", -1, MessageType.Error, new string[] { ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale }));
                        break;
                    case TipoRigaParcella.CassaAlbo:
                        if (ImpostazioniPercipienti.CausalePercipientiEDI.CassaSoggettaIva)
                        {
                            if (!string.IsNullOrWhiteSpace(ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella))
                            {
                                if (riga.Iva != ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella)
                                    messageList.Add(new MessageItem("L'Aliquota Iva {0} utilizzata per una riga di Cassa Albo è diversa da quella impostata sulla Causale Percipiente {1} ({2}) ", -1, MessageType.Error, new string[] { riga.Iva, ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale, ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcella }));
                            }
                            else
                                messageList.Add(new MessageItem("Non è possibile inserire una riga di tipo Cassa Albo perché nella Causale Percipiente {0} non è stata indicata l'Aliquota Iva", -1, MessageType.Error, new string[] { ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale }));
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcellaNonImponibile))
                            {
                                if (riga.Iva != ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcellaNonImponibile)
                                    messageList.Add(new MessageItem("L'Aliquota Iva {0} utilizzata per una riga di Cassa Albo è diversa da quella impostata sulla Causale Percipiente {1} ({2}) ", -1, MessageType.Error, new string[] { riga.Iva, ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale, ImpostazioniPercipienti.CausalePercipientiEDI.CodIvaParcellaNonImponibile }));


                            }
                            else
                                messageList.Add(new MessageItem("Non è possibile inserire una riga di tipo Cassa Albo perché nella Causale Percipiente {0} non è stata indicata l'Aliquota Iva", -1, MessageType.Error, new string[] { ImpostazioniPercipienti.CausalePercipientiEDI.CodiceCausale }));
                        }

                        break;
                }

            }
        }


        /// <summary>
        /// Rebuilds the document rows from parcella results in three phases. It first updates or
        /// inserts a row for each valid result and gathers import errors from invalid ones. It then
        /// removes rows no longer backed by the parcella. Finally it recomputes every row's totals
        /// with the VAT rate read from the castelletto. The removal must follow the updates,
        /// because SetRigaDocumento writes the links that the removal checks.
        /// </summary>
        public void GeneraRigheDocumentoDaParcella(List<RigaDocumentoOperativoResult> righeAcquistoResult, MessageList messaggioErrore)
        {

            // The foreach converts each element to RigaDocumentoAcquistoResult, so a result of
            // another type throws InvalidCastException.
            foreach (RigaDocumentoAcquistoResult rigaDocumentoAcquistoResult in righeAcquistoResult)
            {
                if (rigaDocumentoAcquistoResult.IsValid)
                {
                    switch (rigaDocumentoAcquistoResult.TipoRigaParcella)
                    {
                        case TipoRigaParcella.Compenso:
                        case TipoRigaParcella.SpeseAnticipate:
                        case TipoRigaParcella.NonImponibile:
                            AggiornaRigheCompensoSpese(rigaDocumentoAcquistoResult);
                            break;
                        case TipoRigaParcella.CassaAlbo:
                        case TipoRigaParcella.Rivalsa:
                            AggiornaRigheCassaAlboRivalsa(rigaDocumentoAcquistoResult, rigaDocumentoAcquistoResult.TipoRigaParcella);
                            break;
                    }
                }
                else
                {
                    if (rigaDocumentoAcquistoResult.MessaggiErroreImportazione != null)
                        messaggioErrore.AddRange(rigaDocumentoAcquistoResult.MessaggiErroreImportazione);

                }
            }

            // CassaAlbo and Rivalsa rows are removed only when the results contain no row of that
            // type at all. Compenso-type rows are removed individually when unlinked.
            CancellaRigaDatiParcellaCompensoSpese();
            CancellaRigaDatiParcellaCassaAlboRivalsa(righeAcquistoResult, TipoRigaParcella.CassaAlbo);
            CancellaRigaDatiParcellaCassaAlboRivalsa(righeAcquistoResult, TipoRigaParcella.Rivalsa);

            foreach (var rigaDocAcquistoEntity in GetRigheDocumento<RigaDocumentoOperativo>())
                CalcolaTotaliRiga(rigaDocAcquistoEntity, this.CambioDocumentoEDI,
                            this.Impostazioni.NoScontoSuOmaggio, this.TipoDocumento,
                            this.CastellettoIvaEDI.LeggiAliquotaIva(rigaDocAcquistoEntity.Iva),
                            this.ValoreUnitarioIvato, this.QuadraImpostaInValuta, this.DettaglioAgentiEDI, this.Impostazioni.TipoScontoListino, this.Impostazioni.ScontoAValoreUnitario);
        }


        /// <summary>
        /// Removes Compenso, NonImponibile and SpeseAnticipate rows, plus untyped non-separator
        /// rows, that no parcella row links to by LinkIdRiga, together with their movement details.
        /// It dereferences GetDatiParcelle, so parcella data must be set. The list is snapshotted
        /// first so rows can be removed while looping.
        /// </summary>
        private void CancellaRigaDatiParcellaCompensoSpese()
        {
            var righeDocumentiCompensiSpese = GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRigaParcella == TipoRigaParcella.Compenso || a.TipoRigaParcella == TipoRigaParcella.NonImponibile || a.TipoRigaParcella == TipoRigaParcella.SpeseAnticipate ||
                                                                                  (a.TipoRigaParcella == TipoRigaParcella.Nessuno && a.TipoRiga != TipoRigaDocumento.Separatore)).ToList();
            foreach (var rigaDocumento in righeDocumentiCompensiSpese.ToList())
            {
                if (GetDatiParcelle().Righe.Where(r=>r.LinkIdRiga == rigaDocumento.IdRiga).Count()==0)
                {
                    GetRigheDocumento<RigaDocumentoAcquisto>().Remove(rigaDocumento);
                    CancellaDettagliMovimentazione(rigaDocumento);
                }
            }
        }
        /// <summary>
        /// If a non-separator document row already has the result's linked id, it is refreshed from
        /// the result. When analytics is licensed, its automatic analytic rows are then dropped so
        /// they can be regenerated. With no such row, a new row is inserted.
        /// </summary>
        private void AggiornaRigheCompensoSpese(RigaDocumentoAcquistoResult rigaDocumentoAcquistoResult)
        {
            if (GetRigheDocumento<RigaDocumentoAcquisto>().Where(rd => rigaDocumentoAcquistoResult.LinkIdRigaParcellaIdRigaDocumento == rd.IdRiga && rd.TipoRiga != TipoRigaDocumento.Separatore).Count() > 0)
            {
                var rigaDocumento = GetRigheDocumento<RigaDocumentoAcquisto>().Where(rd => rigaDocumentoAcquistoResult.LinkIdRigaParcellaIdRigaDocumento == rd.IdRiga).FirstOrDefault();
                if (rigaDocumento != null)
                {
                    SetRigaDocumento(rigaDocumento, rigaDocumentoAcquistoResult);
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                        CancellaRigheAnaliticaCollegate(rigaDocumento);
                }

            }
            else
                InserisciNuoveRigheParcella(rigaDocumentoAcquistoResult);
        }

        /// <summary>
        /// Removes the analytic rows linked to this document row from the job movement, and from
        /// the cost-center movement when cost-center details are on. Movements marked manual are
        /// left alone. Each removal works on a ToList snapshot so the collection is not changed
        /// while it is enumerated.
        /// </summary>
        private void CancellaRigheAnaliticaCollegate(RigaDocumentoAcquisto rigaDocumento)
        {
            if (GetMovimentoAnaliticoCom() != null && !GetMovimentoAnaliticoCom().Testa.MovimentoManuale && GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga == rigaDocumento.IdRiga).Count() > 0)
            {
                foreach (var rigaMovAnaMerCom in GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRiga == rigaDocumento.IdRiga).ToList())
                    GetMovimentoAnaliticoCom().Righe.Remove(rigaMovAnaMerCom);
            }
            if (this.DettagliCdc)
            {
                if (GetMovimentoAnaliticoCdc() != null && !GetMovimentoAnaliticoCdc().Testa.MovimentoManuale && GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga == rigaDocumento.IdRiga).Count() > 0)
                {
                    foreach (var rigaMovAnaMerCdc in GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRiga == rigaDocumento.IdRiga).ToList())
                        GetMovimentoAnaliticoCdc().Righe.Remove(rigaMovAnaMerCdc);
                }
            }
        }

        /// <summary>
        /// CassaAlbo and Rivalsa rows are matched by type, not by link id. The first row of that
        /// type is refreshed from the result, and if none exists a new row is inserted.
        /// </summary>
        private void AggiornaRigheCassaAlboRivalsa(RigaDocumentoAcquistoResult rigaDocumentoAcquistoResult, TipoRigaParcella tipoRiga)
        {
            var rigaDocumento = GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRigaParcella == tipoRiga).FirstOrDefault();
            if (rigaDocumento != null)
                SetRigaDocumento(rigaDocumento, rigaDocumentoAcquistoResult);
            else
                InserisciNuoveRigheParcella(rigaDocumentoAcquistoResult);

        }

        /// <summary>
        /// When the results contain no row of the given parcella type, every document row of that
        /// type is removed together with its movement details. If such a result exists, nothing is
        /// removed here.
        /// </summary>
        private void CancellaRigaDatiParcellaCassaAlboRivalsa(List<RigaDocumentoOperativoResult> righeAcquistoResult, TipoRigaParcella tipoRigaParcella)
        {
            var rigaCassaAlboRivalsaResult = righeAcquistoResult.Cast<RigaDocumentoAcquistoResult>().Where(x => x.TipoRigaParcella == tipoRigaParcella).FirstOrDefault();
            if (rigaCassaAlboRivalsaResult == null)
            {
                var righeCassaAlboRivalsa = GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRigaParcella == tipoRigaParcella).ToList();
                foreach (var rigacassaAlboRivalsa in righeCassaAlboRivalsa)
                {
                    GetRigheDocumento<RigaDocumentoAcquisto>().Remove(rigacassaAlboRivalsa);
                    CancellaDettagliMovimentazione(rigacassaAlboRivalsa);
                }
            }
        }
        /// <summary>
        /// Fills the header from an imported e-invoice. The order of steps matters. Properties and
        /// warehouse causale come before the dates. Dates come before numbering, because
        /// AssegnaInformazioniNumerazione reads DataRegistrazione. IdAnagrafica is set before
        /// SetControparte, which applies supplier defaults with applicaDefault true and so
        /// overwrites bank, reverse charge and self-invoice flags.
        /// </summary>
        public void SetDocumentoFatturazioneElettronica(DocumentoFatturazioneElettronica documentoFE)
        {
            // A document number longer than 20 characters is not copied. Instead an error-type
            // message is added to the document's warnings, and NumeroDocumento keeps its previous
            // value, which is what numbering then uses.
            if (documentoFE.XmlFatturazioneElettronica.NumeroDocumento.Length > 20)
                documentoFE.MessaggiAvviso.Add(new MessageItem("Il numero documento supera il numero di caratteri ammessi e non verrà compilato", -1, MessageType.Error));
            else
                this.NumeroDocumento = documentoFE.XmlFatturazioneElettronica.NumeroDocumento;

            CodiceProprieta = documentoFE.CodProprieta;
            SetProprieta(documentoFE.ProprietaDocumentoEDI, true);

            Accompagnatoria = documentoFE.Accompagnatoria;
            // The warehouse causale is applied only when the properties name one. Otherwise the
            // causale set by SetProprieta stays.
            if (!string.IsNullOrWhiteSpace(documentoFE.ProprietaDocumentoEDI.CausaleMagazzino1))
            {
                Pellarex.Common.CausaliMagazzino causaleMagazzinoEDI = documentoFE.CausaleMagazzinoEDI;
                this.SetCausaleMagazzinoTesta(causaleMagazzinoEDI, true);
            }
            this.DataDocumento = documentoFE.DataDocumento;
            this.DataRegistrazione = documentoFE.DataRegistrazione;
            DateTime dataCompetenza = this.DataDocumento;
            DateTime dataCompetenzaIva = DBHelper.NullDateValue;
            DateTime dataIva = DBHelper.NullDateValue;
            // DateUtility fills the competence and VAT dates from the type, register and
            // registration date, starting from the document date.
            DateUtility.SetDefaultDate(this.TipoDocumento, this.TipoRegistro, this.DataRegistrazione, ref dataCompetenza, ref dataCompetenzaIva, ref dataIva, this.Impostazioni.CompetenzaDaDataDocumento, this.Impostazioni.CompetenzaIvaDaDataDocumento);
            this.DataCompetenza = dataCompetenzaIva;
            // For documents with deferred VAT eligibility, DataIva is not replaced by the computed
            // default.
            if (!this.IvaEsigibilitaDifferita)
                this.DataIva = dataIva;
            AssegnaInformazioniNumerazione(documentoFE.NumerazioneDocumento, NumeroDocumento);
            CodiceCIG = documentoFE.XmlFatturazioneElettronica.CodiceCIG;
            CodiceCUP = documentoFE.XmlFatturazioneElettronica.CodiceCUP;
            IdAnagrafica = documentoFE.IdAnagrafica;
            SetControparte(documentoFE.FornitoreResult, true);
            this.CondizionePagamento = documentoFE.CodPagamento;
            TipoDocumentoPA = documentoFE.TipoDocumento;

            AllegatoPresenteFattEl = documentoFE.AllegatoPresente;
            IdFileFattEl = documentoFE.IdFile;
            NomeFileAllegato = documentoFE.NomeFileAllegato;
            NomeFileXml = documentoFE.NomeFileXml;
            TotaleDocumentoXml = documentoFE.XmlFatturazioneElettronica.ImportoTotaleDocumento;
            RighePagamentoXML = documentoFE.XmlFatturazioneElettronica.RighePagamento;
            RigheIvaXML = documentoFE.XmlFatturazioneElettronica.RigheIva;
            TipoDocumentoXml = documentoFE.TipoDocumento;
        }


        /// <summary>
        /// Does nothing when the number is blank. Otherwise it attaches the numbering, takes its
        /// last number as the protocol, and computes the reference from the registration date,
        /// type, register and numbering code. The reference is then written back to the numbering
        /// object, so both hold the same value.
        /// </summary>
        public void AssegnaInformazioniNumerazione(NumerazioneDocumento numerazione, string numeroDocumento)
        {
            if (!string.IsNullOrWhiteSpace(numeroDocumento))
            {
                this.NumerazioneDocumentoEDI = numerazione;
                this.Protocollo = this.NumerazioneDocumentoEDI.UltimoNumero;
                this.Riferimento = this.NumerazioneDocumentoEDI.GetRiferimento(this.DataRegistrazione, this.TipoDocumento, this.TipoRegistro, this.CodiceNumerazione);
                this.NumerazioneDocumentoEDI.Riferimento = this.Riferimento;
            }
        }

        /// <summary>
        /// Runs the base checks first. Then, for received invoices and credit notes, the
        /// combination of e-invoice type TD28 with the self-invoice flag is reported as an error.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (TipoDocumento == TipologiaDocumento.FatturaRicevuta || TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
            {
                if (TipoDocumentoPA == "TD28" && GeneraAutofattura)
                    messageList.Add(new MessageItem("Il Tipo Documento Fatturazione Elettronica è TD28 ed è attivo il flag Genera Autofattura", -1, MessageType.Error));
            }

        }

        /// <summary>
        /// Creates a row, gives it the next number after the highest existing NumeroRiga, adds it,
        /// and only then fills it from the result. For example, rows numbered 1, 2 and 5 give 6,
        /// and an empty document gives 1. Adding before filling means SetRigaDocumento sees the row
        /// already in the collection.
        /// </summary>
        private void InserisciNuoveRigheParcella(RigaDocumentoAcquistoResult rigaDocumentoAcquistoResult)
        {
            var rigaDocumentoAcquistoNew = (RigaDocumentoAcquisto)GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();
            var rigaDocAcquisto = GetRigheDocumento<RigaDocumentoAcquisto>().OrderByDescending(a => a.NumeroRiga).FirstOrDefault();
            var numeroRigaCorrente = rigaDocAcquisto == null ? 0 : rigaDocAcquisto.NumeroRiga;
            GetRigheDocumento<RigaDocumentoOperativo>().Add(rigaDocumentoAcquistoNew, ++numeroRigaCorrente);
            SetRigaDocumento(rigaDocumentoAcquistoNew, rigaDocumentoAcquistoResult);
        }
    }
}
