/*
 * Holds one material row as a data-contract entity built on AbstractTempTableItem, with each
 * property tied to a named column and a serialized member. Every setter takes the same path: it
 * compares the new value with its backing field, and only when they differ calls
 * RaiseNotifyPropertyChanging, stores the value, then calls RaiseNotifyPropertyChanged, both with
 * the property name as a string literal. RigaMaterialiMancanti, RigaPrelievoMateriali and
 * RigaVersamentoMateriali derive from this row and add their own quantity columns.
 */
namespace Pellarex.ProduzioneAvanzata
{
	using System.Runtime.Serialization;

	using Pellarex.EstroAF;
    using Pellarex.Produzione;
    using Pellarex.Enum;

    /// <summary>
    /// The contract namespace is EntityHelper.NAMESPACE, shared by every class in these files, so
    /// changing that constant changes the serialized contract of all of them at once.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaMateriali : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields start at 0, null or 0m until a setter runs; setting a string property to
        /// null on a fresh row finds no difference and raises no notification.
        /// </summary>
        private int mIdDocumento;
        private int mIdRiga;
        private int mTipoFiglio;
        private int mSequenza;
        private string mArticolo;
        private string mDescrizione;
        private string mUnitaMisura;
        private decimal mQuantita;
        private decimal mPercentualeSfrido;
        private TipoProvenienza mTipoProvenienza;
        private int mIdRevisioneSemilavorato;

        /// <summary>
        /// Without a Name, DataMember serializes under the property name, so renaming any of these
        /// properties changes the serialized contract.
        /// </summary>
        [DataMember]
		[Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get { return mIdDocumento; }
			// The string passed to both notifications must be kept equal to the property name by
			// hand; renaming the property does not update it.
			set { if (mIdDocumento != value) { this.RaiseNotifyPropertyChanging("IdDocumento"); mIdDocumento = value; this.RaiseNotifyPropertyChanged("IdDocumento"); } }
		}
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set { if (mIdRiga != value) { this.RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; this.RaiseNotifyPropertyChanged("IdRiga"); } }
		}
		/// <summary>
		/// The column here is named TipoRiga, not after the property TipoFiglio.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoRiga")]
		public int TipoFiglio
		{
			get { return mTipoFiglio; }
			set { if (mTipoFiglio != value) { this.RaiseNotifyPropertyChanging("TipoFiglio"); mTipoFiglio = value; this.RaiseNotifyPropertyChanged("TipoFiglio"); } }
		}
		[DataMember]
		[Column(Name = "Sequenza")]
		public int Sequenza
		{
			get { return mSequenza; }
			set { if (mSequenza != value) { this.RaiseNotifyPropertyChanging("Sequenza"); mSequenza = value; this.RaiseNotifyPropertyChanged("Sequenza"); } }
		}
		[DataMember]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return mArticolo; }
			set { if (mArticolo != value) { this.RaiseNotifyPropertyChanging("Articolo"); mArticolo = value; this.RaiseNotifyPropertyChanged("Articolo"); } }
		}
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set { if (mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } }
		}
		[DataMember]
		[Column(Name = "CodUnMis")]
		public string UnitaMisura
		{
			get { return mUnitaMisura; }
			set { if (mUnitaMisura != value) { this.RaiseNotifyPropertyChanging("UnitaMisura"); mUnitaMisura = value; this.RaiseNotifyPropertyChanged("UnitaMisura"); } }
		}
		[DataMember]
		[Column(Name = "Qta")]
		public decimal Quantita
		{
			get { return mQuantita; }
			// Decimal comparison is by numeric value, so setting 5.00 over a stored 5.0 counts as
			// no change, raises nothing and keeps the stored scale 5.0.
			set { if (mQuantita != value) { this.RaiseNotifyPropertyChanging("Quantita"); mQuantita = value; this.RaiseNotifyPropertyChanged("Quantita"); } }
		}
		[DataMember]
		[Column(Name = "PercSfrido")]
		public decimal PercentualeSfrido
		{
			get { return mPercentualeSfrido; }
			set { if (mPercentualeSfrido != value) { this.RaiseNotifyPropertyChanging("PercentualeSfrido"); mPercentualeSfrido = value; this.RaiseNotifyPropertyChanged("PercentualeSfrido"); } }
		}
		[DataMember]
		[Column(Name = "Provenienza")]
		public TipoProvenienza TipoProvenienza
		{
			get { return mTipoProvenienza; }
			set { if (mTipoProvenienza != value) { this.RaiseNotifyPropertyChanging("TipoProvenienza"); mTipoProvenienza = value; this.RaiseNotifyPropertyChanged("TipoProvenienza"); } }
		}
		/// <summary>
		/// ROP23 replaces the property name in the serialized data, and the column is
		/// IdRevisioneSL, so the property can be renamed without changing either, but editing ROP23
		/// changes the name peers read.
		/// </summary>
		[DataMember(Name = "ROP23")]
        [Column(Name = "IdRevisioneSL")]
        public int IdRevisioneSemilavorato
        {
			get { return mIdRevisioneSemilavorato; }
			set { if (mIdRevisioneSemilavorato != value) { this.RaiseNotifyPropertyChanging("IdRevisioneSemilavorato"); mIdRevisioneSemilavorato = value; this.RaiseNotifyPropertyChanged("IdRevisioneSemilavorato"); } }
		}
    }
}
