/*
 * Holds one phase row of a production order: its type and state, sequence, phase code and
 * description, quantities, work centre, machine and personnel, planned and actual times and costs,
 * registry costs and the ids of a source row. Each private field backs exactly one public property
 * whose setter raises the base class's changing and changed notifications around the write.
 * Nothing in the class computes one value from another, so every figure, including costs and
 * neighbouring-phase quantities, has to be set from outside. With no constructor or initializers,
 * a new row starts with zeros, false, null strings and the enums' zero values.
 */
using System.Runtime.Serialization ;


using Pellarex.EstroAF ;

using Pellarex.Analitica ;
using Pellarex.Anagrafiche ;
using Pellarex.Contabilita ;
using Pellarex.DistintaBase ;

using Pellarex.Enum ;


namespace Pellarex.Produzione
{
	/// <summary>
	/// Serialized and persisted phase row of a production order. The DataMember names (FOP1, FOP2…)
	/// and the Column names form the contract, not the property names. Changing either attribute
	/// breaks stored rows or existing clients, but a C# property can be renamed freely as long as
	/// its notification strings follow.
	/// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public sealed class RigaFaseOrdineProduzione : Pellarex.EstroAF.AbstractUpdatableEntity	{
		
		
		/// <summary>
		/// Each property below wraps one of these fields. Writing a field directly skips the change
		/// notifications that the setters raise.
		/// </summary>
		int mIdDocumento;
		
		/// <summary>
		/// Like mIdDocumento, this starts at 0, so a row that was never assigned has 0 in both id
		/// columns.
		/// </summary>
		int mIdRiga;
		
		/// <summary>
		/// Starts at the enum's zero value whether or not that value is a named member, and the
		/// setter compares underlying values, so it accepts any cast number without a check.
		/// </summary>
		TipoFaseProduzione mTipoRiga;
		
		StatoFaseProduzione mStatoFase;
		
		int mSequenza;
		
		/// <summary>
		/// The string fields start as null, not empty, so readers of a new row must handle null
		/// codes, description, resources and unit.
		/// </summary>
		string mCodiceFase;
		
		string mDescrizione;
		
		decimal mQuantitaDaLavorare;
		
		decimal mQuantitaLavorata;
		
		string mCentroLavoro;
		
		string mMacchina;
		
		string mPersonale;
		
		int mTempoManodoperaPreventivo;
		
		int mTempoManodoperaConsuntivo;
		
		int mTempoLavorazionePreventivo;
		
		int mTempoLavorazioneConsuntivo;
		
		decimal mCostoManodoperaPreventivo;
		
		decimal mCostoManodoperaConsuntivo;
		
		decimal mCostoLavorazionePreventivo;
		
		decimal mCostoLavorazioneConsuntivo;
		
		int mRelazioneFasi;
		
		string mUnitaMisura;
		
		decimal mCostoUnitario;
		
		int mDeltaFase;
		
		/// <summary>
		/// These two field names carry the same Quantitata spelling as their properties and
		/// notification strings. Renaming one means renaming all three together.
		/// </summary>
		decimal mQuantitataDisponibileFasePrecedente;
		
		decimal mQuantitataDisponibileFaseSuccessiva;
		
		/// <summary>
		/// Stored only; no getter or setter in this class reads it, so changing it does not
		/// recalculate any time or cost.
		/// </summary>
		bool mCostiOrari;
		
		decimal mCostoManodoperaAnagrafico;
		
		decimal mCostoLavorazioneAnagrafico;
		
		bool mGeneraDettagli;
		
		int mIdDistintaOriginale;
		
		int mIdRigaDistintaOriginale;

		/// <summary>
		/// NoTemplate marks this member, StatoFase, QuantitaLavorata, the Consuntivo times and
		/// costs and the two neighbouring-phase quantities. Every other member lacks it, and a new
		/// member must choose deliberately whether to carry it.
		/// </summary>
		[DataMember(Name="FOP1")]
		[Column(Name="IdDoc")]
		[NoTemplate]
		public int IdDocumento	{
			get { return mIdDocumento ; }
			// Every setter follows this pattern. Assigning the current value raises nothing.
			// PropertyChanging fires before the field is written and PropertyChanged after, so a
			// Changing listener still reads the old value.
			set {
				if ( mIdDocumento != value ) {
					// The name is passed as a literal string and must match the property name
					// exactly, including odd spellings such as QuantitataDisponibile, or listeners
					// keyed on the name never see the change.
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}
		
		/// <summary>
		/// No range check: zero and negative ids are accepted as they are, for this id and for
		/// IdDocumento.
		/// </summary>
		[DataMember(Name="FOP2")]
		[Column(Name="IdRiga")]
		public int IdRiga	{
			get { return mIdRiga ; }
			set {
				if ( mIdRiga != value ) {
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		
		/// <summary>
		/// Unlike IdDocumento and StatoFase, this member has no NoTemplate attribute.
		/// </summary>
		[DataMember(Name="FOP3")]
		[Column(Name="TipoRiga")]
		public TipoFaseProduzione TipoRiga	{
			get { return mTipoRiga ; }
			set {
				if ( mTipoRiga != value ) {
					RaiseNotifyPropertyChanging("TipoRiga");
					mTipoRiga = value;
					RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}
		
		/// <summary>
		/// Three names differ here: the field mStatoFase, the column Stato and the wire name FOP4.
		/// The notification string follows the property name StatoFase, not the column.
		/// </summary>
		[DataMember(Name="FOP4")]
		[Column(Name="Stato")]
		[NoTemplate]
		public StatoFaseProduzione StatoFase	{
			get { return mStatoFase ; }
			set {
				if ( mStatoFase != value ) {
					RaiseNotifyPropertyChanging("StatoFase");
					mStatoFase = value;
					RaiseNotifyPropertyChanged("StatoFase");
				}
			}
		}
		
		/// <summary>
		/// Nothing here keeps sequence numbers unique or ordered across the rows of an order, so
		/// two rows can hold the same value.
		/// </summary>
		[DataMember(Name="FOP5")]
		[Column(Name="Sequenza")]
		public int Sequenza	{
			get { return mSequenza ; }
			set {
				if ( mSequenza != value ) {
					RaiseNotifyPropertyChanging("Sequenza");
					mSequenza = value;
					RaiseNotifyPropertyChanged("Sequenza");
				}
			}
		}
		
		[DataMember(Name="FOP6")]
		[Column(Name="CodFase")]
		public string CodiceFase	{
			get { return mCodiceFase ; }
			set {
				// String != compares by value. Null and an empty string count as different, so
				// switching between them raises both notifications.
				if ( mCodiceFase != value ) {
					RaiseNotifyPropertyChanging("CodiceFase");
					mCodiceFase = value;
					RaiseNotifyPropertyChanged("CodiceFase");
				}
			}
		}
		
		/// <summary>
		/// Declares a 1024-character length for the description column, the only string here with
		/// an explicit length.
		/// </summary>
		[DataMember(Name="FOP7")]
		[Column(Name="Descrizione")]
		[StringLen(1024)]
		public string Descrizione	{
			get { return mDescrizione ; }
			set {
				if ( mDescrizione != value ) {
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		
		/// <summary>
		/// No link to QuantitaLavorata is enforced here. Negative quantities or a worked quantity
		/// larger than the quantity to work are both stored as given.
		/// </summary>
		[DataMember(Name="FOP8")]
		[Column(Name="QtaDaLavorare")]
		public decimal QuantitaDaLavorare	{
			get { return mQuantitaDaLavorare ; }
			set {
				// Decimal != ignores scale. Setting 1.00 when 1.0 is stored counts as no change,
				// so nothing is raised and the stored scale stays 1.0.
				if ( mQuantitaDaLavorare != value ) {
					RaiseNotifyPropertyChanging("QuantitaDaLavorare");
					mQuantitaDaLavorare = value;
					RaiseNotifyPropertyChanged("QuantitaDaLavorare");
				}
			}
		}
		
		[DataMember(Name="FOP9")]
		[Column(Name="QtaLavorata")]
		[NoTemplate]
		public decimal QuantitaLavorata	{
			get { return mQuantitaLavorata ; }
			set {
				if ( mQuantitaLavorata != value ) {
					RaiseNotifyPropertyChanging("QuantitaLavorata");
					mQuantitaLavorata = value;
					RaiseNotifyPropertyChanged("QuantitaLavorata");
				}
			}
		}
		
		/// <summary>
		/// The column is CodCentro while the property is CentroLavoro. Macchina and Personale
		/// likewise map to CodMacchina and CodOperaio, so queries must use the column names.
		/// </summary>
		[DataMember(Name="FOP10")]
		[Column(Name="CodCentro")]
		public string CentroLavoro	{
			get { return mCentroLavoro ; }
			set {
				if ( mCentroLavoro != value ) {
					RaiseNotifyPropertyChanging("CentroLavoro");
					mCentroLavoro = value;
					RaiseNotifyPropertyChanged("CentroLavoro");
				}
			}
		}
		
		[DataMember(Name="FOP11")]
		[Column(Name="CodMacchina")]
		public string Macchina	{
			get { return mMacchina ; }
			set {
				if ( mMacchina != value ) {
					RaiseNotifyPropertyChanging("Macchina");
					mMacchina = value;
					RaiseNotifyPropertyChanged("Macchina");
				}
			}
		}
		
		[DataMember(Name="FOP12")]
		[Column(Name="CodOperaio")]
		public string Personale	{
			get { return mPersonale ; }
			set {
				if ( mPersonale != value ) {
					RaiseNotifyPropertyChanging("Personale");
					mPersonale = value;
					RaiseNotifyPropertyChanged("Personale");
				}
			}
		}
		
		/// <summary>
		/// Times are ints while costs are decimals, so a time cannot hold a fraction of its unit.
		/// </summary>
		[DataMember(Name="FOP13")]
		[Column(Name="TempoManPrev")]
		public int TempoManodoperaPreventivo	{
			get { return mTempoManodoperaPreventivo ; }
			set {
				if ( mTempoManodoperaPreventivo != value ) {
					RaiseNotifyPropertyChanging("TempoManodoperaPreventivo");
					mTempoManodoperaPreventivo = value;
					RaiseNotifyPropertyChanged("TempoManodoperaPreventivo");
				}
			}
		}
		
		/// <summary>
		/// Wire names jump from FOP13 to FOP15, and likewise past 16, 18 and 20. Existing members
		/// keep their numbers, and a new member needs a name not already used in this contract.
		/// </summary>
		[DataMember(Name="FOP15")]
		[Column(Name="TempoManCons")]
		[NoTemplate]
		public int TempoManodoperaConsuntivo	{
			get { return mTempoManodoperaConsuntivo ; }
			set {
				if ( mTempoManodoperaConsuntivo != value ) {
					RaiseNotifyPropertyChanging("TempoManodoperaConsuntivo");
					mTempoManodoperaConsuntivo = value;
					RaiseNotifyPropertyChanged("TempoManodoperaConsuntivo");
				}
			}
		}
		
		/// <summary>
		/// This planned machining time uses the same int type as the labour time. Neither setter
		/// changes the matching cost property.
		/// </summary>
		[DataMember(Name="FOP17")]
		[Column(Name="TempoLavPrev")]
		public int TempoLavorazionePreventivo	{
			get { return mTempoLavorazionePreventivo ; }
			set {
				if ( mTempoLavorazionePreventivo != value ) {
					RaiseNotifyPropertyChanging("TempoLavorazionePreventivo");
					mTempoLavorazionePreventivo = value;
					RaiseNotifyPropertyChanged("TempoLavorazionePreventivo");
				}
			}
		}
		
		[DataMember(Name="FOP19")]
		[Column(Name="TempoLavCons")]
		[NoTemplate]
		public int TempoLavorazioneConsuntivo	{
			get { return mTempoLavorazioneConsuntivo ; }
			set {
				if ( mTempoLavorazioneConsuntivo != value ) {
					RaiseNotifyPropertyChanging("TempoLavorazioneConsuntivo");
					mTempoLavorazioneConsuntivo = value;
					RaiseNotifyPropertyChanged("TempoLavorazioneConsuntivo");
				}
			}
		}
		
		/// <summary>
		/// Planned and actual costs are independent fields. Setting a time or CostoUnitario never
		/// updates them, and a change to one raises notifications only under its own name.
		/// </summary>
		[DataMember(Name="FOP21")]
		[Column(Name="CostoManPrev")]
		public decimal CostoManodoperaPreventivo	{
			get { return mCostoManodoperaPreventivo ; }
			set {
				if ( mCostoManodoperaPreventivo != value ) {
					RaiseNotifyPropertyChanging("CostoManodoperaPreventivo");
					mCostoManodoperaPreventivo = value;
					RaiseNotifyPropertyChanged("CostoManodoperaPreventivo");
				}
			}
		}
		
		/// <summary>
		/// Unlike CostoManodoperaPreventivo, this carries NoTemplate, as does each Consuntivo time
		/// and cost.
		/// </summary>
		[DataMember(Name="FOP22")]
		[Column(Name="CostoManCons")]
		[NoTemplate]
		public decimal CostoManodoperaConsuntivo	{
			get { return mCostoManodoperaConsuntivo ; }
			set {
				if ( mCostoManodoperaConsuntivo != value ) {
					RaiseNotifyPropertyChanging("CostoManodoperaConsuntivo");
					mCostoManodoperaConsuntivo = value;
					RaiseNotifyPropertyChanged("CostoManodoperaConsuntivo");
				}
			}
		}
		
		[DataMember(Name="FOP23")]
		[Column(Name="CostoLavPrev")]
		public decimal CostoLavorazionePreventivo	{
			get { return mCostoLavorazionePreventivo ; }
			set {
				if ( mCostoLavorazionePreventivo != value ) {
					RaiseNotifyPropertyChanging("CostoLavorazionePreventivo");
					mCostoLavorazionePreventivo = value;
					RaiseNotifyPropertyChanged("CostoLavorazionePreventivo");
				}
			}
		}
		
		[DataMember(Name="FOP24")]
		[Column(Name="CostoLavCons")]
		[NoTemplate]
		public decimal CostoLavorazioneConsuntivo	{
			get { return mCostoLavorazioneConsuntivo ; }
			set {
				if ( mCostoLavorazioneConsuntivo != value ) {
					RaiseNotifyPropertyChanging("CostoLavorazioneConsuntivo");
					mCostoLavorazioneConsuntivo = value;
					RaiseNotifyPropertyChanged("CostoLavorazioneConsuntivo");
				}
			}
		}
		
		/// <summary>
		/// A plain int with no range or allowed-value check, stored and notified like the other
		/// ints.
		/// </summary>
		[DataMember(Name="FOP25")]
		[Column(Name="RelazioneFasi")]
		public int RelazioneFasi	{
			get { return mRelazioneFasi ; }
			set {
				if ( mRelazioneFasi != value ) {
					RaiseNotifyPropertyChanging("RelazioneFasi");
					mRelazioneFasi = value;
					RaiseNotifyPropertyChanged("RelazioneFasi");
				}
			}
		}
		
		[DataMember(Name="FOP26")]
		[Column(Name="CodUnMis")]
		public string UnitaMisura	{
			get { return mUnitaMisura ; }
			set {
				if ( mUnitaMisura != value ) {
					RaiseNotifyPropertyChanging("UnitaMisura");
					mUnitaMisura = value;
					RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}
		
		/// <summary>
		/// Stored directly. Nothing in this class multiplies it by a quantity or time, so any total
		/// built from it lives elsewhere.
		/// </summary>
		[DataMember(Name="FOP27")]
		[Column(Name="CostoUnit")]
		public decimal CostoUnitario	{
			get { return mCostoUnitario ; }
			set {
				if ( mCostoUnitario != value ) {
					RaiseNotifyPropertyChanging("CostoUnitario");
					mCostoUnitario = value;
					RaiseNotifyPropertyChanged("CostoUnitario");
				}
			}
		}
		
		/// <summary>
		/// Any int, negatives included, is accepted. Its wire name FOP28 continues the numbering
		/// with no gap after FOP27.
		/// </summary>
		[DataMember(Name="FOP28")]
		[Column(Name="DeltaFase")]
		public int DeltaFase	{
			get { return mDeltaFase ; }
			set {
				if ( mDeltaFase != value ) {
					RaiseNotifyPropertyChanging("DeltaFase");
					mDeltaFase = value;
					RaiseNotifyPropertyChanged("DeltaFase");
				}
			}
		}
		
		/// <summary>
		/// Like the other NoTemplate members, this uses the plain change-notifying setter. Nothing
		/// here derives it from neighbouring rows.
		/// </summary>
		[DataMember(Name="FOP29")]
		[Column(Name="QtaDispFasePrecedente")]
		[NoTemplate]
		public decimal QuantitataDisponibileFasePrecedente	{
			get { return mQuantitataDisponibileFasePrecedente ; }
			set {
				if ( mQuantitataDisponibileFasePrecedente != value ) {
					RaiseNotifyPropertyChanging("QuantitataDisponibileFasePrecedente");
					mQuantitataDisponibileFasePrecedente = value;
					RaiseNotifyPropertyChanged("QuantitataDisponibileFasePrecedente");
				}
			}
		}
		
		[DataMember(Name="FOP30")]
		[Column(Name="QtaDispFaseSuccessiva")]
		[NoTemplate]
		public decimal QuantitataDisponibileFaseSuccessiva	{
			get { return mQuantitataDisponibileFaseSuccessiva ; }
			set {
				if ( mQuantitataDisponibileFaseSuccessiva != value ) {
					RaiseNotifyPropertyChanging("QuantitataDisponibileFaseSuccessiva");
					mQuantitataDisponibileFaseSuccessiva = value;
					RaiseNotifyPropertyChanged("QuantitataDisponibileFaseSuccessiva");
				}
			}
		}
		
		[DataMember(Name="FOP31")]
		[Column(Name="CostiOrari")]
		public bool CostiOrari	{
			get { return mCostiOrari ; }
			set {
				if ( mCostiOrari != value ) {
					RaiseNotifyPropertyChanging("CostiOrari");
					mCostiOrari = value;
					RaiseNotifyPropertyChanged("CostiOrari");
				}
			}
		}
		
		/// <summary>
		/// Kept separate from CostoManodoperaPreventivo. Setting one does not copy into the other,
		/// so both must be filled when a row is built.
		/// </summary>
		[DataMember(Name="FOP32")]
		[Column(Name="CostoManodoperaAnagrafico")]
		public decimal CostoManodoperaAnagrafico	{
			get { return mCostoManodoperaAnagrafico ; }
			set {
				if ( mCostoManodoperaAnagrafico != value ) {
					RaiseNotifyPropertyChanging("CostoManodoperaAnagrafico");
					mCostoManodoperaAnagrafico = value;
					RaiseNotifyPropertyChanged("CostoManodoperaAnagrafico");
				}
			}
		}
		
		/// <summary>
		/// Like the labour registry cost above, this mirrors nothing automatically. Its column name
		/// equals the property name, unlike the abbreviated columns earlier.
		/// </summary>
		[DataMember(Name="FOP33")]
		[Column(Name="CostoLavorazioneAnagrafico")]
		public decimal CostoLavorazioneAnagrafico	{
			get { return mCostoLavorazioneAnagrafico ; }
			set {
				if ( mCostoLavorazioneAnagrafico != value ) {
					RaiseNotifyPropertyChanging("CostoLavorazioneAnagrafico");
					mCostoLavorazioneAnagrafico = value;
					RaiseNotifyPropertyChanged("CostoLavorazioneAnagrafico");
				}
			}
		}
		
		/// <summary>
		/// A stored flag with no effect inside this class. Changing it raises notifications only
		/// and triggers no detail generation here.
		/// </summary>
		[DataMember(Name="FOP34")]
		[Column(Name="GeneraDettagli")]
		public bool GeneraDettagli	{
			get { return mGeneraDettagli ; }
			set {
				if ( mGeneraDettagli != value ) {
					RaiseNotifyPropertyChanging("GeneraDettagli");
					mGeneraDettagli = value;
					RaiseNotifyPropertyChanged("GeneraDettagli");
				}
			}
		}
		
		/// <summary>
		/// Defaults to 0 on a new row. Zero is accepted as a value, and nothing here checks that a
		/// referenced source row exists.
		/// </summary>
		[DataMember(Name="FOP35")]
		[Column(Name="IdDistintaOriginale")]
		public int IdDistintaOriginale	{
			get { return mIdDistintaOriginale ; }
			set {
				if ( mIdDistintaOriginale != value ) {
					RaiseNotifyPropertyChanging("IdDistintaOriginale");
					mIdDistintaOriginale = value;
					RaiseNotifyPropertyChanged("IdDistintaOriginale");
				}
			}
		}
		
		/// <summary>
		/// Paired with IdDistintaOriginale, but each is set on its own. Setting one leaves the
		/// other unchanged, so a row can hold a row id without its parent id.
		/// </summary>
		[DataMember(Name="FOP36")]
		[Column(Name="IdRigaDistintaOriginale")]
		public int IdRigaDistintaOriginale	{
			get { return mIdRigaDistintaOriginale ; }
			set {
				if ( mIdRigaDistintaOriginale != value ) {
					RaiseNotifyPropertyChanging("IdRigaDistintaOriginale");
					mIdRigaDistintaOriginale = value;
					RaiseNotifyPropertyChanged("IdRigaDistintaOriginale");
				}
			}
		}
	    
	    
	}  // class RigaFaseOrdineProduzione
	
} // namespace Pellarex.Produzione
