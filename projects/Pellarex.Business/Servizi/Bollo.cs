/*
 * Holds one row of editable master data as a flat set of ints, strings, decimals, booleans, Int16
 * codes, one DateTime and one enum. It is exposed as a data-contract entity derived from
 * AbstractTempTableItem. Each value lives in a private field and is reached only through a
 * property carrying both DataMember and EstroAF.Column. Each setter compares the incoming value
 * with the stored one. Only when they differ does it call RaiseNotifyPropertyChanging, write the
 * field, then call RaiseNotifyPropertyChanged. The closing class declares nothing of its own
 * beyond its data-contract namespace on top of AbstractActionViewEntity.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Anagrafica di modifica Dati Controparti (Clienti e Fornitori)
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AnagrafichedaModificare : AbstractTempTableItem
	{
		/// <summary>
		/// Backing field for IdAnagrafica. The fields carry no DataMember, so
		/// DataContractSerializer reads and writes them only through their properties. Until a
		/// setter runs, the int fields hold 0, the string fields null and the bool fields false.
		/// </summary>
		private int mIdAnagrafica;
		/// <summary>
		/// String fields such as this one start as null, not as an empty string. The first
		/// assignment of "" therefore counts as a change and raises both notifications.
		/// </summary>
		private string mRagioneSociale;
		private string mPartitaIva;
		private string mContropartita;
		private string mCodIvaDefault;
		private string mSezIvaDefault;
		private string mCodPagamento;
		private string mCodPagNoteCredito;
		private string mCodNazione;
		private string mCodDivisa;
		private string mCodLingua;
		private string mCodCat;
		/// <summary>
		/// Id fields like this one start at 0. Assigning 0 to a fresh instance leaves the field
		/// equal to the new value, so no notification is raised.
		/// </summary>
		private int mIdAgente;
		private string mRagioneSocialeAgente;
		private int mIdBancaDitta;
		private string mDescrizioneBanca;
		private int mIdVettore1;
		private string mRagioneSocialeVettore;
		private int mIdVettore2;
		private string mRagioneSocialeVettore2;
		private int mIdVettore3;
		private string mRagioneSocialeVettore3;
		private string mCodArea;
		private string mCodPorto;
		private string mCodTipologiaFatturazione;
		private string mDefaultContoCDC;
		private string mDefaultContoCOM;
		private string mLineaBusiness;
		private string mCondizioneGeneraleFornitura;
		/// <summary>
		/// Decimal fields start at 0m. Their setters compare by numeric value, not by scale.
		/// </summary>
		private decimal mScontoAValore;
		private decimal mSconto1;
		private decimal mSconto2;
		private decimal mSconto3;
		private decimal mSconto4;
		private bool mAddebitaSpeseIncasso;
		private bool mAddebitaBolli;
		private bool mAddebitaIvaOmaggio;
		private bool mStampaNoteArticolo;
		private bool mScadenzeinFattura;
		private bool mFattureRiepilogate;
		private bool mAccorpaArticoli;
		private bool mAccorpaServizi;
		/// <summary>
		/// Holds DateTime.MinValue until FineValidita is assigned, because DateTime is a value type
		/// with no null state here.
		/// </summary>
		private DateTime mFineValidita;
		private bool mSoggettoB2B;
		private int mGiorniRitardoDF;
		private string mRatingDF;
		private string mVoceFinanziariaDF;
		private string mCodRegime;
		private bool mPercipiente;
		/// <summary>
		/// Int16 fields hold only values from -32768 to 32767. Callers with an int must cast
		/// explicitly, and an unchecked cast of a larger int wraps silently before the setter sees
		/// it.
		/// </summary>
		private System.Int16 mCodLavAutPercipiente;
		private System.Int16 mCodLavAutSpese;
		private System.Int16 mCodLavAutBolli;
		private bool mInSospensione;
		/// <summary>
		/// Starts at the enum's zero value, whether or not TipoIncassoRID names a member with that
		/// value.
		/// </summary>
		private Pellarex.Enum.TipoIncassoRID mTipoIncasso;
        private string mCodCausaleIntra;
		private bool mFlagFluida;
		private string mIdFluida;
		#region Proprietà AnagrafichedaModificare
		/// <summary>
		/// The setter pattern below is repeated for every property. With the field at 5, assigning
		/// 5 does nothing. Assigning 7 calls RaiseNotifyPropertyChanging("IdAnagrafica") while the
		/// getter still returns 5, stores 7, then calls RaiseNotifyPropertyChanged("IdAnagrafica")
		/// when the getter returns 7. Swapping the write and either call would change which value
		/// each notification's handlers observe.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "IdAnagrafica")]
		public int IdAnagrafica { get { return mIdAnagrafica; } set { if (mIdAnagrafica != value) { this.RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; this.RaiseNotifyPropertyChanged("IdAnagrafica"); } } }
		/// <summary>
		/// String != compares contents, not references. Assigning a different string instance with
		/// the same characters raises no notification. Assigning null over "" does raise one, since
		/// the two are unequal.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "RagioneSociale")]
		public string RagioneSociale { get { return mRagioneSociale; } set { if (mRagioneSociale != value) { this.RaiseNotifyPropertyChanging("RagioneSociale"); mRagioneSociale = value; this.RaiseNotifyPropertyChanged("RagioneSociale"); } } }
		/// <summary>
		/// Partita IVA
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "PartitaIva")]
		public string PartitaIva { get { return mPartitaIva; } set { if (mPartitaIva != value) { this.RaiseNotifyPropertyChanging("PartitaIva"); mPartitaIva = value; this.RaiseNotifyPropertyChanged("PartitaIva"); } } }
		/// <summary>
		/// Like every setter here, this one accepts any value, including null or empty. Nothing in
		/// this class checks a code against a table or a format.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "Contropartita")]
		public string Contropartita { get { return mContropartita; } set { if (mContropartita != value) { this.RaiseNotifyPropertyChanging("Contropartita"); mContropartita = value; this.RaiseNotifyPropertyChanged("Contropartita"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodIvaDefault")]
		public string CodIvaDefault { get { return mCodIvaDefault; } set { if (mCodIvaDefault != value) { this.RaiseNotifyPropertyChanging("CodIvaDefault"); mCodIvaDefault = value; this.RaiseNotifyPropertyChanged("CodIvaDefault"); } } }
		[DataMember]
		[EstroAF.Column(Name = "SezIvaDefault")]
		public string SezIvaDefault { get { return mSezIvaDefault; } set { if (mSezIvaDefault != value) { this.RaiseNotifyPropertyChanging("SezIvaDefault"); mSezIvaDefault = value; this.RaiseNotifyPropertyChanged("SezIvaDefault"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodPagamento")]
		public string CodPagamento { get { return mCodPagamento; } set { if (mCodPagamento != value) { this.RaiseNotifyPropertyChanging("CodPagamento"); mCodPagamento = value; this.RaiseNotifyPropertyChanged("CodPagamento"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodPagNoteCredito")]
		public string CodPagNoteCredito { get { return mCodPagNoteCredito; } set { if (mCodPagNoteCredito != value) { this.RaiseNotifyPropertyChanging("CodPagNoteCredito"); mCodPagNoteCredito = value; this.RaiseNotifyPropertyChanged("CodPagNoteCredito"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodNazione")]
		public string CodNazione { get { return mCodNazione; } set { if (mCodNazione != value) { this.RaiseNotifyPropertyChanging("CodNazione"); mCodNazione = value; this.RaiseNotifyPropertyChanged("CodNazione"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodDivisa")]
		public string CodDivisa { get { return mCodDivisa; } set { if (mCodDivisa != value) { this.RaiseNotifyPropertyChanging("CodDivisa"); mCodDivisa = value; this.RaiseNotifyPropertyChanged("CodDivisa"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodLingua")]
		public string CodLingua { get { return mCodLingua; } set { if (mCodLingua != value) { this.RaiseNotifyPropertyChanging("CodLingua"); mCodLingua = value; this.RaiseNotifyPropertyChanged("CodLingua"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodCat")]
		public string CodCat { get { return mCodCat; } set { if (mCodCat != value) { this.RaiseNotifyPropertyChanging("CodCat"); mCodCat = value; this.RaiseNotifyPropertyChanged("CodCat"); } } }
		/// <summary>
		/// The agent id and its name are stored as independent columns. Setting IdAgente does not
		/// update RagioneSocialeAgente, so callers must keep the pair consistent themselves.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "IdAgente")]
		public int IdAgente { get { return mIdAgente; } set { if (mIdAgente != value) { this.RaiseNotifyPropertyChanging("IdAgente"); mIdAgente = value; this.RaiseNotifyPropertyChanged("IdAgente"); } } }
		[DataMember]
		[EstroAF.Column(Name = "RagioneSocialeAgente")]
		public string RagioneSocialeAgente { get { return mRagioneSocialeAgente; } set { if (mRagioneSocialeAgente != value) { this.RaiseNotifyPropertyChanging("RagioneSocialeAgente"); mRagioneSocialeAgente = value; this.RaiseNotifyPropertyChanged("RagioneSocialeAgente"); } } }
		/// <summary>
		/// IdBancaDitta and DescrizioneBanca are separate properties with separate notifications.
		/// Changing one never touches the other.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "IdBancaDitta")]
		public int IdBancaDitta { get { return mIdBancaDitta; } set { if (mIdBancaDitta != value) { this.RaiseNotifyPropertyChanging("IdBancaDitta"); mIdBancaDitta = value; this.RaiseNotifyPropertyChanged("IdBancaDitta"); } } }
		[DataMember]
		[EstroAF.Column(Name = "DescrizioneBanca")]
		public string DescrizioneBanca { get { return mDescrizioneBanca; } set { if (mDescrizioneBanca != value) { this.RaiseNotifyPropertyChanging("DescrizioneBanca"); mDescrizioneBanca = value; this.RaiseNotifyPropertyChanged("DescrizioneBanca"); } } }
		/// <summary>
		/// The three carrier slots are independent int and string pairs. Each one is compared,
		/// stored and notified separately, so clearing IdVettore1 leaves slots 2 and 3 as they are.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "IdVettore1")]
		public int IdVettore1 { get { return mIdVettore1; } set { if (mIdVettore1 != value) { this.RaiseNotifyPropertyChanging("IdVettore1"); mIdVettore1 = value; this.RaiseNotifyPropertyChanged("IdVettore1"); } } }
		[DataMember]
		[EstroAF.Column(Name = "RagioneSocialeVettore")]
		public string RagioneSocialeVettore { get { return mRagioneSocialeVettore; } set { if (mRagioneSocialeVettore != value) { this.RaiseNotifyPropertyChanging("RagioneSocialeVettore"); mRagioneSocialeVettore = value; this.RaiseNotifyPropertyChanged("RagioneSocialeVettore"); } } }
		[DataMember]
		[EstroAF.Column(Name = "IdVettore2")]
		public int IdVettore2 { get { return mIdVettore2; } set { if (mIdVettore2 != value) { this.RaiseNotifyPropertyChanging("IdVettore2"); mIdVettore2 = value; this.RaiseNotifyPropertyChanged("IdVettore2"); } } }
		[DataMember]
		[EstroAF.Column(Name = "RagioneSocialeVettore2")]
		public string RagioneSocialeVettore2 { get { return mRagioneSocialeVettore2; } set { if (mRagioneSocialeVettore2 != value) { this.RaiseNotifyPropertyChanging("RagioneSocialeVettore2"); mRagioneSocialeVettore2 = value; this.RaiseNotifyPropertyChanged("RagioneSocialeVettore2"); } } }
		[DataMember]
		[EstroAF.Column(Name = "IdVettore3")]
		public int IdVettore3 { get { return mIdVettore3; } set { if (mIdVettore3 != value) { this.RaiseNotifyPropertyChanging("IdVettore3"); mIdVettore3 = value; this.RaiseNotifyPropertyChanged("IdVettore3"); } } }
		[DataMember]
		[EstroAF.Column(Name = "RagioneSocialeVettore3")]
		public string RagioneSocialeVettore3 { get { return mRagioneSocialeVettore3; } set { if (mRagioneSocialeVettore3 != value) { this.RaiseNotifyPropertyChanging("RagioneSocialeVettore3"); mRagioneSocialeVettore3 = value; this.RaiseNotifyPropertyChanged("RagioneSocialeVettore3"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodArea")]
		public string CodArea { get { return mCodArea; } set { if (mCodArea != value) { this.RaiseNotifyPropertyChanging("CodArea"); mCodArea = value; this.RaiseNotifyPropertyChanged("CodArea"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodPorto")]
		public string CodPorto { get { return mCodPorto; } set { if (mCodPorto != value) { this.RaiseNotifyPropertyChanging("CodPorto"); mCodPorto = value; this.RaiseNotifyPropertyChanged("CodPorto"); } } }
		/// <summary>
		/// Codes such as this one are kept as plain strings. Comparison is ordinal and
		/// case-sensitive, so "ab" replacing "AB" counts as a change and raises notifications.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "CodTipologiaFatturazione")]
		public string CodTipologiaFatturazione { get { return mCodTipologiaFatturazione; } set { if (mCodTipologiaFatturazione != value) { this.RaiseNotifyPropertyChanging("CodTipologiaFatturazione"); mCodTipologiaFatturazione = value; this.RaiseNotifyPropertyChanged("CodTipologiaFatturazione"); } } }
		[DataMember]
		[EstroAF.Column(Name = "DefaultContoCDC")]
		public string DefaultContoCDC { get { return mDefaultContoCDC; } set { if (mDefaultContoCDC != value) { this.RaiseNotifyPropertyChanging("DefaultContoCDC"); mDefaultContoCDC = value; this.RaiseNotifyPropertyChanged("DefaultContoCDC"); } } }
		[DataMember]
		[EstroAF.Column(Name = "DefaultContoCOM")]
		public string DefaultContoCOM { get { return mDefaultContoCOM; } set { if (mDefaultContoCOM != value) { this.RaiseNotifyPropertyChanging("DefaultContoCOM"); mDefaultContoCOM = value; this.RaiseNotifyPropertyChanged("DefaultContoCOM"); } } }
		[DataMember]
		[EstroAF.Column(Name = "LineaBusiness")]
		public string LineaBusiness { get { return mLineaBusiness; } set { if (mLineaBusiness != value) { this.RaiseNotifyPropertyChanging("LineaBusiness"); mLineaBusiness = value; this.RaiseNotifyPropertyChanged("LineaBusiness"); } } }
		/// <summary>
		/// Condizione generale fornitura
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "CondizioneGeneraleFornitura")]
		public string CondizioneGeneraleFornitura { get { return mCondizioneGeneraleFornitura; } set { if (mCondizioneGeneraleFornitura != value) { this.RaiseNotifyPropertyChanging("CondizioneGeneraleFornitura"); mCondizioneGeneraleFornitura = value; this.RaiseNotifyPropertyChanged("CondizioneGeneraleFornitura"); } } }
		/// <summary>
		/// Decimal != ignores trailing zeros. With the field holding 1.0m, assigning 1.00m is
		/// treated as no change: the field keeps 1.0m and no notification fires.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "ScontoAValore")]
		public decimal ScontoAValore { get { return mScontoAValore; } set { if (mScontoAValore != value) { this.RaiseNotifyPropertyChanging("ScontoAValore"); mScontoAValore = value; this.RaiseNotifyPropertyChanged("ScontoAValore"); } } }
		/// <summary>
		/// Sconto1 through Sconto4 and ScontoAValore are stored side by side with no combination,
		/// bound or sign check in this class. A negative or very large value is kept as given.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "Sconto1")]
		public decimal Sconto1 { get { return mSconto1; } set { if (mSconto1 != value) { this.RaiseNotifyPropertyChanging("Sconto1"); mSconto1 = value; this.RaiseNotifyPropertyChanged("Sconto1"); } } }
		[DataMember]
		[EstroAF.Column(Name = "Sconto2")]
		public decimal Sconto2 { get { return mSconto2; } set { if (mSconto2 != value) { this.RaiseNotifyPropertyChanging("Sconto2"); mSconto2 = value; this.RaiseNotifyPropertyChanged("Sconto2"); } } }
		[DataMember]
		[EstroAF.Column(Name = "Sconto3")]
		public decimal Sconto3 { get { return mSconto3; } set { if (mSconto3 != value) { this.RaiseNotifyPropertyChanging("Sconto3"); mSconto3 = value; this.RaiseNotifyPropertyChanged("Sconto3"); } } }
		[DataMember]
		[EstroAF.Column(Name = "Sconto4")]
		public decimal Sconto4 { get { return mSconto4; } set { if (mSconto4 != value) { this.RaiseNotifyPropertyChanging("Sconto4"); mSconto4 = value; this.RaiseNotifyPropertyChanged("Sconto4"); } } }
		/// <summary>
		/// Boolean flags default to false. Setting false on a new instance raises nothing, while
		/// setting true raises both notifications once, and a repeated true raises none.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "AddebitaSpeseIncasso")]
		public bool AddebitaSpeseIncasso { get { return mAddebitaSpeseIncasso; } set { if (mAddebitaSpeseIncasso != value) { this.RaiseNotifyPropertyChanging("AddebitaSpeseIncasso"); mAddebitaSpeseIncasso = value; this.RaiseNotifyPropertyChanged("AddebitaSpeseIncasso"); } } }
		[DataMember]
		[EstroAF.Column(Name = "AddebitaBolli")]
		public bool AddebitaBolli { get { return mAddebitaBolli; } set { if (mAddebitaBolli != value) { this.RaiseNotifyPropertyChanging("AddebitaBolli"); mAddebitaBolli = value; this.RaiseNotifyPropertyChanged("AddebitaBolli"); } } }
		[DataMember]
		[EstroAF.Column(Name = "AddebitaIvaOmaggio")]
		public bool AddebitaIvaOmaggio { get { return mAddebitaIvaOmaggio; } set { if (mAddebitaIvaOmaggio != value) { this.RaiseNotifyPropertyChanging("AddebitaIvaOmaggio"); mAddebitaIvaOmaggio = value; this.RaiseNotifyPropertyChanged("AddebitaIvaOmaggio"); } } }
		[DataMember]
		[EstroAF.Column(Name = "StampaNoteArticolo")]
		public bool StampaNoteArticolo { get { return mStampaNoteArticolo; } set { if (mStampaNoteArticolo != value) { this.RaiseNotifyPropertyChanging("StampaNoteArticolo"); mStampaNoteArticolo = value; this.RaiseNotifyPropertyChanged("StampaNoteArticolo"); } } }
		[DataMember]
		[EstroAF.Column(Name = "ScadenzeinFattura")]
		public bool ScadenzeinFattura { get { return mScadenzeinFattura; } set { if (mScadenzeinFattura != value) { this.RaiseNotifyPropertyChanging("ScadenzeinFattura"); mScadenzeinFattura = value; this.RaiseNotifyPropertyChanged("ScadenzeinFattura"); } } }
		[DataMember]
		[EstroAF.Column(Name = "FattureRiepilogate")]
		public bool FattureRiepilogate { get { return mFattureRiepilogate; } set { if (mFattureRiepilogate != value) { this.RaiseNotifyPropertyChanging("FattureRiepilogate"); mFattureRiepilogate = value; this.RaiseNotifyPropertyChanged("FattureRiepilogate"); } } }
		[DataMember]
		[EstroAF.Column(Name = "AccorpaArticoli")]
		public bool AccorpaArticoli { get { return mAccorpaArticoli; } set { if (mAccorpaArticoli != value) { this.RaiseNotifyPropertyChanging("AccorpaArticoli"); mAccorpaArticoli = value; this.RaiseNotifyPropertyChanged("AccorpaArticoli"); } } }
		[DataMember]
		[EstroAF.Column(Name = "AccorpaServizi")]
		public bool AccorpaServizi { get { return mAccorpaServizi; } set { if (mAccorpaServizi != value) { this.RaiseNotifyPropertyChanging("AccorpaServizi"); mAccorpaServizi = value; this.RaiseNotifyPropertyChanged("AccorpaServizi"); } } }
		/// <summary>
		/// DateTime != compares only ticks and ignores Kind. With MinValue stored, assigning
		/// MinValue again is no change. Assigning the same instant with a different Kind also
		/// raises nothing, and the old Kind is kept.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "FineValidita")]
		public DateTime FineValidita { get { return mFineValidita; } set { if (mFineValidita != value) { this.RaiseNotifyPropertyChanging("FineValidita"); mFineValidita = value; this.RaiseNotifyPropertyChanged("FineValidita"); } } }
		[DataMember]
		[EstroAF.Column(Name = "SoggettoB2B")]
		public bool SoggettoB2B { get { return mSoggettoB2B; } set { if (mSoggettoB2B != value) { this.RaiseNotifyPropertyChanging("SoggettoB2B"); mSoggettoB2B = value; this.RaiseNotifyPropertyChanged("SoggettoB2B"); } } }
		/// <summary>
		/// Stored as a plain int with no range check, so negative day counts are accepted like any
		/// other value.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "GiorniRitardoDF")]
		public int GiorniRitardoDF { get { return mGiorniRitardoDF; } set { if (mGiorniRitardoDF != value) { this.RaiseNotifyPropertyChanging("GiorniRitardoDF"); mGiorniRitardoDF = value; this.RaiseNotifyPropertyChanged("GiorniRitardoDF"); } } }
		[DataMember]
		[EstroAF.Column(Name = "RatingDF")]
		public string RatingDF { get { return mRatingDF; } set { if (mRatingDF != value) { this.RaiseNotifyPropertyChanging("RatingDF"); mRatingDF = value; this.RaiseNotifyPropertyChanged("RatingDF"); } } }
		[DataMember]
		[EstroAF.Column(Name = "VoceFinanziariaDF")]
		public string VoceFinanziariaDF { get { return mVoceFinanziariaDF; } set { if (mVoceFinanziariaDF != value) { this.RaiseNotifyPropertyChanging("VoceFinanziariaDF"); mVoceFinanziariaDF = value; this.RaiseNotifyPropertyChanged("VoceFinanziariaDF"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodRegime")]
		public string CodRegime { get { return mCodRegime; } set { if (mCodRegime != value) { this.RaiseNotifyPropertyChanging("CodRegime"); mCodRegime = value; this.RaiseNotifyPropertyChanged("CodRegime"); } } }
		[DataMember]
		[EstroAF.Column(Name = "Percipiente")]
		public bool Percipiente { get { return mPercipiente; } set { if (mPercipiente != value) { this.RaiseNotifyPropertyChanging("Percipiente"); mPercipiente = value; this.RaiseNotifyPropertyChanged("Percipiente"); } } }
		/// <summary>
		/// The Int16 comparison widens both sides to int first. 3 and (short)3 are equal, so
		/// reassigning the same code raises nothing.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "CodLavAutPercipiente")]
		public System.Int16 CodLavAutPercipiente { get { return mCodLavAutPercipiente; } set { if (mCodLavAutPercipiente != value) { this.RaiseNotifyPropertyChanging("CodLavAutPercipiente"); mCodLavAutPercipiente = value; this.RaiseNotifyPropertyChanged("CodLavAutPercipiente"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodLavAutSpese")]
		public System.Int16 CodLavAutSpese { get { return mCodLavAutSpese; } set { if (mCodLavAutSpese != value) { this.RaiseNotifyPropertyChanging("CodLavAutSpese"); mCodLavAutSpese = value; this.RaiseNotifyPropertyChanged("CodLavAutSpese"); } } }
		[DataMember]
		[EstroAF.Column(Name = "CodLavAutBolli")]
		public System.Int16 CodLavAutBolli { get { return mCodLavAutBolli; } set { if (mCodLavAutBolli != value) { this.RaiseNotifyPropertyChanging("CodLavAutBolli"); mCodLavAutBolli = value; this.RaiseNotifyPropertyChanged("CodLavAutBolli"); } } }
		[DataMember]
		[EstroAF.Column(Name = "InSospensione")]
		public bool InSospensione { get { return mInSospensione; } set { if (mInSospensione != value) { this.RaiseNotifyPropertyChanging("InSospensione"); mInSospensione = value; this.RaiseNotifyPropertyChanged("InSospensione"); } } }
		/// <summary>
		/// Enum != compares the underlying numbers. A value cast from an integer that
		/// TipoIncassoRID does not define is still stored and notified like a named member.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "TipoIncasso")]
		public Pellarex.Enum.TipoIncassoRID TipoIncasso { get { return mTipoIncasso; } set { if (mTipoIncasso != value) { this.RaiseNotifyPropertyChanging("TipoIncasso"); mTipoIncasso = value; this.RaiseNotifyPropertyChanged("TipoIncasso"); } } }
		/// <summary>
		/// The property name appears as a literal in the Column attribute and in both notification
		/// calls. Renaming the property leaves all three strings unchanged. Because DataMember has
		/// no Name, renaming also changes the serialized member name, and DataContractSerializer
		/// orders these unordered members alphabetically.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "CodCausaleIntra")]
        public string CodCausaleIntra { get { return mCodCausaleIntra; } set { if (mCodCausaleIntra != value) { this.RaiseNotifyPropertyChanging("CodCausaleIntra"); mCodCausaleIntra = value; this.RaiseNotifyPropertyChanged("CodCausaleIntra"); } } }
		/// <summary>
		/// FlagFluida and IdFluida are set independently. Turning the flag off does not clear
		/// IdFluida, and setting an id does not raise the flag.
		/// </summary>
		[DataMember]
		[EstroAF.Column(Name = "FlagFluida")]
		public bool FlagFluida { get { return mFlagFluida; } set { if (mFlagFluida != value) { this.RaiseNotifyPropertyChanging("FlagFluida"); mFlagFluida = value; this.RaiseNotifyPropertyChanged("FlagFluida"); } } }
		[DataMember]
		[EstroAF.Column(Name = "IdFluida")]
		public string IdFluida { get { return mIdFluida; } set { if (mIdFluida != value) { this.RaiseNotifyPropertyChanging("IdFluida"); mIdFluida = value; this.RaiseNotifyPropertyChanged("IdFluida"); } } }
		#endregion PROPRIETA'
	}

    /// <summary>
    /// DataContractAttribute is not inherited, so this class needs its own attribute to be
    /// serialized as a data contract. Every member it exposes comes from AbstractActionViewEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ChiusureEsercizioEntity : AbstractActionViewEntity
    {
    }
}
