using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	/// <summary>
	/// Contract type master record. OnIsValid adds no messages, so the Required attributes are the
	/// only checks declared on this type.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute ( Namespace = "http://www.pellarex.it/entity" )]
	public class TipologieContrattiEntity : AbstractCardEntity
	{

		#region Proprietà pubblica

		/// <summary>
		/// Tipologia Contratto
		/// </summary>
		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.NoTemplateAttribute ]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodTipologiaContratto" )]
		public string TipologiaContratto
		{
			get
			{
				return this.mTipologiaContratto;
			}
			set
			{
				if ( this.mTipologiaContratto != value )
				{
					this.RaiseNotifyPropertyChanging ( "TipologiaContratto" );
					this.mTipologiaContratto = value;
					this.RaiseNotifyPropertyChanged ( "TipologiaContratto" );
				}
			}
		}
		private string mTipologiaContratto;

		/// <summary>
		/// Descrizione
		/// </summary>
		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "Descrizione" )]
		[Pellarex.EstroAF.RequiredAttribute ( )]
		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if ( this.mDescrizione != value )
				{
					this.RaiseNotifyPropertyChanging ( "Descrizione" );
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged ( "Descrizione" );
				}
			}
		}
		private string mDescrizione;




		/// <summary>
		/// Periodicità minima di rinnovo di questa tipologia
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "PeriodicitaRinnovo" )]
		[Pellarex.EstroAF.RequiredAttribute ( )]
		public int PeriodicitaRinnovo
		{
			get
			{
				return this.mPeriodicitaRinnovo;
			}
			set
			{
				// PeriodicitaRinnovo is an int marked Required, so it always holds a number. Zero
				// is stored and announced like any other value.
				if ( this.mPeriodicitaRinnovo != value )
				{
					this.RaiseNotifyPropertyChanging ( "PeriodicitaRinnovo" );
					this.mPeriodicitaRinnovo = value;
					this.RaiseNotifyPropertyChanged ( "PeriodicitaRinnovo" );
				}
			}
		}
		private int mPeriodicitaRinnovo;




		/// <summary>
		/// Indica se la tipologia del contratto prevede il rinnovo tacito del mancato rispetto della disdetta anticipata
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "RinnovoTacito" )]
		public bool RinnovoTacito
		{
			get
			{
				return this.mRinnovoTacito;
			}
			set
			{
				if ( this.mRinnovoTacito != value )
				{
					this.RaiseNotifyPropertyChanging ( "RinnovoTacito" );
					this.mRinnovoTacito = value;
					this.RaiseNotifyPropertyChanged ( "RinnovoTacito" );
				}
			}
		}
		private bool mRinnovoTacito;


		/// <summary>
		/// Indica se la tipologia del contratto prevede l'utilizzo di 31-12 come data di scadenza o si devono usare le date di inizio e fine inserite per calcolare i rinnovi
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "Scadenza31_12" )]
		public bool Scadenza3112
		{
			get
			{
				return this.mScadenza3112;
			}
			set
			{
				// Maps to the column Scadenza31_12. The underscore exists only in the column name,
				// not in the property name.
				if ( this.mScadenza3112 != value )
				{
					this.RaiseNotifyPropertyChanging ( "Scadenza3112" );
					this.mScadenza3112 = value;
					this.RaiseNotifyPropertyChanged ( "Scadenza3112" );
				}
			}
		}
		private bool mScadenza3112;


		/// <summary>
		/// Indica il preavviso della disdetta per questa tipologia di contratto
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "PreavvisoDisdetta" )]
		public int PreavvisoDisdetta
		{
			get
			{
				return this.mPreavvisoDisdetta;
			}
			set
			{
				if ( this.mPreavvisoDisdetta != value )
				{
					this.RaiseNotifyPropertyChanging ( "PreavvisoDisdetta" );
					this.mPreavvisoDisdetta = value;
					this.RaiseNotifyPropertyChanged ( "PreavvisoDisdetta" );
				}
			}
		}
		private int mPreavvisoDisdetta;



		/// <summary>
		/// Auto-property with no ColumnAttribute. It is serialized but raises no change notices
		/// when set.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[Pellarex.EstroAF.NoTemplateAttribute]
		public bool TipologiaContrattoUtilizzata
		{
			get;
			set;
		}

		#endregion

		#region Spostati da TipologieContrattiEntity (generato)
		/// <summary>
		/// Adds nothing to messageList, so validation of this type depends only on the attributes
		/// above.
		/// </summary>
		protected override void OnIsValid ( MessageList messageList )
		{
		}

		#endregion

	}
}
