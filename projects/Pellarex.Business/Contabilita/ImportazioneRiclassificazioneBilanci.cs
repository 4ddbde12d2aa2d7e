/*
 * Defines the state of an import wizard entity whose inputs include a schema name and a file name,
 * together with three row types derived from AbstractTempTableItem. The entity carries a
 * description, a title, an import type, a flag on totals and the short id of a target layout. It
 * also holds temporary tables for rows read, the simulation, and positive and negative outcomes.
 * Every property except BinaryResult compares the new value with the stored one and, only on a
 * difference, raises a changing notification, stores the value, then raises a changed
 * notification. The row classes tie each property to a column through Column attributes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ImportazioneRiclassificazioneBilanciEntity : AbstractWizardEntity	
	{
		private string mSchemaImportazione;
		private string mNomeFile;
		private string mDescrizione;
		private string mTitoloBilancio;
		private TempTable mRigheBilancioLette;
		/// <summary>
		/// A short, so this id ranges from -32768 to 32767, unlike the int IdBilancio carried by
		/// the outcome rows below.
		/// </summary>
		private short mIdBilancioRiclassificato;
		private TipoImportazioneBilancio mTipoImportazione;
		private TempTable mSimulazione;
		private bool mWarningBloccanti;
		private TempTable mEsitoPositivo;
		private TempTable1N mEsitoNegativo;
		private bool mGestisciTotaliSuTitolo;

		/// <summary>
		/// Required, like NomeFile, marks this as an expected input; Descrizione and TitoloBilancio
		/// carry no such attribute.
		/// </summary>
		[DataMember]
		[Required]
		public string SchemaImportazione
		{
			get { return mSchemaImportazione; }
			set
			{
				// String != compares contents ordinally, so re-assigning equal text from another
				// instance raises no events, while going from null to an empty string counts as a
				// change.
				if (mSchemaImportazione != value)
				{
					RaiseNotifyPropertyChanging("SchemaImportazione");
					mSchemaImportazione = value;
					RaiseNotifyPropertyChanged("SchemaImportazione");
				}
			}
		}

		[DataMember]
		[Required]
		public string NomeFile
		{
			get { return mNomeFile; }
			set
			{
				if (mNomeFile != value)
				{
					RaiseNotifyPropertyChanging("NomeFile");
					mNomeFile = value;
					RaiseNotifyPropertyChanged("NomeFile");
				}
			}
		}

		[DataMember]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		[DataMember]
		public string TitoloBilancio
		{
			get { return mTitoloBilancio; }
			set
			{
				if (mTitoloBilancio != value)
				{
					RaiseNotifyPropertyChanging("TitoloBilancio");
					mTitoloBilancio = value;
					RaiseNotifyPropertyChanged("TitoloBilancio");
				}
			}
		}

		[DataMember]
		public short IdBilancioRiclassificato
		{
			get { return mIdBilancioRiclassificato; }
			set
			{
				if (mIdBilancioRiclassificato != value)
				{
					RaiseNotifyPropertyChanging("IdBilancioRiclassificato");
					mIdBilancioRiclassificato = value;
					RaiseNotifyPropertyChanged("IdBilancioRiclassificato");
				}
			}
		}


		[DataMember]
		public TipoImportazioneBilancio TipoImportazione
		{
			get { return mTipoImportazione; }
			set
			{
				// Enum != compares underlying values, so a cast numeric value with no named member
				// is still stored and notified like any other.
				if (mTipoImportazione != value)
				{
					RaiseNotifyPropertyChanging("TipoImportazione");
					mTipoImportazione = value;
					RaiseNotifyPropertyChanged("TipoImportazione");
				}
			}
		}
		
		[DataMember]
		public bool WarningBloccanti
		{
			get { return mWarningBloccanti; }
			set
			{
				if (mWarningBloccanti != value)
				{
					RaiseNotifyPropertyChanging("WarningBloccanti");
					mWarningBloccanti = value;
					RaiseNotifyPropertyChanged("WarningBloccanti");
				}
			}
		}

		[DataMember]
		public bool GestisciTotaliSuTitolo
		{
			get { return mGestisciTotaliSuTitolo; }
			set
			{
				if (mGestisciTotaliSuTitolo != value)
				{
					RaiseNotifyPropertyChanging("GestisciTotaliSuTitolo");
					mGestisciTotaliSuTitolo = value;
					RaiseNotifyPropertyChanged("GestisciTotaliSuTitolo");
				}
			}
		}

		[DataMember]
		public TempTable RigheBilancioLette
		{
			get { return mRigheBilancioLette; }
			set
			{
				if (mRigheBilancioLette != value)
				{
					RaiseNotifyPropertyChanging("RigheBilancioLette");
					mRigheBilancioLette = value;
					RaiseNotifyPropertyChanged("RigheBilancioLette");
				}
			}
		}

		[DataMember]
		public TempTable Simulazione
		{
			get { return mSimulazione; }
			set
			{
				if (mSimulazione != value)
				{
					RaiseNotifyPropertyChanging("Simulazione");
					mSimulazione = value;
					RaiseNotifyPropertyChanged("Simulazione");
				}
			}
		}

		[DataMember]
		public TempTable EsitoPositivo
		{
			get { return mEsitoPositivo; }
			set
			{
				if (mEsitoPositivo != value)
				{
					RaiseNotifyPropertyChanging("EsitoPositivo");
					mEsitoPositivo = value;
					RaiseNotifyPropertyChanged("EsitoPositivo");
				}
			}
		}

		[DataMember]
		public TempTable1N EsitoNegativo
		{
			get { return mEsitoNegativo; }
			set
			{
				if (mEsitoNegativo != value)
				{
					RaiseNotifyPropertyChanging("EsitoNegativo");
					mEsitoNegativo = value;
					RaiseNotifyPropertyChanged("EsitoNegativo");
				}
			}
		}

		/// <summary>
		/// An auto-property, so unlike its neighbours assigning it raises neither notification; it
		/// is still serialized as a data member.
		/// </summary>
		[DataMember]
		public BinaryResultEntity BinaryResult { get; set; }

		/// <summary>
		/// Returns the four names Filtri, Simulazione, ListaControllo and Esito in a new list on
		/// each call, so edits by a caller never reach the next call.
		/// </summary>
		protected override List<string> GetEntityStates()
		{
			return new List<string>(new string[] { "Filtri", "Simulazione", "ListaControllo", "Esito" });
		}
	}


	/// <summary>
	/// One row as shown in the simulation; rows point at each other through short ids (IdRigaPadre,
	/// IdRigaTotale) and carry their own Ordinamento value.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaSimulazioneImportazioneBilancio : AbstractTempTableItem
	{
		private short mIdRiga;
		private short mIdRigaTotale;
		private string mDescrizione;
		private string mCodConto;
		private SezioneBilancio mSezione;
		private TipoBilancioRiclassificatoVisualizza mVisualizza;
		private TipoBilancioRiclassificatoFormatoRiga mFormato;
		private TipoBilancioRiclassificatoSommaConto mSommaConti;
		private short mIdRigaPadre;
		private short mOrdinamento;
		private Segno mTipoOperazione;
		private bool mRigaNonPiuAttiva;


		/// <summary>
		/// The Column name equals the property name here and on every row property below, so
		/// renaming a property without touching its attribute leaves the mapped column unchanged.
		/// </summary>
		[DataMember]
		[Column(Name = "IdRiga")]
		public short IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRigaTotale")]
		public short IdRigaTotale
		{
			get { return mIdRigaTotale; }
			set
			{
				if (mIdRigaTotale != value)
				{
					RaiseNotifyPropertyChanging("IdRigaTotale");
					mIdRigaTotale = value;
					RaiseNotifyPropertyChanged("IdRigaTotale");
				}
			}
		}


		/// <summary>
		/// StringLen declares 100 for Descrizione; CodConto below carries the same figure.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		[StringLen(100)]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}


		[DataMember]
		[Column(Name = "CodConto")]
		[StringLen(100)]
		public string CodConto
		{
			get { return mCodConto; }
			set
			{
				if (mCodConto != value)
				{
					RaiseNotifyPropertyChanging("CodConto");
					mCodConto = value;
					RaiseNotifyPropertyChanged("CodConto");
				}
			}
		}

		[DataMember]
		[Column(Name = "Sezione")]
		public SezioneBilancio Sezione
		{
			get { return mSezione; }
			set
			{
				if (mSezione != value)
				{
					RaiseNotifyPropertyChanging("Sezione");
					mSezione = value;
					RaiseNotifyPropertyChanged("Sezione");
				}
			}
		}

		[DataMember]
		[Column(Name = "Visualizza")]
		public TipoBilancioRiclassificatoVisualizza Visualizza
		{
			get { return mVisualizza; }
			set
			{
				if (mVisualizza != value)
				{
					RaiseNotifyPropertyChanging("Visualizza");
					mVisualizza = value;
					RaiseNotifyPropertyChanged("Visualizza");
				}
			}
		}

		[DataMember]
		[Column(Name = "Formato")]
		public TipoBilancioRiclassificatoFormatoRiga Formato
		{
			get { return mFormato; }
			set
			{
				if (mFormato != value)
				{
					RaiseNotifyPropertyChanging("Formato");
					mFormato = value;
					RaiseNotifyPropertyChanged("Formato");
				}
			}
		}

		[DataMember]
		[Column(Name = "SommaConti")]
		public TipoBilancioRiclassificatoSommaConto SommaConti
		{
			get { return mSommaConti; }
			set
			{
				if (mSommaConti != value)
				{
					RaiseNotifyPropertyChanging("SommaConti");
					mSommaConti = value;
					RaiseNotifyPropertyChanged("SommaConti");
				}
			}
		}

		/// <summary>
		/// A short like IdRiga, so a parent reference can hold any value from -32768 to 32767, with
		/// 0 as the default on a new row.
		/// </summary>
		[DataMember]
		[Column(Name = "IdRigaPadre")]
		public short IdRigaPadre
		{
			get { return mIdRigaPadre; }
			set
			{
				if (mIdRigaPadre != value)
				{
					RaiseNotifyPropertyChanging("IdRigaPadre");
					mIdRigaPadre = value;
					RaiseNotifyPropertyChanged("IdRigaPadre");
				}
			}
		}

		[DataMember]
		[Column(Name = "Ordinamento")]
		public short Ordinamento
		{
			get { return mOrdinamento; }
			set
			{
				if (mOrdinamento != value)
				{
					RaiseNotifyPropertyChanging("Ordinamento");
					mOrdinamento = value;
					RaiseNotifyPropertyChanged("Ordinamento");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoOperazione")]
		public Segno TipoOperazione
		{
			get { return mTipoOperazione; }
			set
			{
				if (mTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging("TipoOperazione");
					mTipoOperazione = value;
					RaiseNotifyPropertyChanged("TipoOperazione");
				}
			}
		}

		/// <summary>
		/// False on every new row until set.
		/// </summary>
		[DataMember]
		[Column(Name = "RigaNonPiuAttiva")]
		public bool RigaNonPiuAttiva
		{
			get { return mRigaNonPiuAttiva; }
			set
			{
				if (mRigaNonPiuAttiva != value)
				{
					RaiseNotifyPropertyChanging("RigaNonPiuAttiva");
					mRigaNonPiuAttiva = value;
					RaiseNotifyPropertyChanged("RigaNonPiuAttiva");
				}
			}
		}


	}


	/// <summary>
	/// Outcome row for a successful import, mapping an int id and a description to the IdBilancio
	/// and Descrizione columns.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaImportazioneBilancioEsitoPositivo : AbstractTempTableItem
	{
		/// <summary>
		/// Declared int while the entity's IdBilancioRiclassificato is short: an id of 40000 fits
		/// here, but converting it to short throws in a checked context and wraps to -25536 in an
		/// unchecked one.
		/// </summary>
		private int mIdBilancio;
		private string mDescrizione;


		[DataMember]
		[Column(Name = "IdBilancio")]
		public int IdBilancio
		{
			get { return mIdBilancio; }
			set
			{
				if (mIdBilancio != value)
				{
					RaiseNotifyPropertyChanging("IdBilancio");
					mIdBilancio = value;
					RaiseNotifyPropertyChanged("IdBilancio");
				}
			}
		}


		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione	
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
	}

	/// <summary>
	/// Outcome row for a failed import, pairing the id with an error text and its message type.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaImportazioneBilancioEsitoNegativo : AbstractTempTableItem
	{
		private int mIdBilancio;
		private string mErrore;
		private MessageType mTipoErrore;

		[DataMember]
		[Column(Name = "IdBilancio")]
		public int IdBilancio
		{
			get { return mIdBilancio; }
			set
			{
				if (mIdBilancio != value)
				{
					RaiseNotifyPropertyChanging("IdBilancio");
					mIdBilancio = value;
					RaiseNotifyPropertyChanged("IdBilancio");
				}
			}
		}


		[DataMember]
		[Column(Name = "Errore")]
		public string Errore
		{
			get { return mErrore; }
			set
			{
				if (mErrore != value)
				{
					RaiseNotifyPropertyChanging("Errore");
					mErrore = value;
					RaiseNotifyPropertyChanged("Errore");
				}
			}
		}

		/// <summary>
		/// Holds the zero value of MessageType until assigned.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoErrore")]
		public MessageType TipoErrore
		{
			get { return mTipoErrore; }
			set
			{
				if (mTipoErrore != value)
				{
					RaiseNotifyPropertyChanging("TipoErrore");
					mTipoErrore = value;
					RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}

	}
}
