using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Qualita
{
	/// <summary>
	/// Lookup card for document types. Its code shares the column name with
	/// DocumentazioneEntity.Tipologia.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TipologieQualitaEntity : AbstractCardEntity
	{
		#region Private Members

		private string mCodice;
		private string mDescrizione;
		#endregion

		#region Constructor
		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="TipologieQualitaEntity" />.
		/// </summary>
		public TipologieQualitaEntity()
		{
		}

		#endregion

		#region Overridables

		/// <summary>
		/// Mette in atto le regole di validazione dell'entity.
		/// </summary>
		/// <param name="messageList">Collezione di messaggi da aggiornare.</param>
		protected override void OnIsValid(MessageList messageList)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Codice is not marked Required and OnIsValid adds no rule, so an empty code raises no
		/// message from this class.
		/// </summary>
		[DataMember]
		[Column( Name = "CodTipologia" )]
		public string Codice
		{
			get
			{
				return mCodice;
			}

			set
			{
				if( mCodice != value )
				{
					RaiseNotifyPropertyChanging( "Codice" );
					mCodice = value;
					RaiseNotifyPropertyChanged( "Codice" );
				}
			}
		} // property Codice

		[DataMember]
		[Column( Name = "Descrizione" )]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}

			set
			{
				if( mDescrizione != value )
				{
					RaiseNotifyPropertyChanging( "Descrizione" );
					mDescrizione = value;
					RaiseNotifyPropertyChanged( "Descrizione" );
				}
			}
		} // property Descrizione
		#endregion

	}
}
