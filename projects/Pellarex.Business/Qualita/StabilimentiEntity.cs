/*
 * Holds a plant record: a code, a description and postal address fields, all strings mapped to
 * named columns. Each property follows one setter pattern that raises the changing and changed
 * notifications only when the new value differs from the stored one. OnIsValid adds no validation
 * rules.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class StabilimentiEntity : AbstractCardEntity
	{
		#region Private Members
		
		/// <summary>
		/// All fields are strings and start as null; the constructor assigns none of them.
		/// </summary>
		private string mCodice;
		private string mDescrizione;
		private string mIndirizzo;
		private string mCitta;
		private string mCap;
		private string mProvincia;
		private string mNazione;
		#endregion

		#region Constructor
		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="StabilimentiEntity" />.
		/// </summary>
		public StabilimentiEntity()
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
		/// Codice maps to column CodStabilimento and Nazione to CodNazione, while the notifications
		/// use the property names.
		/// </summary>
		[DataMember]
		[Column( Name = "CodStabilimento" )]
		public string Codice
		{
			get
			{
				return mCodice;
			}

			// String != compares by value, so setting an equal string from another instance raises
			// no notification, and null to null is also no change.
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


		[DataMember]
		[Column( Name = "Indirizzo" )]
		public string Indirizzo
		{
			get
			{
				return mIndirizzo;
			}

			set
			{
				if( mIndirizzo != value )
				{
					RaiseNotifyPropertyChanging( "Indirizzo" );
					mIndirizzo = value;
					RaiseNotifyPropertyChanged( "Indirizzo" );
				}
			}
		} // property Indirizzo

		[DataMember]
		[Column( Name = "Citta" )]
		public string Citta
		{
			get
			{
				return mCitta;
			}

			set
			{
				if( mCitta != value )
				{
					RaiseNotifyPropertyChanging( "Citta" );
					mCitta = value;
					RaiseNotifyPropertyChanged( "Citta" );
				}
			}
		} // property Citta

		/// <summary>
		/// Cap is stored as a string, so leading zeros and non-digit characters are kept as given.
		/// </summary>
		[DataMember]
		[Column( Name = "Cap" )]
		public string Cap
		{
			get
			{
				return mCap;
			}

			set
			{
				if( mCap != value )
				{
					RaiseNotifyPropertyChanging( "Cap" );
					mCap = value;
					RaiseNotifyPropertyChanged( "Cap" );
				}
			}
		} // property Cap

		[DataMember]
		[Column( Name = "Provincia" )]
		public string Provincia
		{
			get
			{
				return mProvincia;
			}

			set
			{
				if( mProvincia != value )
				{
					RaiseNotifyPropertyChanging( "Provincia" );
					mProvincia = value;
					RaiseNotifyPropertyChanged( "Provincia" );
				}
			}
		} // property Provincia

		[DataMember]
		[Column( Name = "CodNazione" )]
		public string Nazione
		{
			get
			{
				return mNazione;
			}

			set
			{
				if( mNazione != value )
				{
					RaiseNotifyPropertyChanging( "Nazione" );
					mNazione = value;
					RaiseNotifyPropertyChanged( "Nazione" );
				}
			}
		} // property Nazione
		#endregion

	}
}
