using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Qualita
{
	/// <summary>
	/// Lookup card for subcategories. Its code maps to CodSottoCategoria, as
	/// DocumentazioneEntity.SottoCategoria does.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class SottoCategorieEntity : AbstractCardEntity
	{
		#region Private Members
		
		private string mCodice;
		private string mDescrizione;
		
		#endregion

		#region Constructor
		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="SottoCategorieEntity" />.
		/// </summary>
		public SottoCategorieEntity()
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
		/// No Required attribute and no rule in OnIsValid, so a missing code raises no message from
		/// this class.
		/// </summary>
		[DataMember]
		[Column( Name = "CodSottoCategoria" )]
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
