/*
 * Carries a quality document record: its id, code, revision number, description, classification
 * codes, notes and four dates, each mapped to a named column. Every mapped property uses the same
 * setter: compare with the stored field, raise the changing notification, assign, then raise the
 * changed notification, so assigning an equal value raises nothing. OnIsValid adds no rules of its
 * own, and the only marker here is Required on Codice. Three trailing revision flags are plain
 * auto-properties marked NoTemplate, with no column and no notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DocumentazioneEntity : AbstractCardEntity
	{
		#region Private Members
		/// <summary>
		/// The id and revision fields are non-nullable ints, so they read 0 until a value is
		/// assigned.
		/// </summary>
		private int mIdDocumentazione;
		private string mClasseQualita;
		private string mCodice;
		private int mNrRevisione;
		private string mDescrizione;
		private string mSede;
		private string mCategoria;
		private string mSottoCategoria;
		private string mTipologia;
		private string mAnnotazioni;
		/// <summary>
		/// The date fields are non-nullable DateTime, so a date that was never set reads as
		/// DateTime.MinValue rather than null.
		/// </summary>
		private System.DateTime mDataEmissione;
		private System.DateTime mDataRevisione;
		private System.DateTime mDataScadenza;
		private System.DateTime mFineValidita;
		#endregion

		#region Constructor

		/// <summary>
		/// Sets nothing, so every field keeps its language default: null strings, 0 ints and
		/// DateTime.MinValue dates.
		/// </summary>
		public DocumentazioneEntity()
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

		[DataMember]
		[Column( Name = "IdDocumentazione" )]
		public int IdDocumentazione
		{
			get
			{
				return mIdDocumentazione;
			}

			set
			{
				if( mIdDocumentazione != value )
				{
					RaiseNotifyPropertyChanging( "IdDocumentazione" );
					mIdDocumentazione = value;
					RaiseNotifyPropertyChanged( "IdDocumentazione" );
				}
			}
		} // property IdDocumentazione

		/// <summary>
		/// From here on several property names differ from their column names: ClasseQualita maps
		/// to CodClasseQualita, Sede to CodSede, and the three classification codes likewise. The
		/// notifications use the property name, not the column name.
		/// </summary>
		[DataMember]
		[Column( Name = "CodClasseQualita" )]
		public string ClasseQualita
		{
			get
			{
				return mClasseQualita;
			}

			set
			{
				if( mClasseQualita != value )
				{
					RaiseNotifyPropertyChanging( "ClasseQualita" );
					mClasseQualita = value;
					RaiseNotifyPropertyChanged( "ClasseQualita" );
				}
			}
		} // property ClasseQualita

		/// <summary>
		/// The only property in this class marked Required; OnIsValid does not check it itself.
		/// </summary>
		[DataMember]
		[Column( Name = "Codice" )]
		[Required]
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
		[Column( Name = "NrRevisione" )]
		public int NrRevisione
		{
			get
			{
				return mNrRevisione;
			}

			set
			{
				if( mNrRevisione != value )
				{
					RaiseNotifyPropertyChanging( "NrRevisione" );
					mNrRevisione = value;
					RaiseNotifyPropertyChanged( "NrRevisione" );
				}
			}
		} // property NrRevisione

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
		[Column( Name = "CodSede" )]
		public string Sede
		{
			get
			{
				return mSede;
			}

			set
			{
				if( mSede != value )
				{
					RaiseNotifyPropertyChanging( "Sede" );
					mSede = value;
					RaiseNotifyPropertyChanged( "Sede" );
				}
			}
		} // property Sede

		[DataMember]
		[Column( Name = "CodCategoria" )]
		public string Categoria
		{
			get
			{
				return mCategoria;
			}

			set
			{
				if( mCategoria != value )
				{
					RaiseNotifyPropertyChanging( "Categoria" );
					mCategoria = value;
					RaiseNotifyPropertyChanged( "Categoria" );
				}
			}
		} // property Categoria

		[DataMember]
		[Column( Name = "CodSottoCategoria" )]
		public string SottoCategoria
		{
			get
			{
				return mSottoCategoria;
			}

			set
			{
				if( mSottoCategoria != value )
				{
					RaiseNotifyPropertyChanging( "SottoCategoria" );
					mSottoCategoria = value;
					RaiseNotifyPropertyChanged( "SottoCategoria" );
				}
			}
		} // property SottoCategoria

		[DataMember]
		[Column( Name = "CodTipologia" )]
		public string Tipologia
		{
			get
			{
				return mTipologia;
			}

			set
			{
				if( mTipologia != value )
				{
					RaiseNotifyPropertyChanging( "Tipologia" );
					mTipologia = value;
					RaiseNotifyPropertyChanged( "Tipologia" );
				}
			}
		} // property Tipologia

		[DataMember]
		[Column( Name = "Annotazioni" )]
		public string Annotazioni
		{
			get
			{
				return mAnnotazioni;
			}

			set
			{
				if( mAnnotazioni != value )
				{
					RaiseNotifyPropertyChanging( "Annotazioni" );
					mAnnotazioni = value;
					RaiseNotifyPropertyChanged( "Annotazioni" );
				}
			}
		} // property Annotazioni

		[DataMember]
		[Column( Name = "DataEmissione" )]
		public System.DateTime DataEmissione
		{
			get
			{
				return mDataEmissione;
			}

			set
			{
				// DateTime equality compares ticks only, here and in the other three date setters,
				// so assigning the same instant with a different Kind counts as no change and
				// raises no notification.
				if( mDataEmissione != value )
				{
					RaiseNotifyPropertyChanging( "DataEmissione" );
					mDataEmissione = value;
					RaiseNotifyPropertyChanged( "DataEmissione" );
				}
			}
		} // property DataEmissione
		[DataMember]
		[Column( Name = "DataRevisione" )]
		public System.DateTime DataRevisione
		{
			get
			{
				return mDataRevisione;
			}

			set
			{
				if( mDataRevisione != value )
				{
					RaiseNotifyPropertyChanging( "DataRevisione" );
					mDataRevisione = value;
					RaiseNotifyPropertyChanged( "DataRevisione" );
				}
			}
		} // property DataRevisione


		[DataMember]
		[Column( Name = "DataScadenza" )]
		public System.DateTime DataScadenza
		{
			get
			{
				return mDataScadenza;
			}

			set
			{
				if( mDataScadenza != value )
				{
					RaiseNotifyPropertyChanging( "DataScadenza" );
					mDataScadenza = value;
					RaiseNotifyPropertyChanged( "DataScadenza" );
				}
			}
		} // property DataScadenza

		[DataMember]
		[Column( Name = "FineValidita" )]
		public System.DateTime FineValidita
		{
			get
			{
				return mFineValidita;
			}

			set
			{
				if( mFineValidita != value )
				{
					RaiseNotifyPropertyChanging( "FineValidita" );
					mFineValidita = value;
					RaiseNotifyPropertyChanged( "FineValidita" );
				}
			}
		} // property FineValidita
		
		/// <summary>
		/// NoTemplate and the missing Column attribute set these three flags apart from the mapped
		/// fields; being auto-properties, changing them raises no notification.
		/// </summary>
		[DataMember]
		[NoTemplate]
		public bool NuovaRevisione { get; set; }
		
		[DataMember]
		[NoTemplate]
		public bool UltimaRevisione { get; set; }
		
		[DataMember]
		[NoTemplate]
		public bool UnicaRevisione { get; set; }
		#endregion

	}
}
