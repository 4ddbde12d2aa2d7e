using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
	/// <summary>
	/// Rule that turns one document type into another. The rows in RigheTrasformazione list the
	/// fields to copy, and the flags choose which operations run on the generated document. The
	/// KnownType attributes let DataContract serialization carry the two ProprietaDocumento
	/// subclasses through the EDI properties, whose declared type is ProprietaDocumentoOperativo.
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ProprietaDocumentoVendita))]
	[KnownType(typeof(ProprietaDocumentoAcquisto))]
	public class CriteriTrasformazioneEntity : AbstractCardEntity
	{
		[DataMember]
		public OperazioniDocumenti OperazioniDocumenti { get; set; }

		/// <summary>
		/// Has no Column attribute, so it is serialized but not mapped to the table. The protected
		/// setter leaves SetProprietaDocumentoOrigine as the only public way to fill it.
		/// </summary>
		[DataMember]
		public ProprietaDocumentoOperativo ProprietaDocumentoOrigineEDI { get; protected set; }

		[DataMember]
		public ProprietaDocumentoOperativo ProprietaDocumentoDestinazioneEDI { get; protected set; }

		/// <summary>
		/// Id del record della tabella F_PARAMETRI_TRASF 
		/// </summary>
		private int mIdParametri;
		[DataMember]
		[Column(Name = "IdParametri")]
		public int IdParametri
		{
			get
			{
				return this.mIdParametri;
			}
			set
			{
				// Every setter in these entities follows this pattern. Changing is raised before
				// the field is written and Changed after it. Assigning the value already held
				// raises neither.
				if(this.mIdParametri != value)
				{
					this.RaiseNotifyPropertyChanging("IdParametri");
					this.mIdParametri = value;
					this.RaiseNotifyPropertyChanged("IdParametri");
				}
			}
		}

		/// <summary>
		/// Descrizione del record F_PARAMETRI_TRASF
		/// </summary>
		private string mDescrizione;
		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if(this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// Tipo origine è il campo che contiene il tipo documento di origine
		/// </summary>
		private TipologiaDocumento mTipoDocumentoOrigine;
		[DataMember]
		[Column(Name = "TipoDocumentoOrigine")]
		[Required]
		public TipologiaDocumento TipoDocumentoOrigine
		{
			get
			{
				return this.mTipoDocumentoOrigine;
			}
			set
			{
				if(this.TipoDocumentoOrigine != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumentoOrigine");
					this.mTipoDocumentoOrigine = value;
					this.RaiseNotifyPropertyChanged("TipoDocumentoOrigine");
				}
			}
		}



		private TipologiaDocumento mTipoDocumentoDestinazione;
		/// <summary>
		/// Tipo destinazione è il campo che contiene il documento di destinazione
		/// </summary>
		[DataMember]
		[Column(Name = "TipoDocumentoDestinazione")]
		[Required]

		public TipologiaDocumento TipoDocumentoDestinazione
		{
			get
			{
				return this.mTipoDocumentoDestinazione;
			}
			set
			{
				if(this.mTipoDocumentoDestinazione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumentoDestinazione");
					this.mTipoDocumentoDestinazione = value;
					this.RaiseNotifyPropertyChanged("TipoDocumentoDestinazione");
				}
			}
		}



		/// <summary>
		/// Nome della proprietà da cui prendere la origine dei campi
		/// </summary>
		private string mProprietaOrigine;
		[DataMember]
		[Column(Name = "ProprietaOrigine")]
		[Required]
		public string ProprietaOrigine
		{
			get
			{
				return this.mProprietaOrigine;
			}
			set
			{
				if(this.mProprietaOrigine != value)
				{
					this.RaiseNotifyPropertyChanging("ProprietaOrigine");
					this.mProprietaOrigine = value;
					this.RaiseNotifyPropertyChanged("ProprietaOrigine");
				}
			}
		}

		/// <summary>
		/// Nome della proprietà a cui dovranno essere assegnati i campi trasferiti
		/// </summary>
		private string mProprietaDestinazione;
		[DataMember]
		[Column(Name = "ProprietaDestinazione")]
		public string ProprietaDestinazione
		{
			get
			{
				return this.mProprietaDestinazione;
			}
			set
			{
				if(this.mProprietaDestinazione != value)
				{
					this.RaiseNotifyPropertyChanging("ProprietaDestinazione");
					this.mProprietaDestinazione = value;
					this.RaiseNotifyPropertyChanged("ProprietaDestinazione");
				}
			}
		}


		/// <summary>
		/// Proprietà da cui viene prelevata la classe di numerazione
		/// </summary>
		private string mClasseNumerazioneDestinazione;
		[DataMember]
		[Column(Name = "ClasseNumerazioneDestinazione")]
		public string ClasseNumerazioneDestinazione
		{
			get
			{
				return this.mClasseNumerazioneDestinazione;
			}
			set
			{
				if(this.mClasseNumerazioneDestinazione != value)
				{
					this.RaiseNotifyPropertyChanging("ClasseNumerazioneDestinazione");
					this.mClasseNumerazioneDestinazione = value;
					this.RaiseNotifyPropertyChanged("ClasseNumerazioneDestinazione");
				}
			}
		}


		/// <summary>
		/// Proprieta che indica se assegnare la classe di numerazione ad un documento
		/// </summary>
		private bool mNumeraDocumento;
		/// <summary>
		/// The property name is singular but the column is NumeraDocumenti. Keep the Column name if
		/// the property is renamed, or the mapping breaks.
		/// </summary>
		[DataMember]
		[Column(Name = "NumeraDocumenti")]
		public bool NumeraDocumento
		{
			get { return this.mNumeraDocumento; }
			set
			{
				if(this.mNumeraDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("NumeraDocumento");
					this.mNumeraDocumento = value;
					this.RaiseNotifyPropertyChanged("NumeraDocumento");
				}
			}
		}

		/// <summary>
		/// Proprieta che indica se dopo aver creato il documento si debba anche registrare
		/// in magazzino
		/// </summary>
		private bool mRegistraMagazzino;
		[DataMember]
		[Column(Name = "RegistraMagazzino")]
		public bool RegistraMagazzino
		{
			get { return this.mRegistraMagazzino; }
			set
			{
				if(this.mRegistraMagazzino != value)
				{
					this.RaiseNotifyPropertyChanging("RegistraMagazzino");
					this.mRegistraMagazzino = value;
					this.RaiseNotifyPropertyChanged("RegistraMagazzino");
				}
			}
		}

		/// <summary>
		/// Flag che indica se i warning di generazione trasformazione
		///  risultino non bloccanti ovvero se lasciar continuare ugualmente l'elaborazione
		///  in caso di warning
		/// </summary>
		private bool mWarningBloccanti;
		[DataMember]
		[Column(Name = "WarningBloccanti")]
		public bool WarningBloccanti
		{
			get { return this.mWarningBloccanti; }
			set
			{
				if(this.mWarningBloccanti != value)
				{
					this.RaiseNotifyPropertyChanging("WarningBloccanti");
					this.mWarningBloccanti = value;
					this.RaiseNotifyPropertyChanged("WarningBloccanti");
				}
			}
		}

		/// <summary>
		/// Proprieta che indica se il documento dovra essere registrato
		/// </summary>
		private bool mRegistraDocumento;
		[DataMember]
		[Column(Name = "RegistraDocumento")]
		public bool RegistraDocumento
		{
			get { return this.mRegistraDocumento; }
			set
			{
				if(this.mRegistraDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("RegistraDocumento");
					this.mRegistraDocumento = value;
					this.RaiseNotifyPropertyChanged("RegistraDocumento");
				}
			}
		}

		/// <summary>
		/// Proprieta che indica se il documento dovra essere stampato
		/// </summary>
		private bool mStampaDocumento;
		[DataMember]
		[Column(Name = "StampaDocumento")]
		public bool StampaDocumento
		{
			get { return mStampaDocumento; }
			set
			{
				if(this.mStampaDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("StampaDocumento");
					this.mStampaDocumento = value;
					this.RaiseNotifyPropertyChanged("StampaDocumento");
				}
			}
		}

		/// <summary>
		/// Proprieta che indica se il documento dovra stampare la scheda di trasporto
		/// </summary>
		private bool mStampaSchedaTrasporto;
		[DataMember]
		[Column(Name = "StampaSchedaTrasporto")]
		public bool StampaSchedaTrasporto
		{
			get { return mStampaSchedaTrasporto; }
			set
			{
				if(this.mStampaSchedaTrasporto != value)
				{
					this.RaiseNotifyPropertyChanging("StampaSchedaTrasporto");
					this.mStampaSchedaTrasporto = value;
					this.RaiseNotifyPropertyChanged("StampaSchedaTrasporto");
				}
			}
		}




		/// <summary>
		/// Indica se il parametro corrente viene salvato come default 
		/// </summary>
		private bool mCriterioDefault;
		[DataMember]
		[Column(Name = "CriterioDefault")]
		public bool CriterioDefault
		{
			get { return this.mCriterioDefault; }
			set
			{
				if(this.mCriterioDefault != value)
				{
					this.RaiseNotifyPropertyChanging("CriterioDefault");
					this.mCriterioDefault = value;
					this.RaiseNotifyPropertyChanged("CriterioDefault");
				}
			}
		}


		/// <summary>
		/// Indica se la causale viene preseleziona di default
		/// </summary>
		private bool mPredefinito;
		[DataMember]
		[Column(Name = "Predefinito")]
		public bool Predefinito
		{
			get { return this.mPredefinito; }
			set
			{
				if(this.mPredefinito != value)
				{
					this.RaiseNotifyPropertyChanging("Predefinito");
					this.mPredefinito = value;
					this.RaiseNotifyPropertyChanged("Predefinito");
				}
			}
		}

		/// <summary>
		/// Indica un record protetto dalla cancellazione
		/// </summary>
		private bool mNoCanc;
		[DataMember]
		[Column(Name = "NoCanc")]
		public bool NoCanc
		{
			get { return this.mNoCanc; }
			set
			{
				if(this.mNoCanc != value)
				{
					this.RaiseNotifyPropertyChanging("NoCanc");
					this.mNoCanc = value;
					this.RaiseNotifyPropertyChanged("NoCanc");
				}
			}
		}


		/// <summary>
		/// Flag che controlla se la trasformazione dovra anche aggiornare i campi NCP delle aree specificate
		/// </summary>
		private bool mImportaCampiNCPCrossArea;
		[DataMember]
		[Column(Name = "ImportaCampiNCPCrossArea")]
		public bool ImportaCampiNCPCrossArea
		{
			get { return mImportaCampiNCPCrossArea; }
			set
			{
				if(this.mImportaCampiNCPCrossArea != value)
				{
					this.RaiseNotifyPropertyChanging("ImportaCampiNCPCrossArea");
					this.mImportaCampiNCPCrossArea = value;
					this.RaiseNotifyPropertyChanged("ImportaCampiNCPCrossArea");
				}
			}
		}


		/// <summary>
		/// Has no Column attribute. OnIsValid and EliminaCampi enumerate it without a null check,
		/// so it must be assigned before either runs.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaTrasformazione> RigheTrasformazione { get; set; }


		/// <summary>
		/// Each check only adds a message and none returns early. One record can collect several
		/// errors at once.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{

			// NoDocumento stands for "not chosen" on both sides.
			if(TipoDocumentoOrigine == TipologiaDocumento.Nessuno)
			{

				messageList.Add(new MessageItem("Impostare il documento di origine",
												-1,
												"TipoDocumentoOrigine",
												MessageType.Error));
			}
			if(this.TipoDocumentoDestinazione == TipologiaDocumento.Nessuno)
			{

				messageList.Add(new MessageItem("Impostare il documento di destinazione",
												-1,
												"TipoDocumentoDestinazione",
												MessageType.Error));
			}
			// When both sides are NoDocumento they are also equal. That record gets this error as
			// well, on top of the two messages above.
			bool TipazioneUguale = TipoDocumentoDestinazione == TipoDocumentoOrigine;

			// The same type on both sides is rejected except for NotaDiCredito and NotaDiDebito.
			// Those two may be generated from a document of their own type.
			if(TipazioneUguale && this.TipoDocumentoDestinazione != TipologiaDocumento.NotaDiCredito &&
				this.TipoDocumentoDestinazione != TipologiaDocumento.NotaDiDebito)
			{
				messageList.Add(new MessageItem("Il documento di destinazione deve essere diverso dal documento di origine",
												-1,
												"TipoDocumentoDestinazione",
												MessageType.Error));
			}

			// Only CodiceArticolo and BilancioMerceProduzione destinations may leave
			// ProprietaDestinazione empty. A value made only of whitespace counts as empty.
			if(TipoDocumentoDestinazione != TipologiaDocumento.CodiceArticolo
				&& TipoDocumentoDestinazione != TipologiaDocumento.BilancioMerceProduzione
				&& string.IsNullOrWhiteSpace(this.ProprietaDestinazione))
			{
				messageList.Add(new MessageItem("Impostare la proprietà di destinazione",
												-1,
												"ProprietaDestinazione",
												MessageType.Error));
			}

			// Counts the distinct IdTrasformazione values that occur more than once, not the
			// surplus rows. For ids 5, 5, 7, 7, 7 the result is 2. Cast throws if the collection
			// holds an item of another type.
			int numeridoppi = (from righeDocumento in this.RigheTrasformazione.Cast<RigaTrasformazione>()
							   group righeDocumento by righeDocumento.IdTrasformazione into r
							   where r.Count() > 1
							   select new { NumeroRiga = r.Key, Items = r.Count() }).Count();

			// Any number of repeats produces a single message, and it names no property.
			if(numeridoppi > 0)
			{
				messageList.Add(new MessageItem("Non è possibile inserire campi database duplicati",
												-1,
												MessageType.Error));
			}



		}

		/// <summary>
		/// Popola i valori delle operazioni che verranno eseguita o meno al momento della generazione del documento
		/// </summary>
		/// <param name="operazioniDocumento"></param>
		public void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
		{
			// Assigns through the setters, so each flag that changes raises its own notifications.
			// A null argument throws before any flag is touched.
			this.NumeraDocumento = operazioniDocumento.NumeraDocumento;
			this.RegistraDocumento = operazioniDocumento.RegistraDocumento;
			this.RegistraMagazzino = operazioniDocumento.RegistraMagazzino;
			this.StampaDocumento = operazioniDocumento.StampaDocumento;
			this.StampaSchedaTrasporto = operazioniDocumento.StampaSchedaTrasporto;
		}

		/// <summary>
		/// Proprietà del documento di origine trovata tramite EDI
		/// </summary>
		/// <param name="proprietaDocumentoOperativo"></param>
		public void SetProprietaDocumentoOrigine(ProprietaDocumentoOperativo proprietaDocumentoOperativo)
		{
			this.ProprietaDocumentoOrigineEDI = proprietaDocumentoOperativo;
		}

		/// <summary>
		/// Proprietà del documento di destinazione trovata tramite EDI
		/// </summary>
		/// <param name="proprietaDocumentoOperativo"></param>
		public void SetProprietaDocumentoDestinazione(ProprietaDocumentoOperativo proprietaDocumentoOperativo)
		{
			this.ProprietaDocumentoDestinazioneEDI = proprietaDocumentoOperativo;
		}

		/// <summary>
		/// Replaces the whole field list. Rows already present, including ones the user added, are
		/// dropped first, and an empty list leaves the rule with no rows.
		/// </summary>
		public void SetCampiDefault(List<CampiDefaultCriteriTrasformazione> campiDefault)
		{
			this.RigheTrasformazione.Clear();

			foreach(CampiDefaultCriteriTrasformazione riga in campiDefault)
			{
				RigaTrasformazione rigaTrasformazione = this.RigheTrasformazione.CreateRow();
				// The row joins the collection before its fields are set. The collection therefore
				// first holds it with the values CreateRow gave it.
				this.RigheTrasformazione.Add(rigaTrasformazione);

				{
					// NumeroRiga, IdCriterio, IdParametri and Predefinito are not copied and keep
					// whatever CreateRow set. Duplicate IdTrasformazione values in the input are
					// not filtered out here; OnIsValid reports them later.
					rigaTrasformazione.IdTrasformazione = riga.IdTrasformazione;
					rigaTrasformazione.NomeTabella = riga.NomeTabella;
					rigaTrasformazione.NomeCampo = riga.NomeCampo;
					rigaTrasformazione.DescrizioneCampo = riga.DescrizioneCampo;
					rigaTrasformazione.IsDefault = riga.IsDefault;
				}
			}
		}

		public void EliminaCampi()
		{
			if(this.RigheTrasformazione.Count() > 0)
			{
				// Enumerates a ToList snapshot. Removing items from the live collection while
				// enumerating it would invalidate the enumerator. Rows are removed one by one with
				// Remove rather than with Clear.
				foreach(RigaTrasformazione riga in this.RigheTrasformazione.ToList())
				{
					this.RigheTrasformazione.Remove(riga);
				}
			}
		}
	}

	/// <summary>
	/// One field copied by a transformation rule, identified by table and column name.
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class RigaTrasformazione : AbstractUpdatableEntity
	{
		/// <summary>
		/// ID del record della tabella F_PARAMETRI dal quale provengono i campi
		/// </summary>
		private int mIdParametri;
		[DataMember]
		[Column(Name = "IdParametri")]
		public int IdParametri
		{
			get { return this.mIdParametri; }
			set
			{
				if(this.mIdParametri != value)
				{
					this.RaiseNotifyPropertyChanging("IdParametri");
					this.mIdParametri = value;
					this.RaiseNotifyPropertyChanged("IdParametri");
				}
			}
		}


		/// <summary>
		/// Id del criterio di trasformazione a cui sono associati i campi
		/// </summary>
		private int mIdCriterio;
		[DataMember]
		[Column(Name = "IdCriterio")]

		public int IdCriterio
		{
			get { return this.mIdCriterio; }
			set
			{
				if(this.mIdCriterio != value)
				{
					this.RaiseNotifyPropertyChanging("IdCriterio");
					this.mIdCriterio = value;
					this.RaiseNotifyPropertyChanged("IdCriterio");
				}
			}
		}

		/// <summary>
		/// Numero della riga
		/// </summary>
		private int mNumeroRiga;
		/// <summary>
		/// The column name is NrRiga, not NumeroRiga.
		/// </summary>
		[DataMember]
		[Column(Name = "NrRiga")]
		public int NumeroRiga
		{
			get { return this.mNumeroRiga; }
			set
			{
				if(this.mNumeroRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroRiga");
					this.mNumeroRiga = value;
					this.RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}

		/// <summary>
		/// Id univoco del record in F_TRASFORMAZIONE
		/// </summary>
		private int mIdTrasformazione;
		/// <summary>
		/// Must be unique among the rows of one rule. CriteriTrasformazioneEntity.OnIsValid rejects
		/// repeats.
		/// </summary>
		[DataMember]
		[Column(Name = "IdTrasformazione")]
		public int IdTrasformazione
		{
			get { return this.mIdTrasformazione; }
			set
			{
				if(this.mIdTrasformazione != value)
				{
					this.RaiseNotifyPropertyChanging("IdTrasformazione");
					this.mIdTrasformazione = value;
					this.RaiseNotifyPropertyChanged("IdTrasformazione");
				}
			}
		}

		/// <summary>
		/// Nome della tabella del database per la quale verranno presi i campi all'interno
		/// del database EDI
		/// </summary>
		private string mNomeTabella;
		[DataMember]
		[Column(Name = "NomeTabella")]
		public string NomeTabella
		{
			get { return this.mNomeTabella; }
			set
			{
				if(this.mNomeTabella != value)
				{
					this.RaiseNotifyPropertyChanging("NomeTabella");
					this.mNomeTabella = value;
					this.RaiseNotifyPropertyChanged("NomeTabella");
				}
			}
		}

		/// <summary>
		/// Contiene il nome del campo del database
		/// </summary>
		private string mNomeCampo;
		[DataMember]
		[Column(Name = "NomeCampo")]
		public string NomeCampo
		{
			get { return this.mNomeCampo; }
			set
			{
				if(this.mNomeCampo != value)
				{
					this.RaiseNotifyPropertyChanging("NomeCampo");
					this.mNomeCampo = value;
					this.RaiseNotifyPropertyChanged("NomeCampo");
				}
			}
		}

		/// <summary>
		/// Contiene la descrizione del campo
		/// </summary>
		private string mDescrizioneCampo;
		[DataMember]
		[Column(Name = "DescrizioneCampo")]
		public string DescrizioneCampo
		{
			get { return this.mDescrizioneCampo; }
			set
			{
				if(this.mDescrizioneCampo != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneCampo");
					this.mDescrizioneCampo = value;
					this.RaiseNotifyPropertyChanged("DescrizioneCampo");
				}
			}
		}

		/// <summary>
		/// Indica se il campo è richiesto dal sistema
		/// </summary>
		private bool mIsDefault;
		[DataMember]
		[Column(Name = "IsDefault")]
		public bool IsDefault
		{
			get { return this.mIsDefault; }
			set
			{
				if(this.mIsDefault != value)
				{
					this.RaiseNotifyPropertyChanging("IsDefault");
					this.mIsDefault = value;
					this.RaiseNotifyPropertyChanged("IsDefault");
				}
			}
		}

		/// <summary>
		/// Indica se il campo è da trasferire in automatico
		/// </summary>
		private bool mPredefinito;
		[DataMember]
		[Column(Name = "Predefinito")]
		public bool Predefinito
		{
			get { return this.mPredefinito; }
			set
			{
				if(this.mPredefinito != value)
				{
					this.RaiseNotifyPropertyChanging("Predefinito");
					this.mPredefinito = value;
					this.RaiseNotifyPropertyChanged("Predefinito");
				}
			}
		}
	}
}
