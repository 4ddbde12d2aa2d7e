/*
 * Holds the settings and working state of a requirements analysis run, and turns its rows into
 * detail-parameter objects for the details editor. Settings fall into the _IC, _MPS, _OP and _AS
 * groups plus shared calculation options. Each is kept in a private field behind a property that
 * raises a changing notification before the assignment and a changed notification after it.
 * Working data is carried as TempTable references and row lists, and all of it is serialized with
 * the entity. The three builder methods read DataCalcolo, and the requirement builder also reads
 * the CausaleCaricoPF settings and RigheFabbisogniDettagli, so these must be assigned before the
 * builders run. GetAllDescendant is static and uses no instance state: it walks sibling hierarchy
 * paths recursively over lists it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using Microsoft.SqlServer.Types;

namespace Pellarex.Produzione
{
	/// <summary>
	/// Settings and working data of the requirements wizard, serialized as a WCF data contract.
	/// Each property setter raises changing and changed notifications only when the new value
	/// differs, so assigning the current value is silent. Properties tagged DataParameter belong to
	/// the "Impostazioni" group, the "Selezione" group, or both.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AnalisiFabbisogniBaseEntity : CategorieArticoliWizardEntity
    {
        #region private parameters

        /// <summary>
        /// CausaleCaricoPF and its three companion fields are the only settings here, apart from
        /// mDaRicalcolare, whose properties carry a Column attribute.
        /// GeneraParametriDettagliFabbisogni reads three of the four.
        /// mCausaleCaricoPF_MovimentoAValore is read by none of the builders in this class.
        /// </summary>
        private string mCausaleCaricoPF;
		/// <summary>
		/// Never initialized here, so a new entity holds the Segno value numbered 0 until the
		/// property is assigned. The requirement builder passes that value on as
		/// Causale1_FlagQtaDisponibile.
		/// </summary>
		private Segno mCausaleCaricoPF_FlagQtaDisponibile;
		private bool mCausaleCaricoPF_MovimentoDaDepositoADeposito;
        private bool mCausaleCaricoPF_MovimentoAValore;
		private bool mCalcolaDisponibilitaSuTuttiDepositi;
		private bool mCalcolaDisponibilitaSuDepositiSelezionati;
		private bool mConsideraDisponibileImpegnatoPressoProduzione;
		private bool mConsideraDisponibileImpegnatoPressoTerzista;
		private bool mConsideraDisponibileMaterialeSuDepositiContoTerzi;
		private bool mConsideraSottoscortaNelFabbisognoPF;
		private bool mConsideraSottoscortaNelFabbisognoSL;
		private bool mConsideraSottoscortaNelFabbisognoMP;
		private bool mRiservaDettagliMaterialiUtilizzati;
		private bool mDaRicalcolare;

		// Impegni Cliente
		private bool mImpegniCliente;
		/// <summary>
		/// Each range in the _IC group is a Da/A pair of fields. No setter in this class compares
		/// the Da value with the A value, so a reversed range is stored as given.
		/// </summary>
		private string mArticoloDa_IC;
		private string mArticoloA_IC;
		private bool mConsideraRevisioni_IC;
		private int mIdRevisioneProdottoFinito_IC;
		private string mDescrizione_IC;
		private string mDeposito_IC;
		private short mPriorita_IC;
		private string mNumeroDocumentoDa_IC;
		private  string mNumeroDocumentoA_IC;
		private int mStatoDocumento_IC;
		/// <summary>
		/// DateTime fields are value types and the constructor does not set them, so on a new
		/// instance each holds DateTime.MinValue until assigned. The DynamicDate attributes on the
		/// properties name default values, but nothing in this class applies them.
		/// </summary>
		private DateTime mDataRegistrazioneDa_IC;
		private DateTime mDataRegistrazioneA_IC;
		private DateTime mDataDocumentoDa_IC;
		private DateTime mDataDocumentoA_IC;
		private DateTime mDataPresuntaConsegnaDa_IC;
		private DateTime mDataPresuntaConsegnaA_IC;
		private string mClasseOrdine_IC;
		/// <summary>
		/// An int, so 0 is its value until assigned.
		/// </summary>
		private int mIdAnagrafica_IC;
		private string mCategoriaCliente_IC;

		// MPS
		private bool mPianiMPS;
		/// <summary>
		/// The _MPS group has the same article, revision, description, priority, document-number,
		/// registration and delivery fields as _IC, but no deposit, status, document-date,
		/// order-class or customer fields. It has mClasse_MPS instead.
		/// </summary>
		private string mArticoloDa_MPS;
		private string mArticoloA_MPS;
		private bool mConsideraRevisioni_MPS;
		private int mIdRevisioneProdottoFinito_MPS;
		private string mDescrizione_MPS;
		private int mPriorita_MPS;
		private string mClasse_MPS;
		private string mNumeroDocumentoDa_MPS;
		private string mNumeroDocumentoA_MPS;
		private DateTime mDataRegistrazioneDa_MPS;
		private DateTime mDataRegistrazioneA_MPS;
		private DateTime mDataPresuntaConsegnaDa_MPS;
		private DateTime mDataPresuntaConsegnaA_MPS;

		// Ordini di produzione
		private bool mOrdiniProduzione;
		/// <summary>
		/// The _OP group keeps mDepositoWIP_OP next to mDeposito_OP. Both are plain strings with
		/// separate properties, and neither setter changes the other.
		/// </summary>
		private string mArticoloDa_OP;
		private string mArticoloA_OP;
		private bool mConsideraRevisioni_OP;
		private int mIdRevisioneProdottoFinito_OP;
		private string mDescrizione_OP;
		private int mStatoDocumento_OP;
		private string mDeposito_OP;
		private string mDepositoWIP_OP;
		private string mClasseOrdine_OP;
		private string mNumeroDocumentoDa_OP;
		private string mNumeroDocumentoA_OP;
		private DateTime mDataRegistrazioneDa_OP;
		private DateTime mDataRegistrazioneA_OP;
		private DateTime mDataPresuntaConsegnaDa_OP;
		private DateTime mDataPresuntaConsegnaA_OP;

		// ApprovvigionamentoScorte
		private bool mApprovvigionamentoScorte;
		/// <summary>
		/// Besides its article range and description, the _AS group has five analytic string fields
		/// from mCausaleAnalitica to mSottoCentroDiCosto. Its deposit and netting type are stored
		/// further down in mDeposito_AS and mTipoNettificaApprovvigionamentoScorte.
		/// </summary>
		private string mArticoloDa_AS;
		private string mArticoloA_AS;
		private string mDescrizione_AS;
		private string mCausaleAnalitica;
		private string mCommessa;
		private string mSottocommessa;
		private string mCentroDiCosto;
		private string mSottoCentroDiCosto;

		/// <summary>
		/// One netting type per item class. A fourth TipoNettifica field, for the _AS group, is
		/// mTipoNettificaApprovvigionamentoScorte below. All four default to the TipoNettifica
		/// value numbered 0.
		/// </summary>
		private TipoNettifica mTipoNettificaProdottiFiniti;
		private TipoNettifica mTipoNettificaSemilavorati;
		private TipoNettifica mTipoNettificaMateriePrime;

		/// <summary>
		/// Read by OnIsValid, which compares it with mDataCalcolo through the properties.
		/// </summary>
		private DateTime mDataPresuntoDisponileAl;
		private bool mEscludiFabbisogniAZero;
		private bool mConsideraMaterialiFornitiDaTerzista;
		private bool mRaggruppaArticoloDeposito;
		/// <summary>
		/// Stored as any int. The setter applies no range check.
		/// </summary>
		private int mOrdinamentoSelezione;
		private bool mStopEsplosione;
		private bool mEsplodiDistintaGhost;
		/// <summary>
		/// ConsideraLivelli and LivelloDiEsplosione are separate fields. The level setter accepts
		/// any int, including zero and negative values, whatever ConsideraLivelli holds.
		/// </summary>
		private bool mConsideraLivelli;
		private int mLivelloDiEsplosione;
		private bool mConsideraPercentualiDiScarto;
		private bool mConsideraDateValidita;
		/// <summary>
		/// Read by all three builders as DataRegistrazione. On an instance where it was never
		/// assigned, they receive DateTime.MinValue.
		/// </summary>
		private DateTime mDataCalcolo;
		private bool mConsideraFornitoreRigaOrdine;
		/// <summary>
		/// Three supplier-type slots stored independently. Nothing here stops two slots from
		/// holding the same TipoFornitoreAcquisto value.
		/// </summary>
		private TipoFornitoreAcquisto mTipoFornitore1;
		private TipoFornitoreAcquisto mTipoFornitore2;
		private TipoFornitoreAcquisto mTipoFornitore3;
		private TipoNettifica mTipoNettificaApprovvigionamentoScorte;
		private string mDeposito_AS;
		private bool mRaggruppaPerDeposito;
		private bool mForzaFabbisognoPuroArticolo;
		private bool mForzaQuantitaProdottaInputAZero;

		/// <summary>
		/// This field and the three after it back DataMember properties that have no DataParameter
		/// group.
		/// </summary>
		private bool mAbilitaGestioneDateValidita;

		private string mGenerazioneArticoliSeparatore1;

		private bool mGestioneRevisioni;

		private bool mMagazzinoDaAggiornare;

        /// <summary>
        /// Public field rather than property. It is serialized, but assigning it raises no change
        /// notification.
        /// </summary>
        [DataMember]
        public List<ProprietaRigaModificataAnalisiFabbisogni> RigheSelezioneModificate;

        /// <summary>
        /// Null on a new instance, because the constructor creates only RigheSelezioneModificate.
        /// </summary>
        private ObservableList<RigaFabbisognoAnalisiFabbisogni> mRigheFabbisogniList;

        /// <summary>
        /// Working temp tables of a calculation. Each is exposed and serialized through a matching
        /// property in the region below.
        /// </summary>
        private TempTable mRigheSelezioneAnalisiFabbisogni;
        private TempTable mRigheSelezioneAnalisiFabbisogniDettagli;
        private TempTable mRigheSelezioneSottoScorta;
        private TempTable mRigheStruttureDistinteBase;
        private TempTable mRigheDisponibile;
        private TempTable mRigheFabbisogni;
        /// <summary>
        /// GeneraParametriDettagliFabbisogni reads this table's TableName, so it is the one temp
        /// table the builders depend on.
        /// </summary>
        private TempTable mRigheFabbisogniDettagli;
        private TempTable mRigheLavorazioni;
        private TempTable mRigheSelezioneDepositi;

        #endregion

        #region per WEB

        /// <summary>
        /// Has no DataMember, so this value is not serialized and does not survive a WCF round
        /// trip, unlike the two properties below.
        /// </summary>
        public bool DettagliMovimentazioneObbligatoriTestaOP { get; set; }

        /// <summary>
        /// CaricaDettagliAutomaticiTestaOP and ModificaQtaRigaQtaDettagli are auto-properties, so
        /// unlike the field-backed properties they raise no changing or changed notification when
        /// assigned.
        /// </summary>
        [DataMember]
        public bool CaricaDettagliAutomaticiTestaOP { get; set; }
        [DataMember]
        public bool ModificaQtaRigaQtaDettagli { get; set; }

        /// <summary>
        /// Auto-property holding the same row type that GetAllDescendant takes as its structure
        /// list. It is null until assigned, and replacing it raises no notification.
        /// </summary>
        [DataMember]
        public List<RigaStruttureDistinteBaseAnalisiFabbisogni> RigheStruttureDistinteBaseList { get; set; }

        /// <summary>
        /// The setter notifies only when a different list instance is assigned. Rows added to or
        /// removed from the current list are not reported by this setter.
        /// </summary>
        [DataMember]
        public ObservableList<RigaFabbisognoAnalisiFabbisogni> RigheFabbisogniList
        {
            get
            {
                return mRigheFabbisogniList;
            }
            set
            {
                if (mRigheFabbisogniList != value)
                {
                    // Changing is raised before the field is written and Changed after. A handler
                    // of the first still reads the old list through the getter, and a handler of
                    // the second reads the new one. Every setter in this class keeps this order.
                    this.RaiseNotifyPropertyChanging("RigheFabbisogniList");
                    this.mRigheFabbisogniList = value;
                    this.RaiseNotifyPropertyChanged("RigheFabbisogniList");
                }
            }
        }

        [DataMember]
        public TempTable RigheSelezioneAnalisiFabbisogni
        {
            get { return mRigheSelezioneAnalisiFabbisogni; }
            // There is no null check, so assigning null to a non-null table is a change like any
            // other and raises both notifications. The same holds for every TempTable property
            // below.
            set
            {
                if (mRigheSelezioneAnalisiFabbisogni != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheSelezioneAnalisiFabbisogni");
                    mRigheSelezioneAnalisiFabbisogni = value;
                    this.RaiseNotifyPropertyChanged("RigheSelezioneAnalisiFabbisogni");
                }
            }
        }

        [DataMember]
        public TempTable RigheSelezioneAnalisiFabbisogniDettagli
        {
            get { return mRigheSelezioneAnalisiFabbisogniDettagli; }
            set
            {
                if (mRigheSelezioneAnalisiFabbisogniDettagli != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheSelezioneAnalisiFabbisogni");
                    mRigheSelezioneAnalisiFabbisogniDettagli = value;
                    this.RaiseNotifyPropertyChanged("RigheSelezioneAnalisiFabbisogni");
                }
            }
        }

        [DataMember]
        public TempTable RigheSelezioneSottoScorta
        {
            get { return mRigheSelezioneSottoScorta; }
            set
            {
                if (mRigheSelezioneSottoScorta != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheSelezioneSottoScorta");
                    mRigheSelezioneSottoScorta = value;
                    this.RaiseNotifyPropertyChanged("RigheSelezioneSottoScorta");
                }
            }
        }

        [DataMember]
        public TempTable RigheStruttureDistinteBase
        {
            get { return mRigheStruttureDistinteBase; }
            set
            {
                if (mRigheStruttureDistinteBase != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheStruttureDistinteBase");
                    mRigheStruttureDistinteBase = value;
                    this.RaiseNotifyPropertyChanged("RigheStruttureDistinteBase");
                }
            }
        }

        [DataMember]
        public TempTable RigheDisponibile
        {
            get { return mRigheDisponibile; }
            set
            {
                if (mRigheDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheDisponibile");
                    mRigheDisponibile = value;
                    this.RaiseNotifyPropertyChanged("RigheDisponibile");
                }
            }
        }

        [DataMember]
        public TempTable RigheFabbisogni
        {
            get { return mRigheFabbisogni; }
            set
            {
                if (mRigheFabbisogni != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheFabbisogni");
                    mRigheFabbisogni = value;
                    this.RaiseNotifyPropertyChanged("RigheFabbisogni");
                }
            }
        }

        [DataMember]
        public TempTable RigheFabbisogniDettagli
        {
            get { return mRigheFabbisogniDettagli; }
            set
            {
                if (mRigheFabbisogniDettagli != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheFabbisogniDettagli");
                    mRigheFabbisogniDettagli = value;
                    this.RaiseNotifyPropertyChanged("RigheFabbisogniDettagli");
                }
            }
        }

        [DataMember]
        public TempTable RigheLavorazioni
        {
            get { return mRigheLavorazioni; }
            set
            {
                if (mRigheLavorazioni != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheLavorazioni");
                    mRigheLavorazioni = value;
                    this.RaiseNotifyPropertyChanged("RigheLavorazioni");
                }
            }
        }

        [DataMember]
        public TempTable RigheSelezioneDepositi
        {
            get { return mRigheSelezioneDepositi; }
            set
            {
                if (mRigheSelezioneDepositi != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheSelezioneDepositi");
                    mRigheSelezioneDepositi = value;
                    this.RaiseNotifyPropertyChanged("RigheSelezioneDepositi");
                }
            }
        }
        #endregion

        /// <summary>
        /// Gives a freshly constructed entity an empty modified-rows list. DataContractSerializer
        /// does not run constructors, so on a deserialized instance the list is whatever was sent,
        /// which may be null.
        /// </summary>
        public AnalisiFabbisogniBaseEntity()
        {
            // Only this list is created. RigheFabbisogniList, RigheStruttureDistinteBaseList and
            // every TempTable property stay null on a new instance.
            this.RigheSelezioneModificate = new List<ProprietaRigaModificataAnalisiFabbisogni>();
        }

        /// <summary>
        /// Base class checks run first, so their messages come before the ones added here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // This override only appends to messageList. It never clears or removes what the base
            // added, and the one message it can add is a MessageType.Warning with code -1.
            base.OnIsValid(messageList);

            // The date check below applies only on the "Impostazioni" step. On other steps only
            // the base validation runs.
            if (this.CurrentState == "Impostazioni")
            {
                // la data presunto disponibile non può essere minore della data calcolo
                if (!DBHelper.IsNullDate(this.DataCalcolo) && (this.DataPresuntoDisponileAl != DBHelper.NullDateValue && this.DataPresuntoDisponileAl < this.DataCalcolo))
                {
                    // The check is skipped when either date is unset: DataCalcolo through
                    // DBHelper.IsNullDate, DataPresuntoDisponileAl through comparison with
                    // DBHelper.NullDateValue. Equal values pass, and only a strictly earlier value
                    // is rejected, time of day included.
                    messageList.Add(new MessageItem("La data di presunta consegna non può essere minore della data calcolo", -1, MessageType.Warning));
                }
            }
        }

		#region public methods

		/// <summary>
		/// Clears the three "consider available" options together. Each setter notifies only for
		/// options that were true, so calling this when all are already false raises nothing.
		/// </summary>
		public void ControlliConsideraDisponibile()
		{
			// Assigning through the properties rather than the fields is what makes each cleared
			// option raise its own changing and changed pair.
			this.ConsideraDisponibileImpegnatoPressoProduzione = false;
			this.ConsideraDisponibileImpegnatoPressoTerzista = false;
			this.ConsideraDisponibileMaterialeSuDepositiContoTerzi = false;
		}

		/// <summary>
		/// Builds detail parameters for a selection row that already has a linked document row from
		/// morphing. rigaDocumentoMorphingResult and its RigaDocumento must not be null. Identity,
		/// units, conversion factor, deposits, lots, serial numbers and variants come from the
		/// linked row. The quantities come from the selection row, and the registration date is
		/// always DataCalcolo, not the document's own date.
		/// </summary>
		public ParametriDettagli GeneraParametriDettagliSelezione(RigaSelezioneAnalisiFabbisogni rigaSelezione, RigaDocumentoAnalisiFabbisogniResult rigaDocumentoMorphingResult, bool dettagliConfermati)
		{
			// A new instance is built on every call, and the entity keeps no reference to it.
			ParametriDettagli parametriDettagli = new ParametriDettagli();
			// Apart from the quantities, the date, the document types and the fixed flags, every
			// value below is read from this linked row.
			RigaDocumentoBase rigaDocumentoCollegata = rigaDocumentoMorphingResult.RigaDocumento;
			// The movement details come from the morphing result itself, not from the linked row.
			parametriDettagli.DettagliMovimentazione = rigaDocumentoMorphingResult.DettagliMovimentazione;
			// Editable, in contrast with the read-only parameters built by
			// GeneraParametriDettagliFabbisogni.
			parametriDettagli.IsReadOnly = false;
			// Derived from the selection row's TipoDocumento, the same source used for
			// TipoDocumento and TipoDocumentoCollegato below.
			parametriDettagli.TipoFamiglia = UtilityGestionale.TipoFamiglia(rigaSelezione.TipoDocumento);
			// This overload and the no-document overload set all four origin flags to true. The
			// requirement builder sets three of them and leaves FromMRP unassigned.
			parametriDettagli.FromMorphing = true;
			parametriDettagli.FromImportazione = true;
			parametriDettagli.FromMorphingGenerazioneOrdini = true;
			parametriDettagli.FromMRP = true;
			parametriDettagli.TipoDocumento = rigaSelezione.TipoDocumento;
			// The linked document is both the target and the linked one. IdDocumento/IdRiga here
			// hold the same values as IdDocumentoCollegato/IdRigaDocumentoCollegata set further
			// down.
			parametriDettagli.IdDocumento = rigaDocumentoCollegata.IdDocumento;
			parametriDettagli.DataRegistrazione = this.DataCalcolo;
			parametriDettagli.IdRiga = rigaDocumentoCollegata.IdRiga;
			// The article comes from the linked row. The no-document overload uses
			// rigaSelezione.Articolo instead.
			parametriDettagli.Articolo = rigaDocumentoCollegata.Articolo;
			// Quantita and QuantitaBase are taken directly from the selection row's quantity in
			// the row unit and in the base unit. They are not recomputed from FattoreConversione.
			parametriDettagli.Quantita = rigaSelezione.QuantitaDaProdurre;
			parametriDettagli.QuantitaBase = rigaSelezione.QuantitaDaProdurreBase;
			// Example: a linked row with factor 1000 and a selection row with QuantitaDaProdurre 2
			// and QuantitaDaProdurreBase 2000 give Quantita 2, QuantitaBase 2000 and factor 1000.
			// The two quantities and the factor are passed on as they are, without a check that
			// they agree.
			parametriDettagli.FattoreConversione = rigaDocumentoCollegata.FattoreConversione;
			parametriDettagli.FattoreConversioneVariabile = rigaDocumentoCollegata.FattoreConversioneVariabile;
			parametriDettagli.UnitaMisura = rigaDocumentoCollegata.UnitaMisura;
			parametriDettagli.UnitaMisuraBase = rigaDocumentoCollegata.UnitaMisuraBase;
			// ValoreUnitario is assigned only in this builder. The other two leave it at the
			// default of their parameter object.
			parametriDettagli.ValoreUnitario = rigaDocumentoCollegata.ValoreUnitario;
			// The causale code itself comes from the linked row, while its two flags are fixed
			// just below.
			parametriDettagli.Causale1 = rigaDocumentoCollegata.Causale1;
			// The Causale1 flags are fixed to "not deposit to deposit" and a positive availability
			// sign, whatever the linked row's Causale1 defines. The Causale2 flags, by contrast,
			// are copied from the row.
			parametriDettagli.Causale1_MovimentoDaDepositoADeposito = false;
			parametriDettagli.Causale1_FlagQtaDisponibile = Segno.Positivo;
			// Deposit 1 and deposit 2, each with its location flag and coordinate count, are both
			// taken from the linked row. The no-document overload sets only deposit 1.
			parametriDettagli.Deposito1 = rigaDocumentoCollegata.Deposito1;
			parametriDettagli.Deposito1_GestisceUbicazioni = rigaDocumentoCollegata.Deposito1_GestisceUbicazioni;
			parametriDettagli.Deposito1_NumeroCoordinate = rigaDocumentoCollegata.Deposito1_NumeroCoordinate;
			parametriDettagli.Causale2 = rigaDocumentoCollegata.Causale2;
			parametriDettagli.Causale2_MovimentoDaDepositoADeposito = rigaDocumentoCollegata.Causale2_MovimentoDaDepositoADeposito;
			parametriDettagli.Causale2_FlagQtaDisponibile = rigaDocumentoCollegata.Causale2_FlagQtaDisponibile;
			parametriDettagli.Deposito2 = rigaDocumentoCollegata.Deposito2;
			parametriDettagli.Deposito2_GestisceUbicazioni = rigaDocumentoCollegata.Deposito2_GestisceUbicazioni;
			parametriDettagli.Deposito2_NumeroCoordinate = rigaDocumentoCollegata.Deposito2_NumeroCoordinate;
			// Lot and serial-number settings are copied one to one from the linked row, so the
			// editor follows the article setup recorded on that document row.
			parametriDettagli.GestitoLotti = rigaDocumentoCollegata.GestitoLotti;
			parametriDettagli.LottiAutomatici = rigaDocumentoCollegata.LottiAutomatici;
			parametriDettagli.LottiCaricoAutomatico = rigaDocumentoCollegata.LottiCaricoAutomatico;
			parametriDettagli.LottiScaricoAutomatico = rigaDocumentoCollegata.LottiScaricoAutomatico;
			parametriDettagli.GeneraCodiceLottoPreSalvataggio = rigaDocumentoCollegata.GeneraCodiceLottoPreSalvataggio;
			parametriDettagli.ClasseNumerazioneLotti = rigaDocumentoCollegata.ClasseNumerazioneLotti;
			parametriDettagli.GestitoMatricole = rigaDocumentoCollegata.GestitoMatricole;
			parametriDettagli.MatricoleAutomatiche = rigaDocumentoCollegata.MatricoleAutomatiche;
			parametriDettagli.MatricoleCaricoAutomatico = rigaDocumentoCollegata.MatricoleCaricoAutomatico;
			parametriDettagli.MatricoleScaricoAutomatico = rigaDocumentoCollegata.MatricoleScaricoAutomatico;
			parametriDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaDocumentoCollegata.GeneraCodiceMatricolaPreSalvataggio;
			parametriDettagli.ClasseNumerazioneMatricole = rigaDocumentoCollegata.ClasseNumerazioneMatricole;
			// MatricolaEsterna and MatricolaEsternaObbligatoria are assigned only in this builder.
			// The other two leave them unset.
			parametriDettagli.MatricolaEsterna = rigaDocumentoCollegata.MatricolaEsterna;
			parametriDettagli.MatricolaEsternaObbligatoria = rigaDocumentoCollegata.MatricolaEsternaObbligatoria;
			parametriDettagli.GestitoVarianti = rigaDocumentoCollegata.GestitoVarianti;
			parametriDettagli.NumeroVarianti = rigaDocumentoCollegata.NumeroVarianti;
			parametriDettagli.IdDocumentoCollegato = rigaDocumentoCollegata.IdDocumento;
			parametriDettagli.IdRigaDocumentoCollegata = rigaDocumentoCollegata.IdRiga;
			// The linked type comes from the selection row's TipoDocumento, not from any field of
			// the linked row.
			parametriDettagli.TipoDocumentoCollegato = rigaSelezione.TipoDocumento;
			// Passed straight through. The method does not inspect the details list to decide it.
			parametriDettagli.DettagliConfermati = dettagliConfermati;

			return parametriDettagli;
		}

		/// <summary>
		/// Overload for a selection row that has no document yet. There is no linked document, and
		/// quantities are expressed in the row unit only. Causale1 itself is left unset here; only
		/// its two flags are assigned.
		/// </summary>
		public ParametriDettagliGenerazioneOrdini GeneraParametriDettagliSelezione(RigaSelezioneAnalisiFabbisogni rigaSelezione, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione, bool dettagliConfermati)
		{
			// Returns the ParametriDettagliGenerazioneOrdini type, while the overload with a
			// linked document returns ParametriDettagli.
			ParametriDettagliGenerazioneOrdini parametriDettagli = new ParametriDettagliGenerazioneOrdini();
			// The caller's list is assigned as given. There is no null check and the method does
			// not read it.
			parametriDettagli.DettagliMovimentazione = dettagliMovimentazione;
			parametriDettagli.IsReadOnly = false;
			parametriDettagli.TipoFamiglia = UtilityGestionale.TipoFamiglia(rigaSelezione.TipoDocumento);
			parametriDettagli.FromMorphing = true;
			parametriDettagli.FromMorphingGenerazioneOrdini = true;
			parametriDettagli.FromImportazione = true;
			parametriDettagli.FromMRP = true;
			parametriDettagli.TipoDocumento = rigaSelezione.TipoDocumento;
			// 0 marks that no document exists yet for these details.
			parametriDettagli.IdDocumento = 0;
			parametriDettagli.DataRegistrazione = this.DataCalcolo;
			// IdRiga and Articolo come from the selection row itself, because there is no linked
			// row to read them from.
			parametriDettagli.IdRiga = rigaSelezione.IdRiga;
			parametriDettagli.Articolo = rigaSelezione.Articolo;
			parametriDettagli.Quantita = rigaSelezione.QuantitaDaProdurre;
			// The base unit equals the row unit with factor 1, so both quantities are the same.
			// Example: 12 units to produce give Quantita 12 and QuantitaBase 12.
			parametriDettagli.QuantitaBase = rigaSelezione.QuantitaDaProdurre;
			parametriDettagli.FattoreConversione = 1;
			parametriDettagli.FattoreConversioneVariabile = false;
			// UnitaMisura fills both unit slots, which matches the factor of 1 assigned above.
			parametriDettagli.UnitaMisura = rigaSelezione.UnitaMisura;
			parametriDettagli.UnitaMisuraBase = rigaSelezione.UnitaMisura;
			parametriDettagli.Causale1_MovimentoDaDepositoADeposito = false;
			parametriDettagli.Causale1_FlagQtaDisponibile = Segno.Positivo;
			// Only deposit 1 is set. Causale2, Deposito2 and their flags are not assigned in this
			// overload.
			parametriDettagli.Deposito1 = rigaSelezione.Deposito;
			parametriDettagli.Deposito1_GestisceUbicazioni = rigaSelezione.Deposito_GestisceUbicazioni;
			parametriDettagli.Deposito1_NumeroCoordinate = rigaSelezione.Deposito_NumeroCoordinate;
			// Lot, serial-number and variant settings come from the selection row. The two
			// external serial-number fields are not assigned here.
			parametriDettagli.GestitoLotti = rigaSelezione.GestitoLotti;
			parametriDettagli.LottiAutomatici = rigaSelezione.LottiAutomatici;
			parametriDettagli.LottiCaricoAutomatico = rigaSelezione.LottiCaricoAutomatico;
			parametriDettagli.LottiScaricoAutomatico = rigaSelezione.LottiScaricoAutomatico;
			parametriDettagli.GeneraCodiceLottoPreSalvataggio = rigaSelezione.GeneraCodiceLottoPreSalvataggio;
			parametriDettagli.ClasseNumerazioneLotti = rigaSelezione.ClasseNumerazioneLotti;
			parametriDettagli.GestitoMatricole = rigaSelezione.GestitoMatricole;
			parametriDettagli.MatricoleAutomatiche = rigaSelezione.MatricoleAutomatiche;
			parametriDettagli.MatricoleCaricoAutomatico = rigaSelezione.MatricoleCaricoAutomatico;
			parametriDettagli.MatricoleScaricoAutomatico = rigaSelezione.MatricoleScaricoAutomatico;
			parametriDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaSelezione.GeneraCodiceMatricolaPreSalvataggio;
			parametriDettagli.ClasseNumerazioneMatricole = rigaSelezione.ClasseNumerazioneMatricole;
			parametriDettagli.GestitoVarianti = rigaSelezione.GestitoVarianti;
			parametriDettagli.NumeroVarianti = rigaSelezione.NumeroVarianti;
			// No linked document, so the linked type is NessunaSelezione and the linked ids keep
			// their defaults.
			parametriDettagli.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
			// Passed through unchanged, as in the other selection builder.
			parametriDettagli.DettagliConfermati = dettagliConfermati;
			return parametriDettagli;
		}

		/// <summary>
		/// Builds read-only detail parameters for a computed requirement row. The details are read
		/// from the temp table named by RigheFabbisogniDettagli. That table must be assigned before
		/// this is called, otherwise reading TableName throws NullReferenceException.
		/// </summary>
		public ParametriDettagliAnalisiFabbisogni GeneraParametriDettagliFabbisogni(RigaFabbisognoAnalisiFabbisogni rigaFabbisogniAnalisiFabbisogni)
		{
			// Built fresh on every call. It reads both the row and this entity's CausaleCaricoPF
			// settings and its RigheFabbisogniDettagli table.
			ParametriDettagliAnalisiFabbisogni parametriDettagli = new ParametriDettagliAnalisiFabbisogni();
			parametriDettagli.TabellaDettagliFabbisogni = this.RigheFabbisogniDettagli.TableName;
			// Read-only, unlike the editable parameters of the two selection builders.
			parametriDettagli.IsReadOnly = true;
			// Family, document type, document id and row id all come from the requirement row.
			parametriDettagli.TipoFamiglia = UtilityGestionale.TipoFamiglia(rigaFabbisogniAnalisiFabbisogni.TipoDocumento);
			// Three origin flags are set here, and FromMRP is left unassigned.
			parametriDettagli.FromMorphing = true;
			parametriDettagli.FromImportazione = true;
			parametriDettagli.FromMorphingGenerazioneOrdini = true;
			// Only this builder sets IdFabbisognoProposta, taken from the row's IdFabbisogno.
			parametriDettagli.IdFabbisognoProposta = rigaFabbisogniAnalisiFabbisogni.IdFabbisogno;
			parametriDettagli.TipoDocumento = rigaFabbisogniAnalisiFabbisogni.TipoDocumento;
			parametriDettagli.IdDocumento = rigaFabbisogniAnalisiFabbisogni.IdDocumento;
			// As in the selection builders, the registration date is DataCalcolo.
			parametriDettagli.DataRegistrazione = this.DataCalcolo;
			parametriDettagli.IdRiga = rigaFabbisogniAnalisiFabbisogni.IdRiga;
			// The article is the component of the requirement row (CodiceFiglio).
			parametriDettagli.Articolo = rigaFabbisogniAnalisiFabbisogni.CodiceFiglio;
			// Quantita and QuantitaBase both take QuantitaFabbisogno, and no conversion factor is
			// assigned here.
			parametriDettagli.Quantita = rigaFabbisogniAnalisiFabbisogni.QuantitaFabbisogno;
			parametriDettagli.QuantitaBase = rigaFabbisogniAnalisiFabbisogni.QuantitaFabbisogno;
			// The units are copied separately for row and base, although both quantities are
			// QuantitaFabbisogno. Example: a requirement of 5 with differing row and base units
			// still gives Quantita 5 and QuantitaBase 5.
			parametriDettagli.UnitaMisura = rigaFabbisogniAnalisiFabbisogni.UnitaMisura;
			parametriDettagli.UnitaMisuraBase = rigaFabbisogniAnalisiFabbisogni.UnitaMisuraBase;
			// Causale1 and its flags come from this entity's CausaleCaricoPF settings, not from
			// the row, so they are the same for every requirement row.
			parametriDettagli.Causale1 = this.CausaleCaricoPF;
			parametriDettagli.Causale1_MovimentoDaDepositoADeposito = this.CausaleCaricoPF_MovimentoDaDepositoADeposito;
			parametriDettagli.Causale1_FlagQtaDisponibile = this.CausaleCaricoPF_FlagQtaDisponibile;
			// Deposito1 is the row's Deposito. No second causale or deposit is assigned in this
			// builder.
			parametriDettagli.Deposito1 = rigaFabbisogniAnalisiFabbisogni.Deposito;
			parametriDettagli.Deposito1_GestisceUbicazioni = rigaFabbisogniAnalisiFabbisogni.Deposito_GestisceUbicazioni;
			parametriDettagli.Deposito1_NumeroCoordinate = rigaFabbisogniAnalisiFabbisogni.Deposito_NumeroCoordinate;
			// Lot, serial-number and variant settings are copied from the requirement row, with no
			// external serial-number fields.
			parametriDettagli.GestitoLotti = rigaFabbisogniAnalisiFabbisogni.GestitoLotti;
			parametriDettagli.LottiAutomatici = rigaFabbisogniAnalisiFabbisogni.LottiAutomatici;
			parametriDettagli.LottiCaricoAutomatico = rigaFabbisogniAnalisiFabbisogni.LottiCaricoAutomatico;
			parametriDettagli.LottiScaricoAutomatico = rigaFabbisogniAnalisiFabbisogni.LottiScaricoAutomatico;
			parametriDettagli.GeneraCodiceLottoPreSalvataggio = rigaFabbisogniAnalisiFabbisogni.GeneraCodiceLottoPreSalvataggio;
			parametriDettagli.ClasseNumerazioneLotti = rigaFabbisogniAnalisiFabbisogni.ClasseNumerazioneLotti;
			parametriDettagli.GestitoMatricole = rigaFabbisogniAnalisiFabbisogni.GestitoMatricole;
			parametriDettagli.MatricoleAutomatiche = rigaFabbisogniAnalisiFabbisogni.MatricoleAutomatiche;
			parametriDettagli.MatricoleCaricoAutomatico = rigaFabbisogniAnalisiFabbisogni.MatricoleCaricoAutomatico;
			parametriDettagli.MatricoleScaricoAutomatico = rigaFabbisogniAnalisiFabbisogni.MatricoleScaricoAutomatico;
			parametriDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaFabbisogniAnalisiFabbisogni.GeneraCodiceMatricolaPreSalvataggio;
			parametriDettagli.ClasseNumerazioneMatricole = rigaFabbisogniAnalisiFabbisogni.ClasseNumerazioneMatricole;
			parametriDettagli.GestitoVarianti = rigaFabbisogniAnalisiFabbisogni.GestitoVarianti;
			parametriDettagli.NumeroVarianti = rigaFabbisogniAnalisiFabbisogni.NumeroVarianti;
			// The linked document, row and type repeat the requirement row's own IdDocumento,
			// IdRiga and TipoDocumento, the values already assigned above as the target.
			parametriDettagli.IdDocumentoCollegato = rigaFabbisogniAnalisiFabbisogni.IdDocumento;
			parametriDettagli.IdRigaDocumentoCollegata = rigaFabbisogniAnalisiFabbisogni.IdRiga;
			parametriDettagli.TipoDocumentoCollegato = rigaFabbisogniAnalisiFabbisogni.TipoDocumento;
	
			return parametriDettagli;
		}

		/// <summary>
		/// Collects, in sibling order, the proposal rows whose OrdNode is a direct child of
		/// nodoPadre in the structure list. Every recursive call keeps the same parent, so
		/// grandchildren are never visited. nodoSuccessivo is the last child already handled, and
		/// the walk resumes from the child after it. The descendants list is filled in place and
		/// the same instance is returned, so rows already in it stay. Example: with children /1/1/,
		/// /1/2/ and /1/5/ under /1/, the result holds the rows for those three nodes in that
		/// order, and the gap at /1/3/ and /1/4/ is stepped over.
		/// </summary>
		public static List<T> GetAllDescendant<T>(string nodoPadre, string nodoSuccessivo, List<RigaStruttureDistinteBaseAnalisiFabbisogni> righeStruttureDistinteBaseList, List<T> righeFabbisogniProposte, List<T> descendants) where T : RigaAnalisiFabbisognoBase
		{
			// Both arguments must be valid hierarchy path text, otherwise Parse throws.
			SqlHierarchyId nodoPadreHierarchyId = SqlHierarchyId.Parse(nodoPadre);
			// A null nodoSuccessivo parses to a Null hierarchy id, the same way as the upper bound
			// below. GetDescendant then returns the first child (/1/1/ under /1/), so a walk can
			// start with null.
			SqlHierarchyId nodoSuccessivoHierarchyId = SqlHierarchyId.Parse(nodoSuccessivo);
			
			// With a Null upper bound, GetDescendant returns the child right after nodoSuccessivo:
			// for parent /1/ and nodoSuccessivo /1/3/ it gives /1/4/. A non-null nodoSuccessivo
			// must be a child of nodoPadre, otherwise GetDescendant throws.
			SqlHierarchyId successivo = nodoPadreHierarchyId.GetDescendant(nodoSuccessivoHierarchyId, SqlHierarchyId.Parse((string)null));

			// The result is Null only when nodoPadre itself is Null, and then nothing is added.
			if (!successivo.IsNull)
			{
                // OrdNode is compared as text with SqlHierarchyId.ToString, so stored values must
                // be in that canonical form, such as "/1/2/". A structure row exists at this
                // position: its proposal row is taken if present, and the walk moves to the next
                // sibling.
                if (righeStruttureDistinteBaseList.Where(a => a.OrdNode == successivo.ToString()).FirstOrDefault() != null)
                {
                    // Only the first proposal row with this OrdNode is taken, and later duplicates
                    // are ignored.
                    T riga = righeFabbisogniProposte.Where(a => a.OrdNode == successivo.ToString()).FirstOrDefault() as T;
                    // A structure node with no proposal row adds nothing but does not end the
                    // walk.
                    if (riga != null)
                    {
                        // List.Add does not check for duplicates. If the passed descendants list
                        // already holds this row, or the same list is reused across calls for the
                        // same parent, the row is stored again.
                        descendants.Add(riga);
                    }

                    // Each sibling position, gaps included, costs one recursive frame. Stack depth
                    // therefore grows with the highest child number under nodoPadre, not with the
                    // number of rows.
                    GetAllDescendant<T>(nodoPadreHierarchyId.ToString(), successivo.ToString(), righeStruttureDistinteBaseList, righeFabbisogniProposte, descendants);
                }
                else
                {
                    // There is no structure row at this position, so the numbering has a gap. The
                    // walk goes on only if a later sibling exists. For "/1/4/" the split gives
                    // ["1", "4"], so the last component is 4.
                    string[] successivoSplit = successivo.ToString().Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    // Every path component must be a plain integer. A dotted component, as in
                    // /1/2.1/, makes Convert.ToInt32 throw.
                    int successivoSplitLast = Convert.ToInt32(successivoSplit.LastOrDefault() ?? "0");
                    
                    // Looks for a later sibling of successivo: same number of components, same
                    // parent, and a larger last component. Each gap step parses every structure
                    // row's OrdNode again, so one full scan of the list is made for every missing
                    // position. The root "/" splits to no components and gets lastVal 0 through
                    // the "0" fallback.
                    if (righeStruttureDistinteBaseList.Select(a => new 
                                                                    { 
                                                                        OrdNode = a.OrdNode, 
                                                                        Padre = SqlHierarchyId.Parse(a.OrdNode).GetAncestor(1),
                                                                        Level = (short)SqlHierarchyId.Parse(a.OrdNode).GetLevel(),
                                                                        len = a.OrdNode.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Length,
                                                                        lastVal = Convert.ToInt32(a.OrdNode.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? "0")
                                                                    })
                                                       .Where(b => b.len == successivoSplit.Length && b.lastVal > successivoSplitLast && b.Padre.ToString() == nodoPadreHierarchyId.ToString()).Count() > 0)
                    {
                        // Resume from the missing position, so the next call tries the number
                        // after it. Example: under /1/ with children /1/1/, /1/2/ and /1/5/, the
                        // gaps /1/3/ and /1/4/ each recurse once here before /1/5/ is found. After
                        // /1/5/, position /1/6/ is missing and no higher sibling exists, so the
                        // walk ends.
                        GetAllDescendant<T>(nodoPadreHierarchyId.ToString(), successivo.ToString(), righeStruttureDistinteBaseList, righeFabbisogniProposte, descendants);
                    }
                }
			}
			// This is the same list that was passed in, now with the found rows appended.
			return descendants;
		}

		#endregion

		#region public properties

		/// <summary>
		/// CausaleCaricoPF and its three companion flags become Causale1 in
		/// GeneraParametriDettagliFabbisogni.
		/// </summary>
		[DataMember]
		[Column(Name = "CausaleCaricoPF")]
		public string CausaleCaricoPF
		{
			get { return mCausaleCaricoPF; }
			set
			{
				// String inequality compares by value, so assigning an equal string held in
				// another instance raises nothing. Null and the empty string still count as
				// different values. The same applies to every string setter below.
				if (mCausaleCaricoPF != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleCaricoPF");
					mCausaleCaricoPF = value;
					this.RaiseNotifyPropertyChanged("CausaleCaricoPF");
				}
			}
		}
		
		/// <summary>
		/// The requirement builder copies this into Causale1_FlagQtaDisponibile. The selection
		/// builders fix that flag to Segno.Positivo instead.
		/// </summary>
		[DataMember]
		[Column(Name = "CausaleCaricoPF_FlagQtaDisponibile")] 
		public Segno CausaleCaricoPF_FlagQtaDisponibile
		{
			get { return mCausaleCaricoPF_FlagQtaDisponibile; }
			set
			{
				if (mCausaleCaricoPF_FlagQtaDisponibile != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleCaricoPF_FlagQtaDisponibile");
					mCausaleCaricoPF_FlagQtaDisponibile = value;
					this.RaiseNotifyPropertyChanged("CausaleCaricoPF_FlagQtaDisponibile");
				}
			}
		}

		/// <summary>
		/// Feeds Causale1_MovimentoDaDepositoADeposito in the requirement builder. The selection
		/// builders always set that flag to false.
		/// </summary>
		[DataMember]
		[Column(Name = "CausaleCaricoPF_MovimentoDaDepositoADeposito")]
		public bool CausaleCaricoPF_MovimentoDaDepositoADeposito
		{
			get { return mCausaleCaricoPF_MovimentoDaDepositoADeposito; }
			set
			{
				if (mCausaleCaricoPF_MovimentoDaDepositoADeposito != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleCaricoPF_MovimentoDaDepositoADeposito");
					mCausaleCaricoPF_MovimentoDaDepositoADeposito = value;
					this.RaiseNotifyPropertyChanged("CausaleCaricoPF_MovimentoDaDepositoADeposito");
				}
			}
		}

		/// <summary>
		/// Mapped with a Column attribute like the other CausaleCaricoPF values, but none of the
		/// three builders here reads it.
		/// </summary>
		[DataMember]
		[Column(Name = "CausaleCaricoPF_MovimentoAValore")] 
		public bool CausaleCaricoPF_MovimentoAValore
		{
			get { return mCausaleCaricoPF_MovimentoAValore; }
			set
			{
				if (mCausaleCaricoPF_MovimentoAValore != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleCaricoPF_MovimentoAValore");
					mCausaleCaricoPF_MovimentoAValore = value;
					this.RaiseNotifyPropertyChanged("CausaleCaricoPF_MovimentoAValore");
				}
			}
		}

		/// <summary>
		/// In the "Selezione" group only. Neither availability scope setter touches the other, so
		/// this flag and CalcolaDisponibilitaSuDepositiSelezionati can both be true or both false.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool CalcolaDisponibilitaSuTuttiDepositi
		{
			get { return mCalcolaDisponibilitaSuTuttiDepositi; }
			set
			{
				if (mCalcolaDisponibilitaSuTuttiDepositi != value)
				{
					this.RaiseNotifyPropertyChanging("CalcolaDisponibilitaSuTuttiDepositi");
					mCalcolaDisponibilitaSuTuttiDepositi = value;
					this.RaiseNotifyPropertyChanged("CalcolaDisponibilitaSuTuttiDepositi");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool CalcolaDisponibilitaSuDepositiSelezionati
		{
			get { return mCalcolaDisponibilitaSuDepositiSelezionati; }
			set
			{
				if (mCalcolaDisponibilitaSuDepositiSelezionati != value)
				{
					this.RaiseNotifyPropertyChanging("CalcolaDisponibilitaSuDepositiSelezionati");
					mCalcolaDisponibilitaSuDepositiSelezionati = value;
					this.RaiseNotifyPropertyChanged("CalcolaDisponibilitaSuDepositiSelezionati");
				}
			}
		}

		/// <summary>
		/// Cleared together with the next two properties by ControlliConsideraDisponibile. Each can
		/// still be set on its own.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraDisponibileImpegnatoPressoProduzione
		{
			get { return mConsideraDisponibileImpegnatoPressoProduzione; }
			set
			{
				if (mConsideraDisponibileImpegnatoPressoProduzione != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraDisponibileImpegnatoPressoProduzione");
					mConsideraDisponibileImpegnatoPressoProduzione = value;
					this.RaiseNotifyPropertyChanged("ConsideraDisponibileImpegnatoPressoProduzione");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraDisponibileImpegnatoPressoTerzista
		{
			get { return mConsideraDisponibileImpegnatoPressoTerzista; }
			set
			{
				if (mConsideraDisponibileImpegnatoPressoTerzista != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraDisponibileImpegnatoPressoTerzista");
					mConsideraDisponibileImpegnatoPressoTerzista = value;
					this.RaiseNotifyPropertyChanged("ConsideraDisponibileImpegnatoPressoTerzista");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraDisponibileMaterialeSuDepositiContoTerzi
		{
			get { return mConsideraDisponibileMaterialeSuDepositiContoTerzi; }
			set
			{
				if (mConsideraDisponibileMaterialeSuDepositiContoTerzi != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraDisponibileMaterialeSuDepositiContoTerzi");
					mConsideraDisponibileMaterialeSuDepositiContoTerzi = value;
					this.RaiseNotifyPropertyChanged("ConsideraDisponibileMaterialeSuDepositiContoTerzi");
				}
			}
		}

		/// <summary>
		/// The three under-stock flags for PF, SL and MP are independent and belong to "Selezione"
		/// only. Setting one leaves the others unchanged.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraSottoscortaNelFabbisognoPF
		{
			get { return mConsideraSottoscortaNelFabbisognoPF; }
			set
			{
				if (mConsideraSottoscortaNelFabbisognoPF != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraSottoscortaNelFabbisognoPF");
					mConsideraSottoscortaNelFabbisognoPF = value;
					this.RaiseNotifyPropertyChanged("ConsideraSottoscortaNelFabbisognoPF");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraSottoscortaNelFabbisognoSL
		{
			get { return mConsideraSottoscortaNelFabbisognoSL; }
			set
			{
				if (mConsideraSottoscortaNelFabbisognoSL != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraSottoscortaNelFabbisognoSL");
					mConsideraSottoscortaNelFabbisognoSL = value;
					this.RaiseNotifyPropertyChanged("ConsideraSottoscortaNelFabbisognoSL");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraSottoscortaNelFabbisognoMP
		{
			get { return mConsideraSottoscortaNelFabbisognoMP; }
			set
			{
				if (mConsideraSottoscortaNelFabbisognoMP != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraSottoscortaNelFabbisognoMP");
					mConsideraSottoscortaNelFabbisognoMP = value;
					this.RaiseNotifyPropertyChanged("ConsideraSottoscortaNelFabbisognoMP");
				}
			}
		}

		/// <summary>
		/// Has no DataParameter attribute, so unlike its neighbours it is in neither group.
		/// </summary>
		[DataMember]
		public bool RiservaDettagliMaterialiUtilizzati
		{
			get { return mRiservaDettagliMaterialiUtilizzati; }
			set
			{
				if (mRiservaDettagliMaterialiUtilizzati != value)
				{
					this.RaiseNotifyPropertyChanging("RiservaDettagliMaterialiUtilizzati");
					mRiservaDettagliMaterialiUtilizzati = value;
					this.RaiseNotifyPropertyChanged("RiservaDettagliMaterialiUtilizzati");
				}
			}
		}

		/// <summary>
		/// One of five properties with a Column attribute, each named after its property. Nothing
		/// in this class assigns DaRicalcolare, so it changes only when a caller sets it.
		/// </summary>
		[DataMember]
		[Column(Name = "DaRicalcolare")]
		public bool DaRicalcolare
		{
			get { return mDaRicalcolare; }
			set
			{
				if (mDaRicalcolare != value)
				{
					this.RaiseNotifyPropertyChanging("DaRicalcolare");
					mDaRicalcolare = value;
					this.RaiseNotifyPropertyChanged("DaRicalcolare");
				}
			}
		}

		// Impego Cliente
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public bool ImpegniCliente
		{
			get { return mImpegniCliente; }
			set
			{
				if (mImpegniCliente != value)
				{
					this.RaiseNotifyPropertyChanging("ImpegniCliente");
					mImpegniCliente = value;
					this.RaiseNotifyPropertyChanged("ImpegniCliente");
				}
			}
		}

		/// <summary>
		/// Article range bounds take up to 50 characters, the same limit used by the _MPS, _OP and
		/// _AS ranges.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa_IC
		{
			get { return mArticoloDa_IC; }
			set
			{
				if (mArticoloDa_IC != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloDa_IC");
					mArticoloDa_IC = value;
					this.RaiseNotifyPropertyChanged("ArticoloDa_IC");
				}
			}
		}

		/// <summary>
		/// Neither article bound is checked against the other. Unlike the _IC flags and dates,
		/// neither has a DataParameter group.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloA_IC
		{
			get { return mArticoloA_IC; }
			set
			{
				if (mArticoloA_IC != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloA_IC");
					mArticoloA_IC = value;
					this.RaiseNotifyPropertyChanged("ArticoloA_IC");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public bool ConsideraRevisioni_IC
		{
			get { return mConsideraRevisioni_IC; }
			set
			{
				if (mConsideraRevisioni_IC != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraRevisioni_IC");
					mConsideraRevisioni_IC = value;
					this.RaiseNotifyPropertyChanged("ConsideraRevisioni_IC");
				}
			}
		}

		/// <summary>
		/// Stored independently of ConsideraRevisioni_IC. Setting one does not change the other,
		/// and 0 is its value until assigned.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public int IdRevisioneProdottoFinito_IC
		{
			get { return mIdRevisioneProdottoFinito_IC; }
			set
			{
				if (mIdRevisioneProdottoFinito_IC != value)
				{
					this.RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_IC");
					mIdRevisioneProdottoFinito_IC = value;
					this.RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_IC");
				}
			}
		}

		/// <summary>
		/// Up to 1024 characters, the same limit as the _MPS, _OP and _AS descriptions.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[StringLen(1024)]
		public string Descrizione_IC
		{
			get { return mDescrizione_IC; }
			set
			{
				if (mDescrizione_IC != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione_IC");
					mDescrizione_IC = value;
					this.RaiseNotifyPropertyChanged("Descrizione_IC");
				}
			}
		}

		/// <summary>
		/// Deposito_IC and Deposito_OP have no StringLen, while DepositoWIP_OP and Deposito_AS are
		/// limited to 10 characters.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string Deposito_IC
		{
			get { return mDeposito_IC; }
			set
			{
				if (mDeposito_IC != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito_IC");
					mDeposito_IC = value;
					this.RaiseNotifyPropertyChanged("Deposito_IC");
				}
			}
		}

		/// <summary>
		/// A short, while Priorita_MPS is an int. Copying the _MPS priority into this one needs an
		/// explicit cast and only fits values from -32768 to 32767.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public short Priorita_IC
		{
			get { return mPriorita_IC; }
			set
			{
				if (mPriorita_IC != value)
				{
					this.RaiseNotifyPropertyChanging("Priorita_IC");
					mPriorita_IC = value;
					this.RaiseNotifyPropertyChanged("Priorita_IC");
				}
			}
		}

		/// <summary>
		/// Document number bounds are limited to 20 characters and, like the article bounds, have
		/// no DataParameter group. The _MPS and _OP number bounds follow the same pattern.
		/// </summary>
		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoDa_IC
		{
			get { return mNumeroDocumentoDa_IC; }
			set
			{
				if (mNumeroDocumentoDa_IC != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumentoDa_IC");
					mNumeroDocumentoDa_IC = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumentoDa_IC");
				}
			}
		}

		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoA_IC
		{
			get { return mNumeroDocumentoA_IC; }
			set
			{
				if (mNumeroDocumentoA_IC != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumentoA_IC");
					mNumeroDocumentoA_IC = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumentoA_IC");
				}
			}
		}

		/// <summary>
		/// A plain int. The setter accepts any value and checks it against no list of states.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public int StatoDocumento_IC
		{
			get { return mStatoDocumento_IC; }
			set
			{
				if (mStatoDocumento_IC != value)
				{
					this.RaiseNotifyPropertyChanging("StatoDocumento_IC");
					mStatoDocumento_IC = value;
					this.RaiseNotifyPropertyChanged("StatoDocumento_IC");
				}
			}
		}

		/// <summary>
		/// The registration range defaults to DynamicDateValues.AppDate and End. The document and
		/// delivery ranges of this group default to DynamicDateValues.None.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataRegistrazioneDa_IC
		{
			get { return mDataRegistrazioneDa_IC; }
			set
			{
				if (mDataRegistrazioneDa_IC != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazioneDa_IC");
					mDataRegistrazioneDa_IC = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazioneDa_IC");
				}
			}
		}

		/// <summary>
		/// Defaults to DynamicDateValues.LastDayOfFiscalYear, the same default DataCalcolo uses.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
		public DateTime DataRegistrazioneA_IC
		{
			get { return mDataRegistrazioneA_IC; }
			set
			{
				if (mDataRegistrazioneA_IC != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazioneA_IC");
					mDataRegistrazioneA_IC = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazioneA_IC");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataDocumentoDa_IC
		{
			get { return mDataDocumentoDa_IC; }
			set
			{
				// DateTime inequality compares ticks only. Two values with the same ticks but a
				// different Kind are equal, so changing only the Kind raises no notification. This
				// holds for every DateTime setter here.
				if (mDataDocumentoDa_IC != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumentoDa_IC");
					mDataDocumentoDa_IC = value;
					this.RaiseNotifyPropertyChanged("DataDocumentoDa_IC");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataDocumentoA_IC
		{
			get { return mDataDocumentoA_IC; }
			set
			{
				if (mDataDocumentoA_IC != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumentoA_IC");
					mDataDocumentoA_IC = value;
					this.RaiseNotifyPropertyChanged("DataDocumentoA_IC");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataPresuntaConsegnaDa_IC
		{
			get { return mDataPresuntaConsegnaDa_IC; }
			set
			{
				if (mDataPresuntaConsegnaDa_IC != value)
				{
					this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_IC");
					mDataPresuntaConsegnaDa_IC = value;
					this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_IC");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataPresuntaConsegnaA_IC
		{
			get { return mDataPresuntaConsegnaA_IC; }
			set
			{
				if (mDataPresuntaConsegnaA_IC != value)
				{
					this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_IC");
					mDataPresuntaConsegnaA_IC = value;
					this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_IC");
				}
			}
		}

		/// <summary>
		/// Ten characters, like ClasseOrdine_OP. Classe_MPS has no StringLen.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[StringLen(10)]
		public string ClasseOrdine_IC
		{
			get { return mClasseOrdine_IC; }
			set
			{
				if (mClasseOrdine_IC != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseOrdine_IC");
					mClasseOrdine_IC = value;
					this.RaiseNotifyPropertyChanged("ClasseOrdine_IC");
				}
			}
		}

		/// <summary>
		/// An int id, 0 until assigned. The setter performs no lookup or check of the id.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public int IdAnagrafica_IC
		{
			get { return mIdAnagrafica_IC; }
			set
			{
				if (mIdAnagrafica_IC != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica_IC");
					mIdAnagrafica_IC = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica_IC");
				}
			}
		}

		/// <summary>
		/// No StringLen, unlike ClasseOrdine_IC just above.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string CategoriaCliente_IC
		{
			get { return mCategoriaCliente_IC; }
			set
			{
				if (mCategoriaCliente_IC != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaCliente_IC");
					mCategoriaCliente_IC = value;
					this.RaiseNotifyPropertyChanged("CategoriaCliente_IC");
				}
			}
		}

		// MPS
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public bool PianiMPS
		{
			get { return mPianiMPS; }
			set
			{
				if (mPianiMPS != value)
				{
					this.RaiseNotifyPropertyChanging("PianiMPS");
					mPianiMPS = value;
					this.RaiseNotifyPropertyChanged("PianiMPS");
				}
			}
		}

		/// <summary>
		/// Like the _IC bounds, the _MPS article and document-number bounds carry no DataParameter
		/// group.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa_MPS
		{
			get { return mArticoloDa_MPS; }
			set
			{
				if (mArticoloDa_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloDa_MPS");
					mArticoloDa_MPS = value;
					this.RaiseNotifyPropertyChanged("ArticoloDa_MPS");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloA_MPS
		{
			get { return mArticoloA_MPS; }
			set
			{
				if (mArticoloA_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloA_MPS");
					mArticoloA_MPS = value;
					this.RaiseNotifyPropertyChanged("ArticoloA_MPS");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public bool ConsideraRevisioni_MPS
		{
			get { return mConsideraRevisioni_MPS; }
			set
			{
				if (mConsideraRevisioni_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraRevisioni_MPS");
					mConsideraRevisioni_MPS = value;
					this.RaiseNotifyPropertyChanged("ConsideraRevisioni_MPS");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public int IdRevisioneProdottoFinito_MPS
		{
			get { return mIdRevisioneProdottoFinito_MPS; }
			set
			{
				if (mIdRevisioneProdottoFinito_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_MPS");
					mIdRevisioneProdottoFinito_MPS = value;
					this.RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_MPS");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[StringLen(1024)]
		public string Descrizione_MPS
		{
			get { return mDescrizione_MPS; }
			set
			{
				if (mDescrizione_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione_MPS");
					mDescrizione_MPS = value;
					this.RaiseNotifyPropertyChanged("Descrizione_MPS");
				}
			}
		}

		/// <summary>
		/// An int, unlike the short Priorita_IC.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public int Priorita_MPS
		{
			get { return mPriorita_MPS; }
			set
			{
				if (mPriorita_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("Priorita_MPS");
					mPriorita_MPS = value;
					this.RaiseNotifyPropertyChanged("Priorita_MPS");
				}
			}
		}

		/// <summary>
		/// In "Impostazioni", with no StringLen, unlike the 10-character ClasseOrdine_IC and
		/// ClasseOrdine_OP.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string Classe_MPS
		{
			get { return mClasse_MPS; }
			set
			{
				if (mClasse_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("Classe_MPS");
					mClasse_MPS = value;
					this.RaiseNotifyPropertyChanged("Classe_MPS");
				}
			}
		}

		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoDa_MPS
		{
			get { return mNumeroDocumentoDa_MPS; }
			set
			{
				if (mNumeroDocumentoDa_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumentoDa_MPS");
					mNumeroDocumentoDa_MPS = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumentoDa_MPS");
				}
			}
		}

		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoA_MPS
		{
			get { return mNumeroDocumentoA_MPS; }
			set
			{
				if (mNumeroDocumentoA_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumentoA_MPS");
					mNumeroDocumentoA_MPS = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumentoA_MPS");
				}
			}
		}

		/// <summary>
		/// The _MPS registration range uses the same AppDate and LastDayOfFiscalYear defaults as
		/// the _IC range.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataRegistrazioneDa_MPS
		{
			get { return mDataRegistrazioneDa_MPS; }
			set
			{
				if (mDataRegistrazioneDa_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazioneDa_MPS");
					mDataRegistrazioneDa_MPS = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazioneDa_MPS");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
		public DateTime DataRegistrazioneA_MPS
		{
			get { return mDataRegistrazioneA_MPS; }
			set
			{
				if (mDataRegistrazioneA_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazioneA_MPS");
					mDataRegistrazioneA_MPS = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazioneA_MPS");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataPresuntaConsegnaDa_MPS
		{
			get { return mDataPresuntaConsegnaDa_MPS; }
			set
			{
				if (mDataPresuntaConsegnaDa_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_MPS");
					mDataPresuntaConsegnaDa_MPS = value;
					this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_MPS");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataPresuntaConsegnaA_MPS
		{
			get { return mDataPresuntaConsegnaA_MPS; }
			set
			{
				if (mDataPresuntaConsegnaA_MPS != value)
				{
					this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_MPS");
					mDataPresuntaConsegnaA_MPS = value;
					this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_MPS");
				}
			}
		}
		// Ordini di produzione
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public bool OrdiniProduzione
		{
			get { return mOrdiniProduzione; }
			set
			{
				if (mOrdiniProduzione != value)
				{
					this.RaiseNotifyPropertyChanging("OrdiniProduzione");
					mOrdiniProduzione = value;
					this.RaiseNotifyPropertyChanged("OrdiniProduzione");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloDa_OP
		{
			get { return mArticoloDa_OP; }
			set
			{
				if (mArticoloDa_OP != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloDa_OP");
					mArticoloDa_OP = value;
					this.RaiseNotifyPropertyChanged("ArticoloDa_OP");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloA_OP
		{
			get { return mArticoloA_OP; }
			set
			{
				if (mArticoloA_OP != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloA_OP");
					mArticoloA_OP = value;
					this.RaiseNotifyPropertyChanged("ArticoloA_OP");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public bool ConsideraRevisioni_OP
		{
			get { return mConsideraRevisioni_OP; }
			set
			{
				if (mConsideraRevisioni_OP != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraRevisioni_OP");
					mConsideraRevisioni_OP = value;
					this.RaiseNotifyPropertyChanged("ConsideraRevisioni_OP");
				}
			}
		}

		/// <summary>
		/// As with the _IC pair, the revision id and ConsideraRevisioni_OP are stored
		/// independently.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public int IdRevisioneProdottoFinito_OP
		{
			get { return mIdRevisioneProdottoFinito_OP; }
			set
			{
				if (mIdRevisioneProdottoFinito_OP != value)
				{
					this.RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_OP");
					mIdRevisioneProdottoFinito_OP = value;
					this.RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_OP");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[StringLen(1024)]
		public string Descrizione_OP
		{
			get { return mDescrizione_OP; }
			set
			{
				if (mDescrizione_OP != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione_OP");
					mDescrizione_OP = value;
					this.RaiseNotifyPropertyChanged("Descrizione_OP");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public int StatoDocumento_OP
		{
			get { return mStatoDocumento_OP; }
			set
			{
				if (mStatoDocumento_OP != value)
				{
					this.RaiseNotifyPropertyChanging("StatoDocumento_OP");
					mStatoDocumento_OP = value;
					this.RaiseNotifyPropertyChanged("StatoDocumento_OP");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string Deposito_OP
		{
			get { return mDeposito_OP; }
			set
			{
				if (mDeposito_OP != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito_OP");
					mDeposito_OP = value;
					this.RaiseNotifyPropertyChanged("Deposito_OP");
				}
			}
		}

		/// <summary>
		/// The WIP deposit is capped at 10 characters, while Deposito_OP has no StringLen.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[StringLen(10)]
		public string DepositoWIP_OP
		{
			get { return mDepositoWIP_OP; }
			set
			{
				if (mDepositoWIP_OP != value)
				{
					this.RaiseNotifyPropertyChanging("DepositoWIP_OP");
					mDepositoWIP_OP = value;
					this.RaiseNotifyPropertyChanged("DepositoWIP_OP");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[StringLen(10)]
		public string ClasseOrdine_OP
		{
			get { return mClasseOrdine_OP; }
			set
			{
				if (mClasseOrdine_OP != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseOrdine_OP");
					mClasseOrdine_OP = value;
					this.RaiseNotifyPropertyChanged("ClasseOrdine_OP");
				}
			}
		}

		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoDa_OP
		{
			get { return mNumeroDocumentoDa_OP; }
			set
			{
				if (mNumeroDocumentoDa_OP != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumentoDa_OP");
					mNumeroDocumentoDa_OP = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumentoDa_OP");
				}
			}
		}

		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoA_OP
		{
			get { return mNumeroDocumentoA_OP; }
			set
			{
				if (mNumeroDocumentoA_OP != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumentoA_OP");
					mNumeroDocumentoA_OP = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumentoA_OP");
				}
			}
		}

		/// <summary>
		/// The _OP registration range repeats the AppDate and LastDayOfFiscalYear defaults of the
		/// other groups.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataRegistrazioneDa_OP
		{
			get { return mDataRegistrazioneDa_OP; }
			set
			{
				if (mDataRegistrazioneDa_OP != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazioneDa_OP");
					mDataRegistrazioneDa_OP = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazioneDa_OP");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
		public DateTime DataRegistrazioneA_OP
		{
			get { return mDataRegistrazioneA_OP; }
			set
			{
				if (mDataRegistrazioneA_OP != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazioneA_OP");
					mDataRegistrazioneA_OP = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazioneA_OP");
				}
			}
		}

		/// <summary>
		/// This property carries no DynamicDate attribute, unlike DataPresuntaConsegnaDa_IC and
		/// DataPresuntaConsegnaDa_MPS. The same holds for DataPresuntaConsegnaA_OP below.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public DateTime DataPresuntaConsegnaDa_OP
		{
			get { return mDataPresuntaConsegnaDa_OP; }
			set
			{
				if (mDataPresuntaConsegnaDa_OP != value)
				{
					this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_OP");
					mDataPresuntaConsegnaDa_OP = value;
					this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_OP");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public DateTime DataPresuntaConsegnaA_OP
		{
			get { return mDataPresuntaConsegnaA_OP; }
			set
			{
				if (mDataPresuntaConsegnaA_OP != value)
				{
					this.RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_OP");
					mDataPresuntaConsegnaA_OP = value;
					this.RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_OP");
				}
			}
		}

		// Approvvigionamento Scorte
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		public bool ApprovvigionamentoScorte
		{
			// Tagged with both groups, so it is listed under "Impostazioni" and under "Selezione".
			get { return mApprovvigionamentoScorte; }
			set
			{
				if (mApprovvigionamentoScorte != value)
				{
					this.RaiseNotifyPropertyChanging("ApprovvigionamentoScorte");
					mApprovvigionamentoScorte = value;
					this.RaiseNotifyPropertyChanged("ApprovvigionamentoScorte");
				}
			}
		}

		/// <summary>
		/// The _AS article bounds have no DataParameter group, while Descrizione_AS is in
		/// "Impostazioni".
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa_AS
		{
			get { return mArticoloDa_AS; }
			set
			{
				if (mArticoloDa_AS != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloDa_AS");
					mArticoloDa_AS = value;
					this.RaiseNotifyPropertyChanged("ArticoloDa_AS");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloA_AS
		{
			get { return mArticoloA_AS; }
			set
			{
				if (mArticoloA_AS != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloA_AS");
					mArticoloA_AS = value;
					this.RaiseNotifyPropertyChanged("ArticoloA_AS");
				}
			}
		}

		[DataMember]
		[StringLen(1024)]
		[DataParameter(Group = "Impostazioni")]
		public string Descrizione_AS
		{
			get { return mDescrizione_AS; }
			set
			{
				if (mDescrizione_AS != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione_AS");
					mDescrizione_AS = value;
					this.RaiseNotifyPropertyChanged("Descrizione_AS");
				}
			}
		}

		/// <summary>
		/// The five analytic strings, from CausaleAnalitica to SottoCentroDiCosto, are in
		/// "Impostazioni" only and have no StringLen.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string CausaleAnalitica
		{
			get { return mCausaleAnalitica; }
			set
			{
				if (mCausaleAnalitica != value)
				{
					this.RaiseNotifyPropertyChanging("CausaleAnalitica");
					mCausaleAnalitica = value;
					this.RaiseNotifyPropertyChanged("CausaleAnalitica");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string Commessa
		{
			get { return mCommessa; }
			set
			{
				if (mCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					this.RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string Sottocommessa
		{
			get { return mSottocommessa; }
			set
			{
				if (mSottocommessa != value)
				{
					this.RaiseNotifyPropertyChanging("Sottocommessa");
					mSottocommessa = value;
					this.RaiseNotifyPropertyChanged("Sottocommessa");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string CentroDiCosto
		{
			get { return mCentroDiCosto; }
			set
			{
				if (mCentroDiCosto != value)
				{
					this.RaiseNotifyPropertyChanging("CentroDiCosto");
					mCentroDiCosto = value;
					this.RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public string SottoCentroDiCosto
		{
			get { return mSottoCentroDiCosto; }
			set
			{
				if (mSottoCentroDiCosto != value)
				{
					this.RaiseNotifyPropertyChanging("SottoCentroDiCosto");
					mSottoCentroDiCosto = value;
					this.RaiseNotifyPropertyChanged("SottoCentroDiCosto");
				}
			}
		}

		/// <summary>
		/// The netting types for PF, SL and MP, and TipoNettificaApprovvigionamentoScorte below,
		/// all belong to "Selezione" only.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezione")]
		public TipoNettifica TipoNettificaProdottiFiniti
		{
			get { return mTipoNettificaProdottiFiniti; }
			set
			{
				if (mTipoNettificaProdottiFiniti != value)
				{
					this.RaiseNotifyPropertyChanging("TipoNettificaProdottiFiniti");
					mTipoNettificaProdottiFiniti = value;
					this.RaiseNotifyPropertyChanged("TipoNettificaProdottiFiniti");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public TipoNettifica TipoNettificaSemilavorati
		{
			get { return mTipoNettificaSemilavorati; }
			set
			{
				if (mTipoNettificaSemilavorati != value)
				{
					this.RaiseNotifyPropertyChanging("TipoNettificaSemilavorati");
					mTipoNettificaSemilavorati= value;
					this.RaiseNotifyPropertyChanged("TipoNettificaSemilavorati");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public TipoNettifica TipoNettificaMateriePrime
		{
			get { return mTipoNettificaMateriePrime; }
			set
			{
				if (mTipoNettificaMateriePrime != value)
				{
					this.RaiseNotifyPropertyChanging("TipoNettificaMateriePrime");
					mTipoNettificaMateriePrime = value;
					this.RaiseNotifyPropertyChanged("TipoNettificaMateriePrime");
				}
			}
		}

		/// <summary>
		/// Exposed under the parameter name DataPresuntoDisponibile, which differs from the
		/// property name. When both this and DataCalcolo are set, OnIsValid rejects a value earlier
		/// than DataCalcolo.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezione", Name="DataPresuntoDisponibile")]
		public DateTime DataPresuntoDisponileAl
		{
			get { return mDataPresuntoDisponileAl; }
			set
			{
				if (mDataPresuntoDisponileAl != value)
				{
					this.RaiseNotifyPropertyChanging("DataPresuntoDisponileAl");
					mDataPresuntoDisponileAl = value;
					this.RaiseNotifyPropertyChanged("DataPresuntoDisponileAl");
				}
			}
		}

		/// <summary>
		/// Has no DataParameter group.
		/// </summary>
		[DataMember]
		public bool EscludiFabbisogniAZero
		{
			get { return mEscludiFabbisogniAZero; }
			set
			{
				if (mEscludiFabbisogniAZero != value)
				{
					this.RaiseNotifyPropertyChanging("EscludiFabbisogniAZero");
					mEscludiFabbisogniAZero = value;
					this.RaiseNotifyPropertyChanged("EscludiFabbisogniAZero");
				}
			}
		}

		/// <summary>
		/// Tagged with both groups, like ApprovvigionamentoScorte.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraMaterialiFornitiDaTerzista
		{
			get { return mConsideraMaterialiFornitiDaTerzista; }
			set
			{
				if (mConsideraMaterialiFornitiDaTerzista != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraMaterialiFornitiDaTerzista");
					mConsideraMaterialiFornitiDaTerzista = value;
					this.RaiseNotifyPropertyChanged("ConsideraMaterialiFornitiDaTerzista");
				}
			}
		}

		/// <summary>
		/// Has no group. The similarly named RaggruppaPerDeposito further down is a separate field
		/// that belongs to both groups.
		/// </summary>
		[DataMember]
		public bool RaggruppaArticoloDeposito
		{
			get { return mRaggruppaArticoloDeposito; }
			set
			{
				if (mRaggruppaArticoloDeposito != value)
				{
					this.RaiseNotifyPropertyChanging("RaggruppaArticoloDeposito");
					mRaggruppaArticoloDeposito = value;
					this.RaiseNotifyPropertyChanged("RaggruppaArticoloDeposito");
				}
			}
		}

		/// <summary>
		/// An int in "Impostazioni" with no range check in its setter.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public int OrdinamentoSelezione
		{
			get { return mOrdinamentoSelezione; }
			set
			{
				if (mOrdinamentoSelezione != value)
				{
					this.RaiseNotifyPropertyChanging("OrdinamentoSelezione");
					mOrdinamentoSelezione = value;
					this.RaiseNotifyPropertyChanged("OrdinamentoSelezione");
				}
			}
		}

		/// <summary>
		/// StopEsplosione, EsplodiDistintaGhost, ConsideraLivelli and LivelloDiEsplosione are all
		/// in "Selezione" only and are stored independently.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool StopEsplosione
		{
			get { return mStopEsplosione; }
			set
			{
				if (mStopEsplosione != value)
				{
					this.RaiseNotifyPropertyChanging("StopEsplosione");
					mStopEsplosione = value;
					this.RaiseNotifyPropertyChanged("StopEsplosione");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool EsplodiDistintaGhost
		{
			get { return mEsplodiDistintaGhost; }
			set
			{
				if (mEsplodiDistintaGhost != value)
				{
					this.RaiseNotifyPropertyChanging("EsplodiDistintaGhost");
					mEsplodiDistintaGhost = value;
					this.RaiseNotifyPropertyChanged("EsplodiDistintaGhost");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraLivelli
		{
			get { return mConsideraLivelli; }
			set
			{
				if (mConsideraLivelli != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraLivelli");
					mConsideraLivelli = value;
					this.RaiseNotifyPropertyChanged("ConsideraLivelli");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public int LivelloDiEsplosione
		{
			get { return mLivelloDiEsplosione; }
			set
			{
				if (mLivelloDiEsplosione != value)
				{
					this.RaiseNotifyPropertyChanging("LivelloDiEsplosione");
					mLivelloDiEsplosione = value;
					this.RaiseNotifyPropertyChanged("LivelloDiEsplosione");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraPercentualiDiScarto
		{
			get { return mConsideraPercentualiDiScarto; }
			set
			{
				if (mConsideraPercentualiDiScarto != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraPercentualiDiScarto");
					mConsideraPercentualiDiScarto = value;
					this.RaiseNotifyPropertyChanged("ConsideraPercentualiDiScarto");
				}
			}
		}

		/// <summary>
		/// In "Selezione". AbilitaGestioneDateValidita further down has no group, and setting one
		/// leaves the other unchanged.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezione")]
		public bool ConsideraDateValidita
		{
			get { return mConsideraDateValidita; }
			set
			{
				if (mConsideraDateValidita != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
					mConsideraDateValidita = value;
					this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
				}
			}
		}

		/// <summary>
		/// Required, with a default of DynamicDateValues.LastDayOfFiscalYear. It is the registration
		/// date in all three detail parameter builders and the lower bound checked for
		/// DataPresuntoDisponileAl.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfFiscalYear)]
		[Required]
		public DateTime DataCalcolo
		{
			get { return mDataCalcolo; }
			set
			{
				// The setter does not call OnIsValid. A DataPresuntoDisponileAl that is now
				// earlier than DataCalcolo is reported only at the next validation on the
				// "Impostazioni" step.
				if (mDataCalcolo != value)
				{
					this.RaiseNotifyPropertyChanging("DataCalcolo");
					mDataCalcolo = value;
					this.RaiseNotifyPropertyChanged("DataCalcolo");
				}
			}
		}

		/// <summary>
		/// In "Impostazioni" only, unlike the three supplier types that follow.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		public bool ConsideraFornitoreRigaOrdine
		{
			get { return mConsideraFornitoreRigaOrdine; }
			set
			{
				if (mConsideraFornitoreRigaOrdine != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraFornitoreRigaOrdine");
					mConsideraFornitoreRigaOrdine = value;
					this.RaiseNotifyPropertyChanged("ConsideraFornitoreRigaOrdine");
				}
			}
		}

		/// <summary>
		/// TipoFornitore1, TipoFornitore2 and TipoFornitore3 are each tagged with both groups and
		/// set independently.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		public TipoFornitoreAcquisto TipoFornitore1
		{
			get { return mTipoFornitore1; }
			set
			{
				if (mTipoFornitore1 != value)
				{
					this.RaiseNotifyPropertyChanging("TipoFornitore1");
					mTipoFornitore1 = value;
					this.RaiseNotifyPropertyChanged("TipoFornitore1");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		public TipoFornitoreAcquisto TipoFornitore2
		{
			get { return mTipoFornitore2; }
			set
			{
				if (mTipoFornitore2 != value)
				{
					this.RaiseNotifyPropertyChanging("TipoFornitore2");
					mTipoFornitore2 = value;
					this.RaiseNotifyPropertyChanged("TipoFornitore2");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		public TipoFornitoreAcquisto TipoFornitore3
		{
			get { return mTipoFornitore3; }
			set
			{
				if (mTipoFornitore3 != value)
				{
					this.RaiseNotifyPropertyChanging("TipoFornitore3");
					mTipoFornitore3 = value;
					this.RaiseNotifyPropertyChanged("TipoFornitore3");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Selezione")]
		public TipoNettifica TipoNettificaApprovvigionamentoScorte
		{
			get { return mTipoNettificaApprovvigionamentoScorte; }
			set
			{
				if (mTipoNettificaApprovvigionamentoScorte != value)
				{
					this.RaiseNotifyPropertyChanging("TipoNettificaApprovvigionamentoScorte");
					mTipoNettificaApprovvigionamentoScorte = value;
					this.RaiseNotifyPropertyChanged("TipoNettificaApprovvigionamentoScorte");
				}
			}
		}

		/// <summary>
		/// In both groups and capped at 10 characters. It is the only deposit setting with both
		/// tags.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		[StringLen(10)]
		public string Deposito_AS
		{
			get { return mDeposito_AS; }
			set
			{
				if (mDeposito_AS != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito_AS");
					mDeposito_AS = value;
					this.RaiseNotifyPropertyChanged("Deposito_AS");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		public bool RaggruppaPerDeposito
		{
			get { return mRaggruppaPerDeposito; }
			set
			{
				if (mRaggruppaPerDeposito != value)
				{
					this.RaiseNotifyPropertyChanging("RaggruppaPerDeposito");
					mRaggruppaPerDeposito = value;
					this.RaiseNotifyPropertyChanged("RaggruppaPerDeposito");
				}
			}
		}

		/// <summary>
		/// Has no group. ForzaQuantitaProdottaInputAZero below belongs to both groups.
		/// </summary>
		[DataMember]
		public bool ForzaFabbisognoPuroArticolo
		{
			get { return mForzaFabbisognoPuroArticolo; }
			set
			{
				if (mForzaFabbisognoPuroArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("ForzaFabbisognoPuroArticolo");
					mForzaFabbisognoPuroArticolo = value;
					this.RaiseNotifyPropertyChanged("ForzaFabbisognoPuroArticolo");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Impostazioni")]
		[DataParameter(Group = "Selezione")]
		public bool ForzaQuantitaProdottaInputAZero
		{
			get { return mForzaQuantitaProdottaInputAZero; }
			set
			{
				if (mForzaQuantitaProdottaInputAZero != value)
				{
					this.RaiseNotifyPropertyChanging("ForzaQuantitaProdottaInputAZero");
					mForzaQuantitaProdottaInputAZero = value;
					this.RaiseNotifyPropertyChanged("ForzaQuantitaProdottaInputAZero");
				}
			}
		}

		[DataMember]
		public bool AbilitaGestioneDateValidita
		{
			get { return mAbilitaGestioneDateValidita; }
			set
			{
				if (mAbilitaGestioneDateValidita != value)
				{
					this.RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
					mAbilitaGestioneDateValidita = value;
					this.RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
				}
			}
		}

		/// <summary>
		/// A free string with no StringLen, null on a new instance until assigned.
		/// </summary>
		[DataMember]
		public string GenerazioneArticoliSeparatore1
		{
			get { return mGenerazioneArticoliSeparatore1; }
			set
			{
				if (mGenerazioneArticoliSeparatore1 != value)
				{
					this.RaiseNotifyPropertyChanging("GenerazioneArticoliSeparatore1");
					mGenerazioneArticoliSeparatore1 = value;
					this.RaiseNotifyPropertyChanged("GenerazioneArticoliSeparatore1");
				}
			}
		}

		/// <summary>
		/// Stored independently of the ConsideraRevisioni_IC, _MPS and _OP flags. Setting it
		/// changes none of them.
		/// </summary>
		[DataMember]
		public bool GestioneRevisioni
		{
			get { return mGestioneRevisioni; }
			set
			{
				if (mGestioneRevisioni != value)
				{
					this.RaiseNotifyPropertyChanging("GestioneRevisioni");
					mGestioneRevisioni = value;
					this.RaiseNotifyPropertyChanged("GestioneRevisioni");
				}
			}
		}

		/// <summary>
		/// The only property with NoTemplate. It is still a DataMember and notifies like the
		/// others.
		/// </summary>
		[DataMember, NoTemplate]
		public bool MagazzinoDaAggiornare
		{
			get { return mMagazzinoDaAggiornare; }
			set
			{
				if (mMagazzinoDaAggiornare != value)
				{
					this.RaiseNotifyPropertyChanging("MagazzinoDaAggiornare");
					mMagazzinoDaAggiornare = value;
					this.RaiseNotifyPropertyChanged("MagazzinoDaAggiornare");
				}
			}
		}

		#endregion
    }
}
