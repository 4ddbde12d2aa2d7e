/*
 * Extends TestaOrdiniProduzione with a set of OrdineFornitore_ values describing a linked order
 * row: a relation string, document, row and row-number ids, registration and document dates,
 * document number, article, description, unit, quantities to produce and produced, presumed
 * delivery date, state and revision id. Each property pairs a backing field with a column whose
 * name mostly repeats the OrdineFornitore_ prefix, and every setter runs the same sequence:
 * compare with the field, and only on a difference call RaiseNotifyPropertyChanging, store, then
 * call RaiseNotifyPropertyChanged with the property name. None of these values is computed from
 * another; they hold what callers assign.
 */
namespace Pellarex.ProduzioneAvanzata
{
	using System;
	using System.Runtime.Serialization;

	using Pellarex.EstroAF;
	using Pellarex.Produzione;
	using Pellarex.Enum;

	/// <summary>
	/// With no Order on any DataMember, the data contract serializer writes inherited members first
	/// and then these, each group in alphabetical order, so adding a property can shift member
	/// positions in the output.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class TestaOrdiniFornitore : TestaOrdiniProduzione
    {

        /// <summary>
        /// Strings start as null, ints at 0, decimals at 0m and dates at DateTime.MinValue until
        /// assigned.
        /// </summary>
        private string mOrdineFornitore_Relation;
		private int mOrdineFornitore_IdDocumento;
		private int mOrdineFornitore_IdRiga;
		private int mOrdineFornitore_NrRiga;
		private DateTime mOrdineFornitore_DataRegistrazione;
		private DateTime mOrdineFornitore_DataDocumento;
		private string mOrdineFornitore_NumeroDocumento;
		/// <summary>
		/// The article code lives in column OrdineFornitore_CodArt even though the property says
		/// ProdottoFinito; the column name, not the property name, is what the attribute records.
		/// </summary>
		private string mOrdineFornitore_ProdottoFinito;
		private string mOrdineFornitore_Descrizione;
		private string mOrdineFornitore_UnitaMisura;
		/// <summary>
		/// QuantitaDaProdurre and QuantitaProdotta are stored independently, so a produced quantity
		/// above the quantity to produce is accepted as set.
		/// </summary>
		private decimal mOrdineFornitore_QuantitaDaProdurre;
		private decimal mOrdineFornitore_QuantitaProdotta;
		private DateTime mOrdineFornitore_DataPresuntaConsegna;
        private StatoChiusuraDocumento mOrdineFornitore_StatoOrdine;
        /// <summary>
        /// The revision id is recorded in column OrdineFornitore_IdRevisioneDistinta, a longer name
        /// than the property.
        /// </summary>
        private int mOrdineFornitore_IdRevisione;

		[DataMember]
		[Column(Name = "OrdineFornitore_Relation")]
		public string OrdineFornitore_Relation
		{
			get { return mOrdineFornitore_Relation; }
			// String comparison is ordinal and case-sensitive, so "R1" to "r1" counts as a change
			// and raises both notifications.
			set { if (mOrdineFornitore_Relation != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_Relation"); mOrdineFornitore_Relation = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_Relation"); } }
		}
		/// <summary>
		/// The column shortens Documento to IdDoc, matching the IdDoc naming used by RigaMateriali
		/// and RigaTesteMovimentiMagazzino.
		/// </summary>
		[DataMember]
		[Column(Name = "OrdineFornitore_IdDoc")]
		public int OrdineFornitore_IdDocumento
		{
			get { return mOrdineFornitore_IdDocumento; }
			set { if (mOrdineFornitore_IdDocumento != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_IdDocumento"); mOrdineFornitore_IdDocumento = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_IdDocumento"); } }
		}
		/// <summary>
		/// IdRiga and NrRiga are kept as separate ints; setting one never updates the other.
		/// </summary>
		[DataMember]
		[Column(Name = "OrdineFornitore_IdRiga")]
		public int OrdineFornitore_IdRiga
		{
			get { return mOrdineFornitore_IdRiga; }
			set { if (mOrdineFornitore_IdRiga != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_IdRiga"); mOrdineFornitore_IdRiga = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_IdRiga"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_NrRiga")]
		public int OrdineFornitore_NrRiga
		{
			get { return mOrdineFornitore_NrRiga; }
			set { if (mOrdineFornitore_NrRiga != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_NrRiga"); mOrdineFornitore_NrRiga = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_NrRiga"); } }
		}
		/// <summary>
		/// DateTime != compares ticks and ignores Kind, so reassigning the same instant as Utc
		/// instead of Local raises no notification and the earlier Kind stays.
		/// </summary>
		[DataMember]
		[Column(Name = "OrdineFornitore_DataRegistrazione")]
		public DateTime OrdineFornitore_DataRegistrazione
		{
			get { return mOrdineFornitore_DataRegistrazione; }
			set { if (mOrdineFornitore_DataRegistrazione != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_DataRegistrazione"); mOrdineFornitore_DataRegistrazione = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_DataRegistrazione"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_DataDocumento")]
		public DateTime OrdineFornitore_DataDocumento
		{
			get { return mOrdineFornitore_DataDocumento; }
			set { if (mOrdineFornitore_DataDocumento != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_DataDocumento"); mOrdineFornitore_DataDocumento = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_DataDocumento"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_NumeroDocumento")]
		public string OrdineFornitore_NumeroDocumento
		{
			get { return mOrdineFornitore_NumeroDocumento; }
			set { if (mOrdineFornitore_NumeroDocumento != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_NumeroDocumento"); mOrdineFornitore_NumeroDocumento = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_NumeroDocumento"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_CodArt")]
		public string OrdineFornitore_ProdottoFinito
		{
			get { return mOrdineFornitore_ProdottoFinito; }
			set { if (mOrdineFornitore_ProdottoFinito != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_ProdottoFinito"); mOrdineFornitore_ProdottoFinito = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_ProdottoFinito"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_Descrizione")]
		public string OrdineFornitore_Descrizione
		{
			get { return mOrdineFornitore_Descrizione; }
			set { if (mOrdineFornitore_Descrizione != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_Descrizione"); mOrdineFornitore_Descrizione = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_Descrizione"); } }
		}
		/// <summary>
		/// The unit code goes to column OrdineFornitore_CodUnMis, following the CodUnMis name used
		/// by RigaMateriali.
		/// </summary>
		[DataMember]
		[Column(Name = "OrdineFornitore_CodUnMis")]
		public string OrdineFornitore_UnitaMisura
		{
			get { return mOrdineFornitore_UnitaMisura; }
			set { if (mOrdineFornitore_UnitaMisura != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_UnitaMisura"); mOrdineFornitore_UnitaMisura = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_UnitaMisura"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_QtaDaProdurre")]
		public decimal OrdineFornitore_QuantitaDaProdurre
		{
			get { return mOrdineFornitore_QuantitaDaProdurre; }
			// Decimal comparison is by value, so setting 10.00 over 10.0 counts as no change and
			// the stored scale is kept.
			set { if (mOrdineFornitore_QuantitaDaProdurre != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_QuantitaDaProdurre"); mOrdineFornitore_QuantitaDaProdurre = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_QuantitaDaProdurre"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_QtaProdotta")]
		public decimal OrdineFornitore_QuantitaProdotta
		{
			get { return mOrdineFornitore_QuantitaProdotta; }
			set { if (mOrdineFornitore_QuantitaProdotta != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_QuantitaProdotta"); mOrdineFornitore_QuantitaProdotta = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_QuantitaProdotta"); } }
		}
		/// <summary>
		/// The column abbreviates the name to DataPresConsegna; until set, the value is
		/// DateTime.MinValue.
		/// </summary>
		[DataMember]
		[Column(Name = "OrdineFornitore_DataPresConsegna")]
		public DateTime OrdineFornitore_DataPresuntaConsegna
		{
			get { return mOrdineFornitore_DataPresuntaConsegna; }
			set { if (mOrdineFornitore_DataPresuntaConsegna != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_DataPresuntaConsegna"); mOrdineFornitore_DataPresuntaConsegna = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_DataPresuntaConsegna"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_StatoOrdine")]
		public StatoChiusuraDocumento OrdineFornitore_StatoOrdine
		{
			get { return mOrdineFornitore_StatoOrdine; }
			// StatoChiusuraDocumento values are compared with != like every other field, so only a
			// different state raises the notifications.
			set { if (mOrdineFornitore_StatoOrdine != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_StatoOrdine"); mOrdineFornitore_StatoOrdine = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_StatoOrdine"); } }
		}
		[DataMember]
		[Column(Name = "OrdineFornitore_IdRevisioneDistinta")]
		public int OrdineFornitore_IdRevisione
        {
			get { return mOrdineFornitore_IdRevisione; }
			// The notification name must be kept equal to the property name by hand, and because
			// DataMember has no Name, renaming the property also renames its serialized member.
			set { if (mOrdineFornitore_IdRevisione != value) { this.RaiseNotifyPropertyChanging("OrdineFornitore_IdRevisione"); mOrdineFornitore_IdRevisione = value; this.RaiseNotifyPropertyChanged("OrdineFornitore_IdRevisione"); } }
		}
    }
}
