/*
 * Declares a data-only row type that extends RigaAnalisiFabbisognoBase with 78 serializable
 * values, each kept in a private field and exposed through a property built on the same pattern.
 * Every setter compares the incoming value with the stored one. Only when they differ does it call
 * RaiseNotifyPropertyChanging with the property name, store the value, and then call
 * RaiseNotifyPropertyChanged with the same name; both methods are defined outside this class. Each
 * property carries DataMember, so DataContractSerializer reads and writes it under the entity
 * namespace set on the class, and each also carries a Column attribute whose name often differs
 * from the property name. The class has no constructor, methods or validation, so any value of
 * each type is accepted, and a new instance holds zero, null, false, DateTime.MinValue or the zero
 * enum value in every field.
 */
using System;

using NumeriProduzione = Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

using CommonEntity;

namespace Pellarex.Produzione
{
    /// <summary>
    /// RigaStruttureDistinteBaseAnalisiFabbisogni
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaStruttureDistinteBaseAnalisiFabbisogni : RigaAnalisiFabbisognoBase
    {
        /// <summary>
        /// Backing fields are private and in this class are written only by their own property
        /// setters, so every change made through the public surface passes the equality check and
        /// both notification calls; assigning a field directly inside the class would skip both
        /// calls.
        /// </summary>
        private int mNumeroDistinta;
        /// <summary>
        /// String fields start as null. The setters compare with the string operator, which tests
        /// content, so assigning an equal string held in a different instance raises nothing and
        /// keeps the old reference.
        /// </summary>
        private String mDistintaBase;
        private int mLivello;
        private int mIdDistintaPadre;
        private String mCodicePadre;
        private int mIdRevisione;
        private int mIdConfigurazione;
        private int mIdRiga;
        private int mSequenza;
        private int mIdDistintaFiglio;
        private String mCodiceFiglio;
        private String mDescrizione;
        /// <summary>
        /// Enum fields start at underlying value 0, whether or not the enum defines a member with
        /// that value.
        /// </summary>
        private NumeriProduzione.TipoRigaLegameDistintaBase mTipoFiglio;
        private String mUnitaMisura;
        private String mUnitaMisuraBase;
        /// <summary>
        /// Quantity fields are decimal and no rounding is applied anywhere in this class. The
        /// setters compare by numeric value, so 2.5m and 2.50m count as the same.
        /// </summary>
        private decimal mQuantitaTotale;
        private decimal mQuantitaTotaleBase;
        private decimal mQuantitaUnitaria;
        private decimal mQuantitaUnitariaBase;
        private decimal mPercentualeSfrido;
        private String mDepositoProvenienza;
        private int mIdDistintaSemilavorato;
        private int mIdRevisioneSemilavorato;
        private int mIdRevisioneFineValidita;
        /// <summary>
        /// DateTime fields hold DateTime.MinValue until assigned, so a reader cannot tell an unset
        /// date from one explicitly set to that value.
        /// </summary>
        private DateTime mDataInizioValidita;
        private DateTime mDataFineValidita;
        /// <summary>
        /// Boolean fields default to false, and nothing in this class links one flag to another.
        /// </summary>
        private bool mStopEsplosione;
        private bool mStopEsplosionePadre;
        private int mOrdId;
        private String mCodPadreKey;
        private String mCodFiglioKey;
        private NumeriProduzione.TipoProvenienza mProvenienza;
        private NumeriProduzione.TipologiaDocumento mTipoImpegno;
        private int mIdDocImpegno;
        private int mIdRigaImpegno;
        private int mIdAnagraficaOrigine;
        private String mRagioneSocialeOrigine;
        private String mNumeroDocumentoOrigine;
        private DateTime mDataDocumentoOrigine;
        private DateTime mDataPresuntaConsegnaOrigine;
        private int mIdAnagraficaFornitore;
        private String mRagioneSocialeFornitore;
        private DateTime mDataPresuntaConsegna;
        private DateTime mDataInizioApprovvigionamento;
        private bool mGestitoLotti;
        private bool mGestitoMatricole;
        private bool mLottiAutomatici;
        private bool mMatricoleAutomatiche;
        private bool mLottoCaricoAutomatico;
        private bool mLottoScaricoAutomatico;
        private bool mMatricoleCaricoAutomatico;
        private bool mMatricoleScaricoAutomatico;
        private bool mGeneraCodiceLottoPreSalvataggio;
        private bool mGeneraCodiceMatricolaPreSalvataggio;
        private bool mGestitoVarianti;
        /// <summary>
        /// The three lead time decimals are stored separately and never combined here, whatever
        /// mMoltiplicaLeadTimeQta holds.
        /// </summary>
        private decimal mLeadTime;
        private decimal mCorrezioneLeadTime;
        private decimal mLeadTimeAttrezzaggio;
        private bool mMoltiplicaLeadTimeQta;
        /// <summary>
        /// The three TipoFabbisogno fields share one enum type but are independent; no setter
        /// touches more than its own field.
        /// </summary>
        private NumeriProduzione.TipoFabbisogno mTipoFabbisongoProduzione;
        private NumeriProduzione.TipoFabbisogno mTipoFabbisongoAcquisti;
        private NumeriProduzione.TipoFabbisogno mTipoFabbisongoTerzisti;
        private decimal mQtaLottoStandardProduzione;
        private decimal mQtaLottoStandardTerzisti;
        private decimal mQtaLottoStandardAcquisto;
        private decimal mScortaMinima;
        private decimal mScortaMassima;
        private decimal mLottoRiordino;
        private NumeriProduzione.TipoApprovvigionamentoSottoscorta mCriterioApprovigionamento;
        private String mCausaleAnalitica;
        private String mCommessa;
        private String mSottoCommessa;
        private String mCentroDiCosto;
        private String mSottoCentroDiCosto;
        /// <summary>
        /// The four closing fields follow the same rules as the rest: int fields start at 0, and
        /// mCodiceFase starts as null.
        /// </summary>
        private int mIdDistintaFase;
        private int mIdRigaFase;
        private int mSequenzaFase;
        private String mCodiceFase;

        /// <summary>
        /// The column name NrDistinta differs from the property name, while the notification passes
        /// "NumeroDistinta". Code that matches change events and code that matches columns must
        /// therefore use different strings for the same value. With no Order set,
        /// DataContractSerializer writes the members in alphabetical order of their names, after
        /// the base class members, not in the order declared here.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrDistinta")]
        public int NumeroDistinta { get { return mNumeroDistinta; } set { if (mNumeroDistinta != value) { RaiseNotifyPropertyChanging("NumeroDistinta"); mNumeroDistinta = value; RaiseNotifyPropertyChanged("NumeroDistinta"); } } }

        /// <summary>
        /// Setting null when the field is already null does nothing. Setting the empty string over
        /// null raises both notifications, because null and empty compare as different. During
        /// deserialization DataContractSerializer assigns through this setter, so incoming values
        /// that differ from the defaults also raise notifications.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDistinta")]
        public String DistintaBase { get { return mDistintaBase; } set { if (mDistintaBase != value) { RaiseNotifyPropertyChanging("DistintaBase"); mDistintaBase = value; RaiseNotifyPropertyChanged("DistintaBase"); } } }

        /// <summary>
        /// The call order matters to listeners: the changing call runs while the old value is still
        /// stored, and the changed call runs after the new value is in place.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Livello")]
        public int Livello { get { return mLivello; } set { if (mLivello != value) { RaiseNotifyPropertyChanging("Livello"); mLivello = value; RaiseNotifyPropertyChanged("Livello"); } } }

        /// <summary>
        /// This is a plain int comparison. Assigning 42 when the field holds 42 returns with no
        /// calls, while moving from 42 to 43 fires both notifications once each.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDistintaPadre")]
        public int IdDistintaPadre { get { return mIdDistintaPadre; } set { if (mIdDistintaPadre != value) { RaiseNotifyPropertyChanging("IdDistintaPadre"); mIdDistintaPadre = value; RaiseNotifyPropertyChanged("IdDistintaPadre"); } } }

        /// <summary>
        /// Maps to column CodPadre. Content is compared, not reference, so an equal code in a new
        /// string instance is not a change.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPadre")]
        public String CodicePadre { get { return mCodicePadre; } set { if (mCodicePadre != value) { RaiseNotifyPropertyChanging("CodicePadre"); mCodicePadre = value; RaiseNotifyPropertyChanged("CodicePadre"); } } }

        /// <summary>
        /// Stored as given with no check against IdDistintaPadre or any other identifier in the
        /// row.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRevisione")]
        public int IdRevisione { get { return mIdRevisione; } set { if (mIdRevisione != value) { RaiseNotifyPropertyChanging("IdRevisione"); mIdRevisione = value; RaiseNotifyPropertyChanged("IdRevisione"); } } }

        /// <summary>
        /// The column and property names are identical here, unlike NumeroDistinta or DistintaBase.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdConfigurazione")]
        public int IdConfigurazione { get { return mIdConfigurazione; } set { if (mIdConfigurazione != value) { RaiseNotifyPropertyChanging("IdConfigurazione"); mIdConfigurazione = value; RaiseNotifyPropertyChanged("IdConfigurazione"); } } }

        /// <summary>
        /// Nothing in this class keeps IdRiga unique across rows or consistent with IdDistintaPadre
        /// or IdDistintaFiglio.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
        public int IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }

        /// <summary>
        /// No ordering is enforced. Any int, including a negative value or one repeated in another
        /// row, is stored as given.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Sequenza")]
        public int Sequenza { get { return mSequenza; } set { if (mSequenza != value) { RaiseNotifyPropertyChanging("Sequenza"); mSequenza = value; RaiseNotifyPropertyChanged("Sequenza"); } } }

        /// <summary>
        /// IdDistintaFiglio and IdDistintaPadre are separate fields; setting one leaves the other
        /// as it was.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDistintaFiglio")]
        public int IdDistintaFiglio { get { return mIdDistintaFiglio; } set { if (mIdDistintaFiglio != value) { RaiseNotifyPropertyChanging("IdDistintaFiglio"); mIdDistintaFiglio = value; RaiseNotifyPropertyChanged("IdDistintaFiglio"); } } }

        /// <summary>
        /// Maps to column CodFiglio, while notifications use "CodiceFiglio".
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodFiglio")]
        public String CodiceFiglio { get { return mCodiceFiglio; } set { if (mCodiceFiglio != value) { RaiseNotifyPropertyChanging("CodiceFiglio"); mCodiceFiglio = value; RaiseNotifyPropertyChanged("CodiceFiglio"); } } }

        /// <summary>
        /// A change here raises notifications only for "Descrizione"; no other property is
        /// affected.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Descrizione")]
        public String Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

        /// <summary>
        /// The enum comparison uses the underlying value. An integer cast to
        /// TipoRigaLegameDistintaBase outside its defined members is accepted, stored and notified
        /// like any other change.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoFiglio")]
        public NumeriProduzione.TipoRigaLegameDistintaBase TipoFiglio { get { return mTipoFiglio; } set { if (mTipoFiglio != value) { RaiseNotifyPropertyChanging("TipoFiglio"); mTipoFiglio = value; RaiseNotifyPropertyChanged("TipoFiglio"); } } }

        /// <summary>
        /// Maps to column CodUnMis. No conversion to or from UnitaMisuraBase happens here.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodUnMis")]
        public String UnitaMisura { get { return mUnitaMisura; } set { if (mUnitaMisura != value) { RaiseNotifyPropertyChanging("UnitaMisura"); mUnitaMisura = value; RaiseNotifyPropertyChanged("UnitaMisura"); } } }

        /// <summary>
        /// UnitaMisuraBase is independent of UnitaMisura; nothing keeps the two consistent.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodUnMisBase")]
        public String UnitaMisuraBase { get { return mUnitaMisuraBase; } set { if (mUnitaMisuraBase != value) { RaiseNotifyPropertyChanging("UnitaMisuraBase"); mUnitaMisuraBase = value; RaiseNotifyPropertyChanged("UnitaMisuraBase"); } } }

        /// <summary>
        /// Changing QuantitaTotale does not recompute QuantitaTotaleBase, QuantitaUnitaria or
        /// QuantitaUnitariaBase. Any related value must be assigned by the caller, and each
        /// assignment notifies only its own name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaTotale")]
        public decimal QuantitaTotale { get { return mQuantitaTotale; } set { if (mQuantitaTotale != value) { RaiseNotifyPropertyChanging("QuantitaTotale"); mQuantitaTotale = value; RaiseNotifyPropertyChanged("QuantitaTotale"); } } }

        /// <summary>
        /// Because decimal equality ignores scale, assigning 10.00m when the field holds 10m
        /// returns early. The stored value keeps its old scale and still formats as "10", not
        /// "10.00".
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaTotaleBase")]
        public decimal QuantitaTotaleBase { get { return mQuantitaTotaleBase; } set { if (mQuantitaTotaleBase != value) { RaiseNotifyPropertyChanging("QuantitaTotaleBase"); mQuantitaTotaleBase = value; RaiseNotifyPropertyChanged("QuantitaTotaleBase"); } } }

        /// <summary>
        /// Zero is a valid stored value. This class performs no division, so a zero here raises
        /// nothing beyond the usual change notification.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaUnitaria")]
        public decimal QuantitaUnitaria { get { return mQuantitaUnitaria; } set { if (mQuantitaUnitaria != value) { RaiseNotifyPropertyChanging("QuantitaUnitaria"); mQuantitaUnitaria = value; RaiseNotifyPropertyChanged("QuantitaUnitaria"); } } }

        /// <summary>
        /// Maps to column QtaUnitariaBase. Like every other quantity it is set independently.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaUnitariaBase")]
        public decimal QuantitaUnitariaBase { get { return mQuantitaUnitariaBase; } set { if (mQuantitaUnitariaBase != value) { RaiseNotifyPropertyChanging("QuantitaUnitariaBase"); mQuantitaUnitariaBase = value; RaiseNotifyPropertyChanged("QuantitaUnitariaBase"); } } }

        /// <summary>
        /// Stored as given with no range check, so negative values are kept as well.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "PercentualeSfrido")]
        public decimal PercentualeSfrido { get { return mPercentualeSfrido; } set { if (mPercentualeSfrido != value) { RaiseNotifyPropertyChanging("PercentualeSfrido"); mPercentualeSfrido = value; RaiseNotifyPropertyChanged("PercentualeSfrido"); } } }

        /// <summary>
        /// Maps to column CodDepProvenienza; notifications use "DepositoProvenienza".
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDepProvenienza")]
        public String DepositoProvenienza { get { return mDepositoProvenienza; } set { if (mDepositoProvenienza != value) { RaiseNotifyPropertyChanging("DepositoProvenienza"); mDepositoProvenienza = value; RaiseNotifyPropertyChanged("DepositoProvenienza"); } } }

        /// <summary>
        /// Maps to column IdDistintaSL, so the column name is shorter than the property name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDistintaSL")]
        public int IdDistintaSemilavorato { get { return mIdDistintaSemilavorato; } set { if (mIdDistintaSemilavorato != value) { RaiseNotifyPropertyChanging("IdDistintaSemilavorato"); mIdDistintaSemilavorato = value; RaiseNotifyPropertyChanged("IdDistintaSemilavorato"); } } }

        /// <summary>
        /// Maps to column IdRevisioneSL. It is not tied to IdRevisione or IdRevisioneFineValidita.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRevisioneSL")]
        public int IdRevisioneSemilavorato { get { return mIdRevisioneSemilavorato; } set { if (mIdRevisioneSemilavorato != value) { RaiseNotifyPropertyChanging("IdRevisioneSemilavorato"); mIdRevisioneSemilavorato = value; RaiseNotifyPropertyChanged("IdRevisioneSemilavorato"); } } }

        /// <summary>
        /// An int stored independently, with no comparison against IdRevisione.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRevisioneFineValidita")]
        public int IdRevisioneFineValidita { get { return mIdRevisioneFineValidita; } set { if (mIdRevisioneFineValidita != value) { RaiseNotifyPropertyChanging("IdRevisioneFineValidita"); mIdRevisioneFineValidita = value; RaiseNotifyPropertyChanged("IdRevisioneFineValidita"); } } }

        /// <summary>
        /// No check ties DataInizioValidita to DataFineValidita, so an end earlier than the start
        /// is stored. DateTime comparison uses ticks only, so setting the same instant with a
        /// different Kind raises nothing and keeps the old Kind.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita { get { return mDataInizioValidita; } set { if (mDataInizioValidita != value) { RaiseNotifyPropertyChanging("DataInizioValidita"); mDataInizioValidita = value; RaiseNotifyPropertyChanged("DataInizioValidita"); } } }

        /// <summary>
        /// An unassigned end date stays at DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataFineValidita")]
        public DateTime DataFineValidita { get { return mDataFineValidita; } set { if (mDataFineValidita != value) { RaiseNotifyPropertyChanging("DataFineValidita"); mDataFineValidita = value; RaiseNotifyPropertyChanged("DataFineValidita"); } } }

        /// <summary>
        /// StopEsplosione and StopEsplosionePadre are independent; setting one never changes the
        /// other.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "StopEsplosione")]
        public bool StopEsplosione { get { return mStopEsplosione; } set { if (mStopEsplosione != value) { RaiseNotifyPropertyChanging("StopEsplosione"); mStopEsplosione = value; RaiseNotifyPropertyChanged("StopEsplosione"); } } }

        /// <summary>
        /// Stored and notified like any other flag; nothing here reads it to decide anything.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "StopEsplosionePadre")]
        public bool StopEsplosionePadre { get { return mStopEsplosionePadre; } set { if (mStopEsplosionePadre != value) { RaiseNotifyPropertyChanging("StopEsplosionePadre"); mStopEsplosionePadre = value; RaiseNotifyPropertyChanged("StopEsplosionePadre"); } } }

        /// <summary>
        /// Column and property share the name OrdId.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "OrdId")]
        public int OrdId { get { return mOrdId; } set { if (mOrdId != value) { RaiseNotifyPropertyChanging("OrdId"); mOrdId = value; RaiseNotifyPropertyChanged("OrdId"); } } }

        /// <summary>
        /// CodPadreKey is a separate field from CodicePadre, and assigning one leaves the other
        /// unchanged.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodPadreKey")]
        public String CodPadreKey { get { return mCodPadreKey; } set { if (mCodPadreKey != value) { RaiseNotifyPropertyChanging("CodPadreKey"); mCodPadreKey = value; RaiseNotifyPropertyChanged("CodPadreKey"); } } }

        /// <summary>
        /// Likewise, CodFiglioKey is kept apart from CodiceFiglio with no synchronisation.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodFiglioKey")]
        public String CodFiglioKey { get { return mCodFiglioKey; } set { if (mCodFiglioKey != value) { RaiseNotifyPropertyChanging("CodFiglioKey"); mCodFiglioKey = value; RaiseNotifyPropertyChanged("CodFiglioKey"); } } }

        /// <summary>
        /// An enum of type TipoProvenienza compared by underlying value. Undefined values are
        /// accepted.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Provenienza")]
        public NumeriProduzione.TipoProvenienza Provenienza { get { return mProvenienza; } set { if (mProvenienza != value) { RaiseNotifyPropertyChanging("Provenienza"); mProvenienza = value; RaiseNotifyPropertyChanged("Provenienza"); } } }

        /// <summary>
        /// The property type is TipologiaDocumento, even though the property is named TipoImpegno.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoImpegno")]
        public NumeriProduzione.TipologiaDocumento TipoImpegno { get { return mTipoImpegno; } set { if (mTipoImpegno != value) { RaiseNotifyPropertyChanging("TipoImpegno"); mTipoImpegno = value; RaiseNotifyPropertyChanged("TipoImpegno"); } } }

        /// <summary>
        /// Stored with no check that it matches TipoImpegno or IdRigaImpegno.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDocImpegno")]
        public int IdDocImpegno { get { return mIdDocImpegno; } set { if (mIdDocImpegno != value) { RaiseNotifyPropertyChanging("IdDocImpegno"); mIdDocImpegno = value; RaiseNotifyPropertyChanged("IdDocImpegno"); } } }

        /// <summary>
        /// The default 0 is indistinguishable from an explicitly assigned 0.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRigaImpegno")]
        public int IdRigaImpegno { get { return mIdRigaImpegno; } set { if (mIdRigaImpegno != value) { RaiseNotifyPropertyChanging("IdRigaImpegno"); mIdRigaImpegno = value; RaiseNotifyPropertyChanged("IdRigaImpegno"); } } }

        /// <summary>
        /// IdAnagraficaOrigine and RagioneSocialeOrigine are set separately; changing the
        /// identifier does not refresh the name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAnagraficaOrigine")]
        public int IdAnagraficaOrigine { get { return mIdAnagraficaOrigine; } set { if (mIdAnagraficaOrigine != value) { RaiseNotifyPropertyChanging("IdAnagraficaOrigine"); mIdAnagraficaOrigine = value; RaiseNotifyPropertyChanged("IdAnagraficaOrigine"); } } }

        /// <summary>
        /// Maps to a column of the same name. Null and empty strings are both accepted.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSocialeOrigine")]
        public String RagioneSocialeOrigine { get { return mRagioneSocialeOrigine; } set { if (mRagioneSocialeOrigine != value) { RaiseNotifyPropertyChanging("RagioneSocialeOrigine"); mRagioneSocialeOrigine = value; RaiseNotifyPropertyChanged("RagioneSocialeOrigine"); } } }

        /// <summary>
        /// This is a String, not an int, so leading zeros or other text are kept exactly as
        /// assigned.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroDocumentoOrigine")]
        public String NumeroDocumentoOrigine { get { return mNumeroDocumentoOrigine; } set { if (mNumeroDocumentoOrigine != value) { RaiseNotifyPropertyChanging("NumeroDocumentoOrigine"); mNumeroDocumentoOrigine = value; RaiseNotifyPropertyChanged("NumeroDocumentoOrigine"); } } }

        /// <summary>
        /// Defaults to DateTime.MinValue when not assigned.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataDocumentoOrigine")]
        public DateTime DataDocumentoOrigine { get { return mDataDocumentoOrigine; } set { if (mDataDocumentoOrigine != value) { RaiseNotifyPropertyChanging("DataDocumentoOrigine"); mDataDocumentoOrigine = value; RaiseNotifyPropertyChanged("DataDocumentoOrigine"); } } }

        /// <summary>
        /// Independent of DataPresuntaConsegna; each date notifies only under its own name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataPresuntaConsegnaOrigine")]
        public DateTime DataPresuntaConsegnaOrigine { get { return mDataPresuntaConsegnaOrigine; } set { if (mDataPresuntaConsegnaOrigine != value) { RaiseNotifyPropertyChanging("DataPresuntaConsegnaOrigine"); mDataPresuntaConsegnaOrigine = value; RaiseNotifyPropertyChanged("DataPresuntaConsegnaOrigine"); } } }

        /// <summary>
        /// IdAnagraficaFornitore is independent of IdAnagraficaOrigine, and the two may hold the
        /// same value or different ones.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAnagraficaFornitore")]
        public int IdAnagraficaFornitore { get { return mIdAnagraficaFornitore; } set { if (mIdAnagraficaFornitore != value) { RaiseNotifyPropertyChanging("IdAnagraficaFornitore"); mIdAnagraficaFornitore = value; RaiseNotifyPropertyChanged("IdAnagraficaFornitore"); } } }

        /// <summary>
        /// Not refreshed when IdAnagraficaFornitore changes.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSocialeFornitore")]
        public String RagioneSocialeFornitore { get { return mRagioneSocialeFornitore; } set { if (mRagioneSocialeFornitore != value) { RaiseNotifyPropertyChanging("RagioneSocialeFornitore"); mRagioneSocialeFornitore = value; RaiseNotifyPropertyChanged("RagioneSocialeFornitore"); } } }

        /// <summary>
        /// No order between DataInizioApprovvigionamento and DataPresuntaConsegna is checked here.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataPresuntaConsegna")]
        public DateTime DataPresuntaConsegna { get { return mDataPresuntaConsegna; } set { if (mDataPresuntaConsegna != value) { RaiseNotifyPropertyChanging("DataPresuntaConsegna"); mDataPresuntaConsegna = value; RaiseNotifyPropertyChanged("DataPresuntaConsegna"); } } }

        /// <summary>
        /// A start date later than DataPresuntaConsegna is stored as given.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataInizioApprovvigionamento")]
        public DateTime DataInizioApprovvigionamento { get { return mDataInizioApprovvigionamento; } set { if (mDataInizioApprovvigionamento != value) { RaiseNotifyPropertyChanging("DataInizioApprovvigionamento"); mDataInizioApprovvigionamento = value; RaiseNotifyPropertyChanged("DataInizioApprovvigionamento"); } } }

        /// <summary>
        /// Flag combinations are not validated; for example, LottiAutomatici may be true while
        /// GestitoLotti is false.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "GestitoLotti")]
        public bool GestitoLotti { get { return mGestitoLotti; } set { if (mGestitoLotti != value) { RaiseNotifyPropertyChanging("GestitoLotti"); mGestitoLotti = value; RaiseNotifyPropertyChanged("GestitoLotti"); } } }

        /// <summary>
        /// Independent of GestitoLotti.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole { get { return mGestitoMatricole; } set { if (mGestitoMatricole != value) { RaiseNotifyPropertyChanging("GestitoMatricole"); mGestitoMatricole = value; RaiseNotifyPropertyChanged("GestitoMatricole"); } } }

        /// <summary>
        /// Setting true when the field already holds true returns with no calls.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici { get { return mLottiAutomatici; } set { if (mLottiAutomatici != value) { RaiseNotifyPropertyChanging("LottiAutomatici"); mLottiAutomatici = value; RaiseNotifyPropertyChanged("LottiAutomatici"); } } }

        /// <summary>
        /// Stored alone; MatricoleCaricoAutomatico and MatricoleScaricoAutomatico are not derived
        /// from it.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche { get { return mMatricoleAutomatiche; } set { if (mMatricoleAutomatiche != value) { RaiseNotifyPropertyChanging("MatricoleAutomatiche"); mMatricoleAutomatiche = value; RaiseNotifyPropertyChanged("MatricoleAutomatiche"); } } }

        /// <summary>
        /// LottoCaricoAutomatico and LottoScaricoAutomatico are separate flags and may differ.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "LottoCaricoAutomatico")]
        public bool LottoCaricoAutomatico { get { return mLottoCaricoAutomatico; } set { if (mLottoCaricoAutomatico != value) { RaiseNotifyPropertyChanging("LottoCaricoAutomatico"); mLottoCaricoAutomatico = value; RaiseNotifyPropertyChanged("LottoCaricoAutomatico"); } } }

        /// <summary>
        /// Stored and notified like any other flag.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "LottoScaricoAutomatico")]
        public bool LottoScaricoAutomatico { get { return mLottoScaricoAutomatico; } set { if (mLottoScaricoAutomatico != value) { RaiseNotifyPropertyChanging("LottoScaricoAutomatico"); mLottoScaricoAutomatico = value; RaiseNotifyPropertyChanged("LottoScaricoAutomatico"); } } }

        /// <summary>
        /// The column name MatricoleCaricoAutomatico matches the property name exactly.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico { get { return mMatricoleCaricoAutomatico; } set { if (mMatricoleCaricoAutomatico != value) { RaiseNotifyPropertyChanging("MatricoleCaricoAutomatico"); mMatricoleCaricoAutomatico = value; RaiseNotifyPropertyChanged("MatricoleCaricoAutomatico"); } } }

        /// <summary>
        /// Set independently of MatricoleCaricoAutomatico.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico { get { return mMatricoleScaricoAutomatico; } set { if (mMatricoleScaricoAutomatico != value) { RaiseNotifyPropertyChanging("MatricoleScaricoAutomatico"); mMatricoleScaricoAutomatico = value; RaiseNotifyPropertyChanged("MatricoleScaricoAutomatico"); } } }

        /// <summary>
        /// Only stored here; no code in this class generates any code value.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio { get { return mGeneraCodiceLottoPreSalvataggio; } set { if (mGeneraCodiceLottoPreSalvataggio != value) { RaiseNotifyPropertyChanging("GeneraCodiceLottoPreSalvataggio"); mGeneraCodiceLottoPreSalvataggio = value; RaiseNotifyPropertyChanged("GeneraCodiceLottoPreSalvataggio"); } } }

        /// <summary>
        /// Independent of GeneraCodiceLottoPreSalvataggio.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio { get { return mGeneraCodiceMatricolaPreSalvataggio; } set { if (mGeneraCodiceMatricolaPreSalvataggio != value) { RaiseNotifyPropertyChanging("GeneraCodiceMatricolaPreSalvataggio"); mGeneraCodiceMatricolaPreSalvataggio = value; RaiseNotifyPropertyChanged("GeneraCodiceMatricolaPreSalvataggio"); } } }

        /// <summary>
        /// Stored like any other flag; no other field depends on it in this class.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti { get { return mGestitoVarianti; } set { if (mGestitoVarianti != value) { RaiseNotifyPropertyChanging("GestitoVarianti"); mGestitoVarianti = value; RaiseNotifyPropertyChanged("GestitoVarianti"); } } }

        /// <summary>
        /// LeadTime is a decimal with no unit conversion or range check, so negative values are
        /// kept.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "LeadTime")]
        public decimal LeadTime { get { return mLeadTime; } set { if (mLeadTime != value) { RaiseNotifyPropertyChanging("LeadTime"); mLeadTime = value; RaiseNotifyPropertyChanged("LeadTime"); } } }

        /// <summary>
        /// Not added to LeadTime here; each value is read separately.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CorrezioneLeadTime")]
        public decimal CorrezioneLeadTime { get { return mCorrezioneLeadTime; } set { if (mCorrezioneLeadTime != value) { RaiseNotifyPropertyChanging("CorrezioneLeadTime"); mCorrezioneLeadTime = value; RaiseNotifyPropertyChanged("CorrezioneLeadTime"); } } }

        /// <summary>
        /// Stored independently of LeadTime and CorrezioneLeadTime.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "LeadTimeAttrezzaggio")]
        public decimal LeadTimeAttrezzaggio { get { return mLeadTimeAttrezzaggio; } set { if (mLeadTimeAttrezzaggio != value) { RaiseNotifyPropertyChanging("LeadTimeAttrezzaggio"); mLeadTimeAttrezzaggio = value; RaiseNotifyPropertyChanged("LeadTimeAttrezzaggio"); } } }

        /// <summary>
        /// Only stored; no property in this class multiplies LeadTime by any quantity.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "MoltiplicaLeadTimeQta")]
        public bool MoltiplicaLeadTimeQta { get { return mMoltiplicaLeadTimeQta; } set { if (mMoltiplicaLeadTimeQta != value) { RaiseNotifyPropertyChanging("MoltiplicaLeadTimeQta"); mMoltiplicaLeadTimeQta = value; RaiseNotifyPropertyChanged("MoltiplicaLeadTimeQta"); } } }

        /// <summary>
        /// Maps to column TipoFabbPrd, while notifications use "TipoFabbisongoProduzione" exactly
        /// as spelled in the property name. Renaming either one means updating the string literals
        /// in the setter.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoFabbPrd")]
        public NumeriProduzione.TipoFabbisogno TipoFabbisongoProduzione { get { return mTipoFabbisongoProduzione; } set { if (mTipoFabbisongoProduzione != value) { RaiseNotifyPropertyChanging("TipoFabbisongoProduzione"); mTipoFabbisongoProduzione = value; RaiseNotifyPropertyChanged("TipoFabbisongoProduzione"); } } }

        /// <summary>
        /// Maps to column TipoFabbAcq, with the same spelling rule for the notification name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoFabbAcq")]
        public NumeriProduzione.TipoFabbisogno TipoFabbisongoAcquisti { get { return mTipoFabbisongoAcquisti; } set { if (mTipoFabbisongoAcquisti != value) { RaiseNotifyPropertyChanging("TipoFabbisongoAcquisti"); mTipoFabbisongoAcquisti = value; RaiseNotifyPropertyChanged("TipoFabbisongoAcquisti"); } } }

        /// <summary>
        /// Maps to column TipoFabbTer; it is independent of the other two TipoFabbisogno values.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoFabbTer")]
        public NumeriProduzione.TipoFabbisogno TipoFabbisongoTerzisti { get { return mTipoFabbisongoTerzisti; } set { if (mTipoFabbisongoTerzisti != value) { RaiseNotifyPropertyChanging("TipoFabbisongoTerzisti"); mTipoFabbisongoTerzisti = value; RaiseNotifyPropertyChanged("TipoFabbisongoTerzisti"); } } }

        /// <summary>
        /// Maps to column QtaLottoStdPrd. A value of 0 is accepted and stored.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaLottoStdPrd")]
        public decimal QtaLottoStandardProduzione { get { return mQtaLottoStandardProduzione; } set { if (mQtaLottoStandardProduzione != value) { RaiseNotifyPropertyChanging("QtaLottoStandardProduzione"); mQtaLottoStandardProduzione = value; RaiseNotifyPropertyChanged("QtaLottoStandardProduzione"); } } }

        /// <summary>
        /// Maps to column QtaLottoStdTer; this property is declared between the production and
        /// purchase variants.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaLottoStdTer")]
        public decimal QtaLottoStandardTerzisti { get { return mQtaLottoStandardTerzisti; } set { if (mQtaLottoStandardTerzisti != value) { RaiseNotifyPropertyChanging("QtaLottoStandardTerzisti"); mQtaLottoStandardTerzisti = value; RaiseNotifyPropertyChanged("QtaLottoStandardTerzisti"); } } }

        /// <summary>
        /// Maps to column QtaLottoStdAcq. Like the other lot quantities it is stored with no
        /// rounding.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "QtaLottoStdAcq")]
        public decimal QtaLottoStandardAcquisto { get { return mQtaLottoStandardAcquisto; } set { if (mQtaLottoStandardAcquisto != value) { RaiseNotifyPropertyChanging("QtaLottoStandardAcquisto"); mQtaLottoStandardAcquisto = value; RaiseNotifyPropertyChanged("QtaLottoStandardAcquisto"); } } }

        /// <summary>
        /// No check keeps ScortaMinima at or below ScortaMassima; a minimum of 50 and a maximum of
        /// 20 are both stored.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ScortaMinima")]
        public decimal ScortaMinima { get { return mScortaMinima; } set { if (mScortaMinima != value) { RaiseNotifyPropertyChanging("ScortaMinima"); mScortaMinima = value; RaiseNotifyPropertyChanged("ScortaMinima"); } } }

        /// <summary>
        /// Stored independently of ScortaMinima and LottoRiordino.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ScortaMassima")]
        public decimal ScortaMassima { get { return mScortaMassima; } set { if (mScortaMassima != value) { RaiseNotifyPropertyChanging("ScortaMassima"); mScortaMassima = value; RaiseNotifyPropertyChanged("ScortaMassima"); } } }

        /// <summary>
        /// Any decimal is accepted, including 0 and negative values.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "LottoRiordino")]
        public decimal LottoRiordino { get { return mLottoRiordino; } set { if (mLottoRiordino != value) { RaiseNotifyPropertyChanging("LottoRiordino"); mLottoRiordino = value; RaiseNotifyPropertyChanged("LottoRiordino"); } } }

        /// <summary>
        /// The type is TipoApprovvigionamentoSottoscorta; the property and column names keep the
        /// spelling CriterioApprovigionamento.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CriterioApprovigionamento")]
        public NumeriProduzione.TipoApprovvigionamentoSottoscorta CriterioApprovigionamento { get { return mCriterioApprovigionamento; } set { if (mCriterioApprovigionamento != value) { RaiseNotifyPropertyChanging("CriterioApprovigionamento"); mCriterioApprovigionamento = value; RaiseNotifyPropertyChanged("CriterioApprovigionamento"); } } }

        /// <summary>
        /// A free string; nothing here checks it against Commessa or CentroDiCosto.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CausaleAnalitica")]
        public String CausaleAnalitica { get { return mCausaleAnalitica; } set { if (mCausaleAnalitica != value) { RaiseNotifyPropertyChanging("CausaleAnalitica"); mCausaleAnalitica = value; RaiseNotifyPropertyChanged("CausaleAnalitica"); } } }

        /// <summary>
        /// Commessa and SottoCommessa are set separately, and a SottoCommessa may be set while
        /// Commessa is null.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Commessa")]
        public String Commessa { get { return mCommessa; } set { if (mCommessa != value) { RaiseNotifyPropertyChanging("Commessa"); mCommessa = value; RaiseNotifyPropertyChanged("Commessa"); } } }

        /// <summary>
        /// Independent of Commessa; each notifies under its own name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "SottoCommessa")]
        public String SottoCommessa { get { return mSottoCommessa; } set { if (mSottoCommessa != value) { RaiseNotifyPropertyChanging("SottoCommessa"); mSottoCommessa = value; RaiseNotifyPropertyChanged("SottoCommessa"); } } }

        /// <summary>
        /// CentroDiCosto and SottoCentroDiCosto follow the same separate-assignment rule as
        /// Commessa and SottoCommessa.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CentroDiCosto")]
        public String CentroDiCosto { get { return mCentroDiCosto; } set { if (mCentroDiCosto != value) { RaiseNotifyPropertyChanging("CentroDiCosto"); mCentroDiCosto = value; RaiseNotifyPropertyChanged("CentroDiCosto"); } } }

        /// <summary>
        /// Stored as given, with null allowed.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "SottoCentroDiCosto")]
        public String SottoCentroDiCosto { get { return mSottoCentroDiCosto; } set { if (mSottoCentroDiCosto != value) { RaiseNotifyPropertyChanging("SottoCentroDiCosto"); mSottoCentroDiCosto = value; RaiseNotifyPropertyChanged("SottoCentroDiCosto"); } } }

        /// <summary>
        /// Not linked to IdDistintaPadre or IdDistintaFiglio by any check here.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDistintaFase")]
        public int IdDistintaFase { get { return mIdDistintaFase; } set { if (mIdDistintaFase != value) { RaiseNotifyPropertyChanging("IdDistintaFase"); mIdDistintaFase = value; RaiseNotifyPropertyChanged("IdDistintaFase"); } } }

        /// <summary>
        /// IdRigaFase is independent of IdRiga.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRigaFase")]
        public int IdRigaFase { get { return mIdRigaFase; } set { if (mIdRigaFase != value) { RaiseNotifyPropertyChanging("IdRigaFase"); mIdRigaFase = value; RaiseNotifyPropertyChanged("IdRigaFase"); } } }

        /// <summary>
        /// Any int is accepted, and duplicates across rows are not detected.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "SequenzaFase")]
        public int SequenzaFase { get { return mSequenzaFase; } set { if (mSequenzaFase != value) { RaiseNotifyPropertyChanging("SequenzaFase"); mSequenzaFase = value; RaiseNotifyPropertyChanged("SequenzaFase"); } } }

        /// <summary>
        /// Maps to column CodFase, while notifications use "CodiceFase".
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodFase")]
        public String CodiceFase { get { return mCodiceFase; } set { if (mCodiceFase != value) { RaiseNotifyPropertyChanging("CodiceFase"); mCodiceFase = value; RaiseNotifyPropertyChanged("CodiceFase"); } } }
    }
}
