/*
 * Represents a bill-of-materials explosion request and its results as a serializable entity with
 * change notification, built in two layers. The base layer holds the finished product, quantity,
 * revision and document context. The derived layer fixes the BOM type and adds explosion switches
 * and cost totals. Every non-auto setter compares against the stored value and raises
 * PropertyChanging, stores the value, then raises PropertyChanged, so assigning an equal value is
 * silent. AssegnaParametriEsplosione loads options from a ParametriEsplosioneDistintaBase and
 * AggiornaParametriEsplosione writes the same options back, each calling the base first;
 * SetProdottoFinito fills product data from a DistintaBaseInfo only when it reports IsValid.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Concrete explosion entity for a standard BOM: it reports DistintaBase as its type, adds
    /// explosion switches and cost totals to the base, and extends validation with a revision
    /// check.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class EsplosioneDistintaBaseEntity : EsplosioneDistintaBaseEntityBase
	{
        #region [  Members  ]

		/// <summary>
		/// Backing fields for the explosion switches; the two parameter methods below copy all of
		/// them except the cost totals.
		/// </summary>
		bool					mConsideraPercentualiDiScarto;
		bool					mSemilavorati;
		bool					mMateriePrime;
		bool					mCosti;
		bool					mFasi;
		bool					mConsideraLivelli;
		int						mLivelloDiEsplosione;
		bool					mTrasformaArticoloInNota;
		bool					mEsplodiSemilavoratiComeNote;
		bool					mEsplodiMateriePrimeComeNote;
		bool					mStopEsplosione;
		/// <summary>
		/// Cost and value totals. Unlike the switches they have no Column attribute, and neither
		/// parameter method in this class reads or writes them.
		/// </summary>
		decimal					mCostoProduzione;
		decimal					mCostoFasiInterne;
		decimal					mCostoFasiAttrezzaggio;
		decimal					mCostoFasiEsterne;
		decimal					mCostoMateriali;
		decimal					mValoreCosti;
		decimal					mValoreProdottoFinito;
        #endregion

        #region [  Properties  ]

		/// <summary>
		/// The getter ignores mTipoDistintaBase and always yields DistintaBase. The base property's
		/// private setter discards its value, so deserialized data cannot change what this reports.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoDistinta")]
		public override TipoDistintaBase TipoDistintaBase { get { return TipoDistintaBase.DistintaBase; } }

		/// <summary>
		/// Typical setter: when the new value equals the current one, nothing is stored and no
		/// Changing/Changed events fire; otherwise Changing is raised before the store and Changed
		/// after it.
		/// </summary>
		[DataMember]
		[Column(Name = "ConsideraPercentualiDiScarto")]
		public bool ConsideraPercentualiDiScarto { get { return mConsideraPercentualiDiScarto; } set { if (mConsideraPercentualiDiScarto != value) { RaiseNotifyPropertyChanging("ConsideraPercentualiDiScarto"); mConsideraPercentualiDiScarto = value; RaiseNotifyPropertyChanged("ConsideraPercentualiDiScarto"); } } }

		[DataMember]
		[Column(Name = "Semilavorati")]
		public bool Semilavorati { get { return mSemilavorati; } set { if (mSemilavorati != value) { RaiseNotifyPropertyChanging("Semilavorati"); mSemilavorati = value; RaiseNotifyPropertyChanged("Semilavorati"); } } }

		[DataMember]
		[Column(Name = "MateriePrime")]
		public bool MateriePrime { get { return mMateriePrime; } set { if (mMateriePrime != value) { RaiseNotifyPropertyChanging("MateriePrime"); mMateriePrime = value; RaiseNotifyPropertyChanged("MateriePrime"); } } }

		[DataMember]
		[Column(Name = "Costi")]
		public bool Costi { get { return mCosti; } set { if (mCosti != value) { RaiseNotifyPropertyChanging("Costi"); mCosti = value; RaiseNotifyPropertyChanged("Costi"); } } }

		[DataMember]
		[Column(Name = "Fasi")]
		public bool Fasi { get { return mFasi; } set { if (mFasi != value) { RaiseNotifyPropertyChanging("Fasi"); mFasi = value; RaiseNotifyPropertyChanged("Fasi"); } } }

		[DataMember]
		[Column(Name = "ConsideraLivelli")]
		public bool ConsideraLivelli { get { return mConsideraLivelli; } set { if (mConsideraLivelli != value) { RaiseNotifyPropertyChanging("ConsideraLivelli"); mConsideraLivelli = value; RaiseNotifyPropertyChanged("ConsideraLivelli"); } } }

		/// <summary>
		/// No range is enforced here. Any int, including zero or a negative number, is stored as
		/// given and then copied to and from the parameter object unchanged.
		/// </summary>
		[DataMember]
		[Column(Name = "LivelloDiEsplosione")]
		public int LivelloDiEsplosione { get { return mLivelloDiEsplosione; } set { if (mLivelloDiEsplosione != value) { RaiseNotifyPropertyChanging("LivelloDiEsplosione"); mLivelloDiEsplosione = value; RaiseNotifyPropertyChanged("LivelloDiEsplosione"); } } }

		/// <summary>
		/// Maps to the parameter member TrasformaProdottoFinitoComeNota in both directions, even
		/// though the two names differ.
		/// </summary>
		[DataMember]
		[Column(Name = "TrasformaArticoloInNota")]
		public bool TrasformaArticoloInNota { get { return mTrasformaArticoloInNota; } set { if (mTrasformaArticoloInNota != value) { RaiseNotifyPropertyChanging("TrasformaArticoloInNota"); mTrasformaArticoloInNota = value; RaiseNotifyPropertyChanged("TrasformaArticoloInNota"); } } }

		[DataMember]
		[Column(Name = "EsplodiSemilavoratiComeNote")]
		public bool EsplodiSemilavoratiComeNote { get { return mEsplodiSemilavoratiComeNote; } set { if (mEsplodiSemilavoratiComeNote != value) { RaiseNotifyPropertyChanging("EsplodiSemilavoratiComeNote"); mEsplodiSemilavoratiComeNote = value; RaiseNotifyPropertyChanged("EsplodiSemilavoratiComeNote"); } } }

		[DataMember]
		[Column(Name = "EsplodiMateriePrimeComeNote")]
		public bool EsplodiMateriePrimeComeNote { get { return mEsplodiMateriePrimeComeNote; } set { if (mEsplodiMateriePrimeComeNote != value) { RaiseNotifyPropertyChanging("EsplodiMateriePrimeComeNote"); mEsplodiMateriePrimeComeNote = value; RaiseNotifyPropertyChanged("EsplodiMateriePrimeComeNote"); } } }

		[DataMember]
		[Column(Name = "StopEsplosione")]
		public bool StopEsplosione { get { return mStopEsplosione; } set { if (mStopEsplosione != value) { RaiseNotifyPropertyChanging("StopEsplosione"); mStopEsplosione = value; RaiseNotifyPropertyChanged("StopEsplosione"); } } }

		/// <summary>
		/// Serialized but has no Column attribute, like the other cost and value totals below it.
		/// </summary>
		[DataMember]
		public decimal CostoProduzione { get { return mCostoProduzione; } set { if (mCostoProduzione != value) { RaiseNotifyPropertyChanging("CostoProduzione"); mCostoProduzione = value; RaiseNotifyPropertyChanged("CostoProduzione"); } } }

		[DataMember]
		public decimal CostoFasiInterne { get { return mCostoFasiInterne; } set { if (mCostoFasiInterne != value) { RaiseNotifyPropertyChanging("CostoFasiInterne"); mCostoFasiInterne = value; RaiseNotifyPropertyChanged("CostoFasiInterne"); } } }

		[DataMember]
		public decimal CostoFasiAttrezzaggio { get { return mCostoFasiAttrezzaggio; } set { if (mCostoFasiAttrezzaggio != value) { RaiseNotifyPropertyChanging("CostoFasiAttrezzaggio"); mCostoFasiAttrezzaggio = value; RaiseNotifyPropertyChanged("CostoFasiAttrezzaggio"); } } }

		[DataMember]
		public decimal CostoFasiEsterne { get { return mCostoFasiEsterne; } set { if (mCostoFasiEsterne != value) { RaiseNotifyPropertyChanging("CostoFasiEsterne"); mCostoFasiEsterne = value; RaiseNotifyPropertyChanged("CostoFasiEsterne"); } } }

		[DataMember]
		public decimal CostoMateriali { get { return mCostoMateriali; } set { if (mCostoMateriali != value) { RaiseNotifyPropertyChanging("CostoMateriali"); mCostoMateriali = value; RaiseNotifyPropertyChanged("CostoMateriali"); } } }

		[DataMember]
		public decimal ValoreCosti { get { return mValoreCosti; } set { if (mValoreCosti != value) { RaiseNotifyPropertyChanging("ValoreCosti"); mValoreCosti = value; RaiseNotifyPropertyChanged("ValoreCosti"); } } }

		[DataMember]
		public decimal ValoreProdottoFinito { get { return mValoreProdottoFinito; } set { if (mValoreProdottoFinito != value) { RaiseNotifyPropertyChanging("ValoreProdottoFinito"); mValoreProdottoFinito = value; RaiseNotifyPropertyChanged("ValoreProdottoFinito"); } } }

        #endregion

        #region [  Methods  ]

		/// <summary>
		/// Calls the base first, which copies Note and ConsideraDateValidita, then copies the
		/// remaining switches. Each copy goes through a setter, so only properties whose value
		/// actually changes raise notifications. A null argument throws in the base call before any
		/// property here is touched.
		/// </summary>
		public override void AssegnaParametriEsplosione(ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
		{
			base.AssegnaParametriEsplosione(parametriEsplosioneDistintaBase);
			StopEsplosione = parametriEsplosioneDistintaBase.StopEsplosione;
			ConsideraPercentualiDiScarto = parametriEsplosioneDistintaBase.ConsideraPercentualiDiScarto;
			Semilavorati = parametriEsplosioneDistintaBase.Semilavorati;
			MateriePrime = parametriEsplosioneDistintaBase.MateriePrime;
			Costi = parametriEsplosioneDistintaBase.Costi;
			Fasi = parametriEsplosioneDistintaBase.Fasi;
			ConsideraLivelli = parametriEsplosioneDistintaBase.ConsideraLivelli;
			LivelloDiEsplosione = parametriEsplosioneDistintaBase.LivelloDiEsplosione;
			// Name mapping: the parameter's TrasformaProdottoFinitoComeNota feeds
			// TrasformaArticoloInNota.
			TrasformaArticoloInNota = parametriEsplosioneDistintaBase.TrasformaProdottoFinitoComeNota;
			EsplodiMateriePrimeComeNote = parametriEsplosioneDistintaBase.EsplodiMateriePrimeComeNote;
			EsplodiSemilavoratiComeNote = parametriEsplosioneDistintaBase.EsplodiSemilavoratiComeNote;
            // ValorizzaProdottoFinito and NonStampa are declared on the base class, but only this
            // override copies them. A plain EsplosioneDistintaBaseEntityBase instance therefore
            // never receives them from the parameter object.
            ValorizzaProdottoFinito = parametriEsplosioneDistintaBase.ValorizzaProdottoFinito;
            // Name mapping: the parameter's NonStampaElementiDistintaBase feeds NonStampa.
            NonStampa = parametriEsplosioneDistintaBase.NonStampaElementiDistintaBase;
		} 

		/// <summary>
		/// Mirror of AssegnaParametriEsplosione over the same set of members. It mutates the
		/// caller's parameter object in place, so calling Assegna and then Aggiorna with no edits
		/// in between leaves that object's covered values unchanged.
		/// </summary>
		public override void AggiornaParametriEsplosione(ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
		{
			base.AggiornaParametriEsplosione(parametriEsplosioneDistintaBase);
			parametriEsplosioneDistintaBase.StopEsplosione = StopEsplosione;
			parametriEsplosioneDistintaBase.ConsideraPercentualiDiScarto = ConsideraPercentualiDiScarto;
			parametriEsplosioneDistintaBase.Semilavorati = Semilavorati;
			parametriEsplosioneDistintaBase.MateriePrime = MateriePrime;
			parametriEsplosioneDistintaBase.Costi = Costi;
			parametriEsplosioneDistintaBase.Fasi = Fasi;
			parametriEsplosioneDistintaBase.ConsideraLivelli = ConsideraLivelli;
			parametriEsplosioneDistintaBase.LivelloDiEsplosione = LivelloDiEsplosione;
			parametriEsplosioneDistintaBase.TrasformaProdottoFinitoComeNota = TrasformaArticoloInNota;
			parametriEsplosioneDistintaBase.EsplodiMateriePrimeComeNote = EsplodiMateriePrimeComeNote;
			parametriEsplosioneDistintaBase.EsplodiSemilavoratiComeNote = EsplodiSemilavoratiComeNote;
            parametriEsplosioneDistintaBase.ValorizzaProdottoFinito = ValorizzaProdottoFinito;
            parametriEsplosioneDistintaBase.NonStampaElementiDistintaBase = NonStampa;
		}

        /// <summary>
        /// Base validation runs first, then the revision rule is added. With GestioneRevisioni
        /// true, IdRevisione 0 adds an error and IdRevisione 3 adds none; with GestioneRevisioni
        /// false, no revision check is made at all.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // The error is keyed to the "IdRevisione" property name, so it is tied to that member.
            if (GestioneRevisioni && IdRevisione == 0) messageList.Add(new MessageItem("Impostare la Revisione", -1, "IdRevisione", MessageType.Error));
        }


        /// <summary>
        /// The base assigns the product data when the info is valid; this override then sets
        /// IdRevisione and TipoValorizzazioneProdottoFinito again under the same IsValid condition.
        /// </summary>
        public override void SetProdottoFinito(DistintaBaseInfo distintaBaseInfo)
        {
            base.SetProdottoFinito(distintaBaseInfo);

            // Include a caricamento finito, copre anche il caso di carico da oggetto esplosione semplice
            if(distintaBaseInfo.IsValid)
            { 
                // The base has already stored these same values, and the setters ignore equal
                // values, so these assignments raise no further notifications.
                IdRevisione = distintaBaseInfo.IdRevisione;
                TipoValorizzazioneProdottoFinito = distintaBaseInfo.TipoValorizzazioneProdottoFinito;
            }
        }

        #endregion
    }


    #region Legacy

    /// <summary>
    /// Registers these row parameter entity types with the data contract serializer, so instances
    /// of them can be deserialized where a member's declared type is one of their base types.
    /// </summary>
    [KnownType(typeof(RigaDocumentoBaseParamEntity))]
    [KnownType(typeof(Acquisti.RigaDocumentoAcquistiParamEntity))]
    [KnownType(typeof(Vendite.RigaDocumentoVenditeParamEntity))]
    [KnownType(typeof(Magazzino.RigaMovimentoParamEntity))]
    [KnownType(typeof(Produzione.RigaOrdineProduzioneParamEntity))]
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class EsplosioneDistintaBaseEntityBase : AbstractModalEntity
	{
        #region [  Members  ]

        /// <summary>
        /// Read only by the base TipoDistintaBase getter. Because that property's setter discards
        /// values, this field changes only through direct access from this class or a subclass.
        /// </summary>
        protected TipoDistintaBase mTipoDistintaBase; 
        string				mProdottoFinito;
		string				mProdottoFinitoNeutra;
		int					mIdRevisione;
		int					mIdConfigurazione;
		string				mUnitaMisura;
		decimal				mQuantita;
		bool				mNote;
		bool				mConsideraDateValidita;
		DateTime			mDataElaborazione;
		int					mIdRiga;
		TipoFamigliaDocumento	mTipoFamigliaDocumento;
		TipologiaDocumento	mTipoDocumento;
		bool				mValorizzaProdottoFinito;
        bool                mNonStampa;
        TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneProdottoFinito;
		/// <summary>
		/// Serialized with the entity but not mapped to a Column. Change detection in the setter
		/// uses TempTable's != operator.
		/// </summary>
		TempTable			mRigheLegami;
		TempTable			mRigheFasi;
		/// <summary>
		/// Not copied by either parameter method, so it must be set directly.
		/// </summary>
		bool				mEsplodiFasiInterne;
        #endregion

        #region [  Constructor  ]

        /// <summary>
        /// Adds no initialization of its own. Every field starts at its language default: false, 0,
        /// null, and DateTime.MinValue for DataElaborazione.
        /// </summary>
        public EsplosioneDistintaBaseEntityBase() : base()
        {
        }

		#endregion [  Constructor  ]

		#region [  Properties  ]

		[DataMember]
		public virtual TipoDistintaBase TipoDistintaBase { get { return mTipoDistintaBase; } private set { } }

		/// <summary>
		/// Required and limited to 50 characters. SetProdottoFinito does not assign it; it sets
		/// only the neutral code below.
		/// </summary>
		[DataMember]
		[Column(Name = "ProdottoFinito")]
		[StringLen(50)]
		[Required(Title = "Prodotto Finito")]
		public string ProdottoFinito { get { return mProdottoFinito; } set { if (mProdottoFinito != value) { RaiseNotifyPropertyChanging("ProdottoFinito"); mProdottoFinito = value; RaiseNotifyPropertyChanged("ProdottoFinito"); } } }

		/// <summary>
		/// Filled from DistintaBaseInfo.DistintaNeutra by SetProdottoFinito when the info is valid.
		/// </summary>
		[DataMember]
		[Column(Name = "ProdottoFinitoNeutra")]
		[StringLen(50)]
		public string ProdottoFinitoNeutra { get { return mProdottoFinitoNeutra; } set { if (mProdottoFinitoNeutra != value) { RaiseNotifyPropertyChanging("ProdottoFinitoNeutra"); mProdottoFinitoNeutra = value; RaiseNotifyPropertyChanged("ProdottoFinitoNeutra"); } } }

		[DataMember]
		[Column(Name = "IdRevisione")]
		public int IdRevisione { get { return mIdRevisione; } set { if (mIdRevisione != value) { RaiseNotifyPropertyChanging("IdRevisione"); mIdRevisione = value; RaiseNotifyPropertyChanged("IdRevisione"); } } }

		[DataMember]
		[Column(Name = "IdConfigurazione")]
		public int IdConfigurazione { get { return mIdConfigurazione; } set { if (mIdConfigurazione != value) { RaiseNotifyPropertyChanging("IdConfigurazione"); mIdConfigurazione = value; RaiseNotifyPropertyChanged("IdConfigurazione"); } } }

		[DataMember]
		[Column(Name = "UnitaMisura")]
		[Required(Title = "Unità di Misura")]
		public string UnitaMisura { get { return mUnitaMisura; } set { if (mUnitaMisura != value) { RaiseNotifyPropertyChanging("UnitaMisura"); mUnitaMisura = value; RaiseNotifyPropertyChanged("UnitaMisura"); } } }

		/// <summary>
		/// Required for validation. SetProdottoFinito resets it to 1 on every valid load,
		/// overwriting any quantity entered earlier.
		/// </summary>
		[DataMember]
		[Column(Name = "Quantita")]
		[Required(Title = "Quantità")]
		public decimal Quantita { get { return mQuantita; } set { if (mQuantita != value) { RaiseNotifyPropertyChanging("Quantita"); mQuantita = value; RaiseNotifyPropertyChanged("Quantita"); } } }

		[DataMember]
		[Column(Name = "Note")]
		public bool Note { get { return mNote; } set { if (mNote != value) { RaiseNotifyPropertyChanging("Note"); mNote = value; RaiseNotifyPropertyChanged("Note"); } } }

		[DataMember]
		[Column(Name = "ConsideraDateValidita")]
		public bool ConsideraDateValidita { get { return mConsideraDateValidita; } set { if (mConsideraDateValidita != value) { RaiseNotifyPropertyChanging("ConsideraDateValidita"); mConsideraDateValidita = value; RaiseNotifyPropertyChanged("ConsideraDateValidita"); } } }

		/// <summary>
		/// Defaults to DateTime.MinValue until assigned, because no constructor sets it.
		/// </summary>
		[DataMember]
		[Column(Name = "DataElaborazione")]
		public DateTime DataElaborazione { get { return mDataElaborazione; } set { if (mDataElaborazione != value) { RaiseNotifyPropertyChanging("DataElaborazione"); mDataElaborazione = value; RaiseNotifyPropertyChanged("DataElaborazione"); } } }

		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }

		[DataMember]
		[Column(Name = "TipoFamigliaDocumento")]
		public TipoFamigliaDocumento TipoFamigliaDocumento { get { return mTipoFamigliaDocumento; } set { if (mTipoFamigliaDocumento != value) { RaiseNotifyPropertyChanging("TipoFamigliaDocumento"); mTipoFamigliaDocumento = value; RaiseNotifyPropertyChanged("TipoFamigliaDocumento"); } } }

		[DataMember]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento { get { return mTipoDocumento; } set { if (mTipoDocumento != value) { RaiseNotifyPropertyChanging("TipoDocumento"); mTipoDocumento = value; RaiseNotifyPropertyChanged("TipoDocumento"); } } }

		[DataMember]
		[Column(Name = "ValorizzaProdottoFinito")]
		public bool ValorizzaProdottoFinito { get { return mValorizzaProdottoFinito; } set { if (mValorizzaProdottoFinito != value) { RaiseNotifyPropertyChanging("ValorizzaProdottoFinito"); mValorizzaProdottoFinito = value; RaiseNotifyPropertyChanged("ValorizzaProdottoFinito"); } } }

		/// <summary>
		/// Carries no Column attribute, unlike most flags here. The derived parameter methods map
		/// it to NonStampaElementiDistintaBase.
		/// </summary>
		[DataMember]
        public bool NonStampa { get { return mNonStampa; } set { if (mNonStampa != value) { RaiseNotifyPropertyChanging("NonStampa"); mNonStampa = value; RaiseNotifyPropertyChanged("NonStampa"); } } }

		[DataMember]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito { get { return mTipoValorizzazioneProdottoFinito; } set { if (mTipoValorizzazioneProdottoFinito != value) { RaiseNotifyPropertyChanging("TipoValorizzazioneProdottoFinito"); mTipoValorizzazioneProdottoFinito = value; RaiseNotifyPropertyChanged("TipoValorizzazioneProdottoFinito"); } } }

		[DataMember]
		public TempTable RigheLegami { get { return mRigheLegami; } set { if (mRigheLegami != value) { RaiseNotifyPropertyChanging("RigheLegami"); mRigheLegami = value; RaiseNotifyPropertyChanged("RigheLegami"); } } }

		[DataMember]
		public TempTable RigheFasi { get { return mRigheFasi; } set { if (mRigheFasi != value) { RaiseNotifyPropertyChanging("RigheFasi"); mRigheFasi = value; RaiseNotifyPropertyChanged("RigheFasi"); } } }

		[DataMember]
		[Column(Name = "EsplodiFasiInterne")]
		public bool EsplodiFasiInterne { get { return mEsplodiFasiInterne; } set { if (mEsplodiFasiInterne != value) { RaiseNotifyPropertyChanging("EsplodiFasiInterne"); mEsplodiFasiInterne = value; RaiseNotifyPropertyChanged("EsplodiFasiInterne"); } } }


		/// <summary>
		/// This and the two auto-properties below raise no change notifications when assigned,
		/// unlike the field-backed properties above.
		/// </summary>
		[DataMember]
		public RigaDocumentoEsplosioneDistintaBaseParamEntity RigaDocumentoEsplosioneDistinta { get; set; }

		/// <summary>
		/// Read by the derived OnIsValid: when true, IdRevisione must be non-zero.
		/// </summary>
		[DataMember]
		public bool GestioneRevisioni { get; set; }

		[DataMember]
		public EsplosioneDistintaBaseParamEntity EsplosioneDistintaBaseParamEntity { get; set; }
		#endregion [  Properties  ]

		#region [  Methods  ]

		/// <summary>
		/// Copies only the two options common to every explosion type. Overrides call this first
		/// and then copy their own options.
		/// </summary>
		public virtual void AssegnaParametriEsplosione(ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
		{
			Note = parametriEsplosioneDistintaBase.Note;
			ConsideraDateValidita = parametriEsplosioneDistintaBase.ConsideraDateValidita;
		}
		/// <summary>
		/// Writes back the same two options that AssegnaParametriEsplosione reads, keeping the
		/// round trip symmetric.
		/// </summary>
		public virtual void AggiornaParametriEsplosione(ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
		{
			parametriEsplosioneDistintaBase.Note = Note;
			parametriEsplosioneDistintaBase.ConsideraDateValidita = ConsideraDateValidita;
		}

        /// <summary>
        /// When the info is valid, loads the neutral product code, unit of measure, revision and
        /// valuation type, and sets the quantity to 1. When it is invalid, the entity is left
        /// untouched. A null argument throws on the IsValid check.
        /// </summary>
        public virtual void SetProdottoFinito(DistintaBaseInfo distintaBaseInfo)
        {
            // Include a caricamento finito, copre anche il caso di carico da oggetto esplosione semplice
            if(distintaBaseInfo.IsValid)
            { 
                ProdottoFinitoNeutra = distintaBaseInfo.DistintaNeutra;
                UnitaMisura = distintaBaseInfo.UnitaMisura;
                // A fixed quantity of 1 replaces any earlier value. For example, a quantity of 5
                // becomes 1 after a valid load, and only changed values raise notifications.
                Quantita = 1;
                IdRevisione = distintaBaseInfo.IdRevisione;
                TipoValorizzazioneProdottoFinito = distintaBaseInfo.TipoValorizzazioneProdottoFinito;
            }
        }

        #endregion
    }

    #endregion
}
