/*
 * Carries one row of an opportunity as a sealed, serializable entity built on
 * AbstractUpdatableEntity, where the other entities here use AbstractCardEntity. It has no methods
 * of its own. Each property pairs a private field with a Column mapping and a setter that, when
 * the new value differs, raises the changing notification, assigns, then raises the changed
 * notification. No property derives from another, so quantities, unit value, discounts, price-list
 * data and the linked row are stored exactly as given, and any totals must be computed elsewhere.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaOpportunita : AbstractUpdatableEntity
	{
		/// <summary>
		/// IdOpportunita and IdRiga are separate ints that both read 0 until set; nothing in this
		/// class checks that either is filled in.
		/// </summary>
		private int mIdOpportunita;
		[DataMember]
		[Column(Name = "IdOpportunita")]
		public int IdOpportunita { get { return this.mIdOpportunita; } set { if (this.mIdOpportunita != value) { this.RaiseNotifyPropertyChanging("IdOpportunita"); this.mIdOpportunita = value; this.RaiseNotifyPropertyChanged("IdOpportunita"); } } }

		private int mIdRiga;
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga { get { return this.mIdRiga; } set { if (this.mIdRiga != value) { this.RaiseNotifyPropertyChanging("IdRiga"); this.mIdRiga = value; this.RaiseNotifyPropertyChanged("IdRiga"); } } }

		/// <summary>
		/// NumeroRiga maps to the NrRiga column and is independent of IdRiga; changing one does not
		/// touch the other.
		/// </summary>
		private int mNumeroRiga;
		[DataMember]
		[Column(Name = "NrRiga")]
		public int NumeroRiga { get { return this.mNumeroRiga; } set { if (this.mNumeroRiga != value) { this.RaiseNotifyPropertyChanging("NumeroRiga"); this.mNumeroRiga = value; this.RaiseNotifyPropertyChanged("NumeroRiga"); } } }

		private TipoRigaDocumento mTipoRiga;
		[DataMember]
		[Column(Name="TipoRiga")]
		public TipoRigaDocumento TipoRiga { get { return this.mTipoRiga; } set { if (this.mTipoRiga != value) { this.RaiseNotifyPropertyChanging("TipoRiga"); this.mTipoRiga = value; this.RaiseNotifyPropertyChanged("TipoRiga"); } } }

		private string mArticolo;
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo { get { return this.mArticolo; } set { if (this.mArticolo != value) { this.RaiseNotifyPropertyChanging("Articolo"); this.mArticolo = value; this.RaiseNotifyPropertyChanged("Articolo"); } } }

    /// <summary>
    /// StringLen(50) is the only length attribute in this class. The setter itself accepts a string
    /// of any length, so the limit of 50 holds only where something reads the attribute.
    /// </summary>
    private string mDescrizione;
    [DataMember]
    [Column(Name = "Descrizione")]
		[StringLen(50)]
    public string Descrizione { get { return this.mDescrizione; } set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } } }

    /// <summary>
    /// The setter compares decimals numerically, so changing 1.0 to 1.00 raises no notification and
    /// the field keeps the 1.0 scale. The same holds for every decimal property below.
    /// </summary>
    private decimal mFattoreConversione;
    [DataMember]
    [Column(Name = "FattoreConversione")]
    public decimal FattoreConversione { get { return this.mFattoreConversione; } set { if (this.mFattoreConversione != value) { this.RaiseNotifyPropertyChanging("FattoreConversione"); this.mFattoreConversione = value; this.RaiseNotifyPropertyChanged("FattoreConversione"); } } }

		/// <summary>
		/// UnitaMisura maps to CodUnMis. Null and an empty string count as different values, so
		/// switching between them raises the notifications.
		/// </summary>
		private string mUnitaMisura;
		[DataMember]
		[Column(Name = "CodUnMis")]
		public string UnitaMisura { get { return this.mUnitaMisura; } set { if (this.mUnitaMisura != value) { this.RaiseNotifyPropertyChanging("UnitaMisura"); this.mUnitaMisura = value; this.RaiseNotifyPropertyChanged("UnitaMisura"); } } }

		/// <summary>
		/// Quantita, ValoreUnitario and QuantitaBase are independent. With Quantita 3 and
		/// ValoreUnitario 10 the entity still holds no 30 anywhere, because no property multiplies
		/// them.
		/// </summary>
		private decimal mQuantita;
		[DataMember]
		[Column(Name = "Qta")]
		public decimal Quantita { get { return this.mQuantita; } set { if (this.mQuantita != value) { this.RaiseNotifyPropertyChanging("Quantita"); this.mQuantita = value; this.RaiseNotifyPropertyChanged("Quantita"); } } }

		private decimal mValoreUnitario;
		[DataMember]
		[Column(Name = "ValoreUnitario")]
		public decimal ValoreUnitario { get { return this.mValoreUnitario; } set { if (this.mValoreUnitario != value) { this.RaiseNotifyPropertyChanging("ValoreUnitario"); this.mValoreUnitario = value; this.RaiseNotifyPropertyChanged("ValoreUnitario"); } } }

		private decimal mQuantitaBase;
		[DataMember]
		[Column(Name = "QtaBase")]
		public decimal QuantitaBase { get { return this.mQuantitaBase; } set { if (this.mQuantitaBase != value) { this.RaiseNotifyPropertyChanging("QuantitaBase"); this.mQuantitaBase = value; this.RaiseNotifyPropertyChanged("QuantitaBase"); } } }

		/// <summary>
		/// The four percentage discounts map to PercSconto1 through PercSconto4 and are stored side
		/// by side. The class neither chains them nor limits them to a range, so a value such as
		/// 150 or -5 is kept as given.
		/// </summary>
		private decimal mSconto1;
    [DataMember]
		[Column(Name = "PercSconto1")]
    public decimal Sconto1 { get { return this.mSconto1; } set { if (this.mSconto1 != value) { this.RaiseNotifyPropertyChanging("Sconto1"); this.mSconto1 = value; this.RaiseNotifyPropertyChanged("Sconto1"); } } }

		private decimal mSconto2;
    [DataMember]
		[Column(Name = "PercSconto2")]
    public decimal Sconto2 { get { return this.mSconto2; } set { if (this.mSconto2 != value) { this.RaiseNotifyPropertyChanging("Sconto2"); this.mSconto2 = value; this.RaiseNotifyPropertyChanged("Sconto2"); } } }

		private decimal mSconto3;
    [DataMember]
		[Column(Name = "PercSconto3")]
    public decimal Sconto3 { get { return this.mSconto3; } set { if (this.mSconto3 != value) { this.RaiseNotifyPropertyChanging("Sconto3"); this.mSconto3 = value; this.RaiseNotifyPropertyChanged("Sconto3"); } } }

		private decimal mSconto4;
    [DataMember]
		[Column(Name = "PercSconto4")]
    public decimal Sconto4 { get { return this.mSconto4; } set { if (this.mSconto4 != value) { this.RaiseNotifyPropertyChanging("Sconto4"); this.mSconto4 = value; this.RaiseNotifyPropertyChanged("Sconto4"); } } }

		/// <summary>
		/// ImportoSconto and ScontoAValore are separate decimals with no link to the percentages
		/// above, so setting Sconto1 leaves ImportoSconto unchanged.
		/// </summary>
		private decimal mImportoSconto;
    [DataMember]
		[Column(Name = "ImportoSconto")]
    public decimal ImportoSconto { get { return this.mImportoSconto; } set { if (this.mImportoSconto != value) { this.RaiseNotifyPropertyChanging("ImportoSconto"); this.mImportoSconto = value; this.RaiseNotifyPropertyChanged("ImportoSconto"); } } }

		private decimal mScontoAValore;
    [DataMember]
		[Column(Name = "ScontoAValore")]
    public decimal ScontoAValore { get { return this.mScontoAValore; } set { if (this.mScontoAValore != value) { this.RaiseNotifyPropertyChanging("ScontoAValore"); this.mScontoAValore = value; this.RaiseNotifyPropertyChanged("ScontoAValore"); } } }

		/// <summary>
		/// IdListino and IdPromozione read 0 until set. Neither is checked against
		/// DescrizioneListino or TipoListino, which are kept as separate columns.
		/// </summary>
		private int mIdListino;
		[DataMember]
		[Column(Name = "IdListino")]
		public int IdListino { get { return this.mIdListino; } set { if (this.mIdListino != value) {  this.RaiseNotifyPropertyChanging("IdListino"); this.mIdListino = value; this.RaiseNotifyPropertyChanged("IdListino"); } } }

		private int mIdPromozione;
		[DataMember]
		[Column(Name = "IdPromozione")]
		public int IdPromozione { get { return this.mIdPromozione; } set { if (this.mIdPromozione != value) { this.RaiseNotifyPropertyChanging("IdPromozione"); this.mIdPromozione = value; this.RaiseNotifyPropertyChanged("IdPromozione"); } } }

		private string mDescrizioneListino;
		[DataMember]
		[Column(Name = "DescrizioneListino")]
		public string DescrizioneListino { get { return this.mDescrizioneListino; } set { if (this.mDescrizioneListino != value) { this.RaiseNotifyPropertyChanging("DescrizioneListino"); this.mDescrizioneListino = value; this.RaiseNotifyPropertyChanged("DescrizioneListino"); } } }

		private TipoListino mTipoListino;
		[DataMember]
		[Column(Name="TipoListino")]
		public TipoListino TipoListino { get { return this.mTipoListino; } set { if (this.mTipoListino != value) { this.RaiseNotifyPropertyChanging("TipoListino"); this.mTipoListino = value; this.RaiseNotifyPropertyChanged("TipoListino"); } } }

		/// <summary>
		/// RigaCollegata is an int mapped to the column LinkCodArtPadre, so the property name and
		/// the column name differ. Mappings or queries written by column name must use
		/// LinkCodArtPadre.
		/// </summary>
		private int mRigaCollegata;
		[DataMember]
		[Column(Name="LinkCodArtPadre")]
		public int RigaCollegata { get { return this.mRigaCollegata; } set { if (this.mRigaCollegata != value) { this.RaiseNotifyPropertyChanging("RigaCollegata"); this.mRigaCollegata = value; this.RaiseNotifyPropertyChanged("RigaCollegata"); } } }

		/// <summary>
		/// QuantitaPagata and QuantitaTotale are stored independently of Quantita, since no setter
		/// compares them. For example, Quantita 5 with QuantitaPagata 4 and QuantitaTotale 6 is
		/// accepted.
		/// </summary>
		private decimal mQuantitaPagata;
		[DataMember]
		[Column(Name="QtaPagata")]
		public decimal QuantitaPagata { get { return this.mQuantitaPagata; } set { if (this.mQuantitaPagata != value) { this.RaiseNotifyPropertyChanging("QuantitaPagata"); this.mQuantitaPagata = value; this.RaiseNotifyPropertyChanged("QuantitaPagata"); } } }

		private decimal mQuantitaTotale;
		[DataMember]
		[Column(Name="QtaTotale")]
		public decimal QuantitaTotale { get { return this.mQuantitaTotale; } set { if (this.mQuantitaTotale != value) { this.RaiseNotifyPropertyChanging("QuantitaTotale"); this.mQuantitaTotale = value; this.RaiseNotifyPropertyChanged("QuantitaTotale"); } } }

	}
}
