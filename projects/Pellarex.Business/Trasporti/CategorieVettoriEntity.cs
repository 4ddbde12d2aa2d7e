/*
 * Holds one category-of-carriers record as a serializable object whose scalar settings are bound
 * to named columns. It has a general send group, a group with the Ritiri suffix and a group with
 * the Borderaux prefix, plus child row collections for carriers, tariffs, networks, services and
 * transport cost rows. Each scalar setter does nothing when the value is unchanged; otherwise it
 * raises a changing notification, stores the value and raises a changed notification. OnIsValid
 * reads the current fields and collections and appends an error to the given MessageList for each
 * rule broken. It checks send settings first, then child rows, and most rules let checking go on
 * after a failure.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
  
namespace Pellarex.Trasporti
{
	//-------------------------------------------------------------------------
	/// <summary>
	/// rappresenta l'entity Categorie Vettori
	/// </summary> 
	//-------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CategorieVettoriEntity : AbstractCardEntity
	{
		#region Properties
		#region Master
		/// <summary>
		/// The child row collections have no initializer in this class. OnIsValid enumerates
		/// VettoriAssociati, TariffarioVettoriAssociati, NetworkVettoriAssociati,
		/// ServiziSpedizioneAssociati and CategorieCostiTrasportiAss, so those five must be
		/// assigned before validation runs. The other four are not read by OnIsValid.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<VettoriAssociati_Riga> VettoriAssociati { get; set; }

		[DataMember]
		public ObservableSlave1N<CodiciBollaAssociati_Riga> CodiciBollaAssociati { get; set; }

		[DataMember]
		public ObservableSlave1N<CodiciTipoServiziBolleAssociati_Riga> TipoServiziBolleAssociati { get; set; }

		[DataMember]
		public ObservableSlave1N<TariffariVettoriAssociati_Riga> TariffarioVettoriAssociati { get; set; }

		[DataMember]
		public ObservableSlave1N<NetworkVettoriAssociati_Riga> NetworkVettoriAssociati { get; set; }

		[DataMember]
		public ObservableSlave1N<CodiciConsegneParticolariAssociati_Riga> CodiciConsegneParticolariAss { get; set; }

		[DataMember]
		public ObservableSlave1N<TipiIncassoVettori_Riga> TipoIncassoVettoriAssociati { get; set; }

		[DataMember]
		public ObservableSlave1N<ServiziSpedizioneCatVettori_Riga> ServiziSpedizioneAssociati { get; set; }

		[DataMember]
		public ObservableSlave1N<CategorieCostiTrasporto_Riga> CategorieCostiTrasportiAss { get; set; }

		[DataMember]
		[Column(Name = "IdCategoriaVettori")]
		public int IdCategoriaVettori
		{
			get { return mIdCategoriaVettori; }
			set
			{
				// Assigning the value already held raises no events and leaves the field alone.
				// Otherwise the changing notification fires while the old value is still stored,
				// and the changed notification fires after the new value is stored. Each scalar
				// property in this class follows this pattern, and strings compare by value, so
				// setting an equal string does nothing.
				if (mIdCategoriaVettori != value)
				{
					RaiseNotifyPropertyChanging("IdCategoriaVettori");
					mIdCategoriaVettori = value;
					RaiseNotifyPropertyChanged("IdCategoriaVettori");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		[Required]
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

		/// <summary>
		/// Being a non-nullable DateTime, an unset value reads as default(DateTime); OnIsValid does
		/// not examine it.
		/// </summary>
		[DataMember]
		[Column(Name = "FineValidita")]
		public DateTime FineValidita
		{
			get { return mFineValidita; }
			set
			{
				if (mFineValidita != value)
				{
					RaiseNotifyPropertyChanging("FineValidita");
					mFineValidita = value;
					RaiseNotifyPropertyChanged("FineValidita");
				}
			}
		}

		[DataMember]
		[Column(Name = "NomeDll")]
		public string NomeDll
		{
			get { return mNomeDll; }
			set
			{
				if (mNomeDll != value)
				{
					RaiseNotifyPropertyChanging("NomeDll");
					mNomeDll = value;
					RaiseNotifyPropertyChanged("NomeDll");
				}
			}
		}

		[DataMember]
		[Column(Name = "StoreProcedureLetturaDati")]
		public string StoreProcedureLetturaDati
		{
			get { return mStoreProcedureLetturaDati; }
			set
			{
				if (mStoreProcedureLetturaDati != value)
				{
					RaiseNotifyPropertyChanging("StoreProcedureLetturaDati");
					mStoreProcedureLetturaDati = value;
					RaiseNotifyPropertyChanged("StoreProcedureLetturaDati");
				}
			}
		}

		[DataMember]
		[Column(Name = "InvioTramiteFTP")]
		public bool InvioTramiteFTP
		{
			get { return mInvioTramiteFTP; }
			set
			{
				if (mInvioTramiteFTP != value)
				{
					RaiseNotifyPropertyChanging("InvioTramiteFTP");
					mInvioTramiteFTP = value;
					RaiseNotifyPropertyChanged("InvioTramiteFTP");
				}
			}
		}

		[DataMember]
		[Column(Name = "FTPUrl")]
		public string FTPUrl
		{
			get { return mFTPUrl; }
			set
			{
				if (mFTPUrl != value)
				{
					RaiseNotifyPropertyChanging("FTPUrl");
					mFTPUrl = value;
					RaiseNotifyPropertyChanged("FTPUrl");
				}
			}
		}

		[DataMember]
		[Column(Name = "FTPUserName")]
		public string FTPUserName
		{
			get { return mFTPUserName; }
			set
			{
				if (mFTPUserName != value)
				{
					RaiseNotifyPropertyChanging("FTPUserName");
					mFTPUserName = value;
					RaiseNotifyPropertyChanged("FTPUserName");
				}
			}
		}

		[DataMember]
		[Column(Name = "FTPPassword")]
		public string FTPPassword
		{
			get { return mFTPPassword; }
			set
			{
				if (mFTPPassword != value)
				{
					RaiseNotifyPropertyChanging("FTPPassword");
					mFTPPassword = value;
					RaiseNotifyPropertyChanged("FTPPassword");
				}
			}
		}

		[DataMember]
		[Column(Name = "FTPDIRDestinazione")]
		public string FTPDIRDestinazione
		{
			get { return mFTPDIRDestinazione; }
			set
			{
				if (mFTPDIRDestinazione != value)
				{
					RaiseNotifyPropertyChanging("FTPDIRDestinazione");
					mFTPDIRDestinazione = value;
					RaiseNotifyPropertyChanged("FTPDIRDestinazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "InvioTramiteMail")]
		public bool InvioTramiteMail
		{
			get { return mInvioTramiteMail; }
			set
			{
				if (mInvioTramiteMail != value)
				{
					RaiseNotifyPropertyChanging("InvioTramiteMail");
					mInvioTramiteMail = value;
					RaiseNotifyPropertyChanged("InvioTramiteMail");
				}
			}
		}

		[DataMember]
		[Column(Name = "MailTo")]
		public string MailTo
		{
			get { return mMailTo; }
			set
			{
				if (mMailTo != value)
				{
					RaiseNotifyPropertyChanging("MailTo");
					mMailTo = value;
					RaiseNotifyPropertyChanged("MailTo");
				}
			}
		}

		[DataMember]
		[Column(Name = "MailCC")]
		public string MailCC
		{
			get { return mMailCC; }
			set
			{
				if (mMailCC != value)
				{
					RaiseNotifyPropertyChanging("MailCC");
					mMailCC = value;
					RaiseNotifyPropertyChanged("MailCC");
				}
			}
		}

		[DataMember]
		[Column(Name = "OggettoMail")]
		public string OggettoMail
		{
			get { return mOggettoMail; }
			set
			{
				if (mOggettoMail != value)
				{
					RaiseNotifyPropertyChanging("OggettoMail");
					mOggettoMail = value;
					RaiseNotifyPropertyChanged("OggettoMail");
				}
			}
		}

		[DataMember]
		[Column(Name = "MessaggioMail")]
		public string MessaggioMail
		{
			get { return mMessaggioMail; }
			set
			{
				if (mMessaggioMail != value)
				{
					RaiseNotifyPropertyChanging("MessaggioMail");
					mMessaggioMail = value;
					RaiseNotifyPropertyChanged("MessaggioMail");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodCliente")]
		public string CodCliente
		{
			get { return mCodCliente; }
			set
			{
				if (mCodCliente != value)
				{
					RaiseNotifyPropertyChanging("CodCliente");
					mCodCliente = value;
					RaiseNotifyPropertyChanged("CodCliente");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodFiliale")]
		public string CodFiliale
		{
			get { return mCodFiliale; }
			set
			{
				if (mCodFiliale != value)
				{
					RaiseNotifyPropertyChanging("CodFiliale");
					mCodFiliale = value;
					RaiseNotifyPropertyChanged("CodFiliale");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodNumeroSerie")]
		public string CodNumeroSerie
		{
			get { return mCodNumeroSerie; }
			set
			{
				if (mCodNumeroSerie != value)
				{
					RaiseNotifyPropertyChanging("CodNumeroSerie");
					mCodNumeroSerie = value;
					RaiseNotifyPropertyChanged("CodNumeroSerie");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodTipoRiferimento")]
		public string CodTipoRiferimento
		{
			get { return mCodTipoRiferimento; }
			set
			{
				if (mCodTipoRiferimento != value)
				{
					RaiseNotifyPropertyChanging("CodTipoRiferimento");
					mCodTipoRiferimento = value;
					RaiseNotifyPropertyChanged("CodTipoRiferimento");
				}
			}
		}

		[DataMember]
		[Column(Name = "DatiAgente")]
		public bool DatiAgente
		{
			get { return mDatiAgente; }
			set
			{
				if (mDatiAgente != value)
				{
					RaiseNotifyPropertyChanging("DatiAgente");
					mDatiAgente = value;
					RaiseNotifyPropertyChanged("DatiAgente");
				}
			}
		}

		[DataMember]
		[Column(Name = "DirDestinazioneRepository")]
		public string DirDestinazioneRepository
		{
			get { return mDirDestinazioneRepository; }
			set
			{
				if (mDirDestinazioneRepository != value)
				{
					RaiseNotifyPropertyChanging("DirDestinazioneRepository");
					mDirDestinazioneRepository = value;
					RaiseNotifyPropertyChanged("DirDestinazioneRepository");
				}
			}
		}

		[DataMember]
		[Column(Name = "NomeDllRitiri")]
		public string NomeDllRitiri
		{
			get { return mNomeDllRitiri; }
			set
			{
				if (mNomeDllRitiri != value)
				{
					RaiseNotifyPropertyChanging("NomeDllRitiri");
					mNomeDllRitiri = value;
					RaiseNotifyPropertyChanged("NomeDllRitiri");
				}
			}
		}

		[DataMember]
		[Column(Name = "StoreProcedureLetturaDatiRitiri")]
		public string StoreProcedureLetturaDatiRitiri
		{
			get { return mStoreProcedureLetturaDatiRitiri; }
			set
			{
				if (mStoreProcedureLetturaDatiRitiri != value)
				{
					RaiseNotifyPropertyChanging("StoreProcedureLetturaDatiRitiri");
					mStoreProcedureLetturaDatiRitiri = value;
					RaiseNotifyPropertyChanged("StoreProcedureLetturaDatiRitiri");
				}
			}
		}

		/// <summary>
		/// When InvioTramiteFTP is on, either this directory or FTPDIRDestinazione is enough to
		/// satisfy the FTP destination rule in OnIsValid.
		/// </summary>
		[DataMember]
		[Column(Name = "FTPDIRDestinazioneRitiri")]
		public string FTPDIRDestinazioneRitiri
		{
			get { return mFTPDIRDestinazioneRitiri; }
			set
			{
				if (mFTPDIRDestinazioneRitiri != value)
				{
					RaiseNotifyPropertyChanging("FTPDIRDestinazioneRitiri");
					mFTPDIRDestinazioneRitiri = value;
					RaiseNotifyPropertyChanged("FTPDIRDestinazioneRitiri");
				}
			}
		}

		/// <summary>
		/// The Borderaux settings are validated apart from the DLL names and from
		/// InvioTramiteFTP/InvioTramiteMail; each Borderaux flag alone pulls in its own required
		/// fields, and neither flag counts toward the general send option rule.
		/// </summary>
		[DataMember]
		[Column(Name = "BorderauxInvioTramiteFTP")]
		public bool BorderauxInvioTramiteFTP
		{
			get { return mBorderauxInvioTramiteFTP; }
			set
			{
				if (mBorderauxInvioTramiteFTP != value)
				{
					RaiseNotifyPropertyChanging("BorderauxInvioTramiteFTP");
					mBorderauxInvioTramiteFTP = value;
					RaiseNotifyPropertyChanged("BorderauxInvioTramiteFTP");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxInvioTramiteMail")]
		public bool BorderauxInvioTramiteMail
		{
			get { return mBorderauxInvioTramiteMail; }
			set
			{
				if (mBorderauxInvioTramiteMail != value)
				{
					RaiseNotifyPropertyChanging("BorderauxInvioTramiteMail");
					mBorderauxInvioTramiteMail = value;
					RaiseNotifyPropertyChanged("BorderauxInvioTramiteMail");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxFTPUrl")]
		public string BorderauxFTPUrl
		{
			get { return mBorderauxFTPUrl; }
			set
			{
				if (mBorderauxFTPUrl != value)
				{
					RaiseNotifyPropertyChanging("BorderauxFTPUrl");
					mBorderauxFTPUrl = value;
					RaiseNotifyPropertyChanged("BorderauxFTPUrl");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxFTPUserName")]
		public string BorderauxFTPUserName
		{
			get { return mBorderauxFTPUserName; }
			set
			{
				if (mBorderauxFTPUserName != value)
				{
					RaiseNotifyPropertyChanging("BorderauxFTPUserName");
					mBorderauxFTPUserName = value;
					RaiseNotifyPropertyChanged("BorderauxFTPUserName");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxFTPPassword")]
		public string BorderauxFTPPassword
		{
			get { return mBorderauxFTPPassword; }
			set
			{
				if (mBorderauxFTPPassword != value)
				{
					RaiseNotifyPropertyChanging("BorderauxFTPPassword");
					mBorderauxFTPPassword = value;
					RaiseNotifyPropertyChanged("BorderauxFTPPassword");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxFTPDIRDestinazione")]
		public string BorderauxFTPDIRDestinazione
		{
			get { return mBorderauxFTPDIRDestinazione; }
			set
			{
				if (mBorderauxFTPDIRDestinazione != value)
				{
					RaiseNotifyPropertyChanging("BorderauxFTPDIRDestinazione");
					mBorderauxFTPDIRDestinazione = value;
					RaiseNotifyPropertyChanged("BorderauxFTPDIRDestinazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxMailTo")]
		public string BorderauxMailTo
		{
			get { return mBorderauxMailTo; }
			set
			{
				if (mBorderauxMailTo != value)
				{
					RaiseNotifyPropertyChanging("BorderauxMailTo");
					mBorderauxMailTo = value;
					RaiseNotifyPropertyChanged("BorderauxMailTo");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxMailCC")]
		public string BorderauxMailCC
		{
			get { return mBorderauxMailCC; }
			set
			{
				if (mBorderauxMailCC != value)
				{
					RaiseNotifyPropertyChanging("BorderauxMailCC");
					mBorderauxMailCC = value;
					RaiseNotifyPropertyChanged("BorderauxMailCC");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxOggettoMail")]
		public string BorderauxOggettoMail
		{
			get { return mBorderauxOggettoMail; }
			set
			{
				if (mBorderauxOggettoMail != value)
				{
					RaiseNotifyPropertyChanging("BorderauxOggettoMail");
					mBorderauxOggettoMail = value;
					RaiseNotifyPropertyChanged("BorderauxOggettoMail");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxMessaggioMail")]
		public string BorderauxMessaggioMail
		{
			get { return mBorderauxMessaggioMail; }
			set
			{
				if (mBorderauxMessaggioMail != value)
				{
					RaiseNotifyPropertyChanging("BorderauxMessaggioMail");
					mBorderauxMessaggioMail = value;
					RaiseNotifyPropertyChanged("BorderauxMessaggioMail");
				}
			}
		}

		[DataMember]
		[Column(Name = "BorderauxDirDestinazioneRepository")]
		public string BorderauxDirDestinazioneRepository
		{
			get { return mBorderauxDirDestinazioneRepository; }
			set
			{
				if (mBorderauxDirDestinazioneRepository != value)
				{
					RaiseNotifyPropertyChanging("BorderauxDirDestinazioneRepository");
					mBorderauxDirDestinazioneRepository = value;
					RaiseNotifyPropertyChanged("BorderauxDirDestinazioneRepository");
				}
			}
		}

		/// <summary>
		/// Not read by OnIsValid, like the printer path, contrassegno code and cost category code
		/// that follow; these values are only stored and notified.
		/// </summary>
		[DataMember]
		[Column(Name = "BloccoDepositiDiversi")]
		public int BloccoDepositiDiversi
		{
			get { return mBloccoDepositiDiversi; }
			set
			{
				if (mBloccoDepositiDiversi != value)
				{
					RaiseNotifyPropertyChanging("BloccoDepositiDiversi");
					mBloccoDepositiDiversi = value;
					RaiseNotifyPropertyChanged("BloccoDepositiDiversi");
				}
			}
		}

		[DataMember]
		[Column(Name = "PercorsoStampante")]
		public string PercorsoStampante
		{
			get { return mPercorsoStampante; }
			set
			{
				if (mPercorsoStampante != value)
				{
					RaiseNotifyPropertyChanging("PercorsoStampante");
					mPercorsoStampante = value;
					RaiseNotifyPropertyChanged("PercorsoStampante");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodPagContrassegno")]
		public string CodPagContrassegno
		{
			get { return mCodPagContrassegno; }
			set
			{
				if (mCodPagContrassegno != value)
				{
					RaiseNotifyPropertyChanging("CodPagContrassegno");
					mCodPagContrassegno = value;
					RaiseNotifyPropertyChanged("CodPagContrassegno");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodCategoriaCostiTrasporto")]
		public string CodCategoriaCostiTrasporto
		{
			get { return mCodCategoriaCostiTrasporto; }
			set
			{
				if (mCodCategoriaCostiTrasporto != value)
				{
					RaiseNotifyPropertyChanging("CodCategoriaCostiTrasporto");
					mCodCategoriaCostiTrasporto = value;
					RaiseNotifyPropertyChanged("CodCategoriaCostiTrasporto");
				}
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Backing fields for the properties above; until set they hold the CLR defaults, so flags
		/// read false, BloccoDepositiDiversi and IdCategoriaVettori read 0 and strings read null.
		/// </summary>
		private int mIdCategoriaVettori;
		private string mDescrizione;
		private DateTime mFineValidita;
		private string mNomeDll;
		private string mStoreProcedureLetturaDati;
		private bool mInvioTramiteFTP;
		private string mFTPUrl;
		private string mFTPUserName;
		private string mFTPPassword;
		private string mFTPDIRDestinazione;
		private bool mInvioTramiteMail;
		private string mMailTo;
		private string mMailCC;
		private string mOggettoMail;
		private string mMessaggioMail;
		private string mCodCliente;
		private string mCodFiliale;
		private string mCodNumeroSerie;
		private string mCodTipoRiferimento;
		private bool mDatiAgente;
		private string mDirDestinazioneRepository;

		private string mNomeDllRitiri;
		private string mStoreProcedureLetturaDatiRitiri;
		private string mFTPDIRDestinazioneRitiri;

		private bool mBorderauxInvioTramiteFTP;
		private bool mBorderauxInvioTramiteMail;
		private string mBorderauxFTPUrl;
		private string mBorderauxFTPUserName;
		private string mBorderauxFTPPassword;
		private string mBorderauxFTPDIRDestinazione;
		private string mBorderauxMailTo;
		private string mBorderauxMailCC;
		private string mBorderauxOggettoMail;
		private string mBorderauxMessaggioMail;
		private string mBorderauxDirDestinazioneRepository;

		private int mBloccoDepositiDiversi;
		private string mPercorsoStampante;
		private string mCodPagContrassegno;
		private string mCodCategoriaCostiTrasporto;

		/// <summary>
		/// Validazione
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// A null list is replaced by a local one so each Add below has a target; assigning the
			// parameter does not change the reference the caller holds.
			if(messageList == null)
				messageList = new MessageList();

			// The format test runs only when a name is present, so a null, empty or
			// whitespace-only NomeDll raises no error here; a new Regex is built on every call.
			if(!string.IsNullOrWhiteSpace(NomeDll) && 
				!new Regex(@"(|[\w+[\.\S+]*,\s?\w+]?){1,255}").IsMatch(NomeDll))
				messageList.Add(new MessageItem("Il qualified name per la DLL dei vettori non è corretto, impostare un formato accettato.", -1, MessageType.Error));

			// Same pattern and same presence rule for NomeDllRitiri, with a message naming the
			// pickup DLL.
			if(!string.IsNullOrWhiteSpace(NomeDllRitiri) && 
				!new Regex(@"(|[\w+[\.\S+]*,\s?\w+]?){1,255}").IsMatch(NomeDllRitiri))
				messageList.Add(new MessageItem("Il qualified name per la DLL dei ritiri non è corretto, impostare un formato accettato.", -1, MessageType.Error));

			// Setting either DLL name makes the repository directory and a send channel mandatory;
			// with both names blank these two rules are skipped. Example: NomeDllRitiri set,
			// NomeDll blank, both flags false gives one "Impostare un opzione di invio" error.
			if(!string.IsNullOrWhiteSpace(NomeDll) || !string.IsNullOrWhiteSpace(NomeDllRitiri))
			{		
				// Checked with IsNullOrEmpty, unlike the DLL names, so only null or empty counts
				// as missing here.
				if(string.IsNullOrEmpty(DirDestinazioneRepository))
					messageList.Add(new MessageItem("Impostare una directory di repository", -1, MessageType.Error));

				if(!InvioTramiteFTP && !InvioTramiteMail)
					messageList.Add(new MessageItem("Impostare un opzione di invio", -1, MessageType.Error));
			}

			// The flag alone triggers these checks, even with no DLL name set. MailCC is optional,
			// and IsNullOrEmpty means a single space counts as filled in.
			if(InvioTramiteMail)
			{
				if(string.IsNullOrEmpty(MailTo))
					messageList.Add(new MessageItem("Impostare il destinatario", -1, MessageType.Error));

				if(string.IsNullOrEmpty(OggettoMail))
					messageList.Add(new MessageItem("Impostare l'oggetto della mail", -1, MessageType.Error));

				if(string.IsNullOrEmpty(MessaggioMail))
					messageList.Add(new MessageItem("Impostare il messaggio della mail", -1, MessageType.Error));
			}

			// Each missing FTP field adds its own message, so the flag with all four values empty
			// yields four errors.
			if(InvioTramiteFTP)
			{
				if(string.IsNullOrEmpty(FTPUrl))
					messageList.Add(new MessageItem("Impostare l'url FTP", -1, MessageType.Error));

				if(string.IsNullOrEmpty(FTPPassword))
					messageList.Add(new MessageItem("Impostare la password FTP", -1, MessageType.Error));

				if(string.IsNullOrEmpty(FTPUserName))
					messageList.Add(new MessageItem("Impostare lo user name FTP", -1, MessageType.Error));

				// One destination directory is enough: FTPDIRDestinazione empty with
				// FTPDIRDestinazioneRitiri set passes, and only both empty raises the error.
				if(string.IsNullOrEmpty(FTPDIRDestinazione) && string.IsNullOrEmpty(FTPDIRDestinazioneRitiri))
					messageList.Add(new MessageItem("Impostare la directory di destinazione FTP", -1, MessageType.Error));
			}

			// Borderaux mail uses the same message texts as the general mail checks above;
			// BorderauxMailCC is likewise optional.
			if(BorderauxInvioTramiteMail)
			{
				if(string.IsNullOrEmpty(BorderauxMailTo))
					messageList.Add(new MessageItem("Impostare il destinatario", -1, MessageType.Error));

				if(string.IsNullOrEmpty(BorderauxOggettoMail))
					messageList.Add(new MessageItem("Impostare l'oggetto della mail", -1, MessageType.Error));

				if(string.IsNullOrEmpty(BorderauxMessaggioMail))
					messageList.Add(new MessageItem("Impostare il messaggio della mail", -1, MessageType.Error));
			}

			// Unlike the general FTP block, the directory here has no alternative:
			// BorderauxFTPDIRDestinazione itself must be non-empty.
			if(BorderauxInvioTramiteFTP)
			{
				if(string.IsNullOrEmpty(BorderauxFTPUrl))
					messageList.Add(new MessageItem("Impostare l'url FTP", -1, MessageType.Error));

				if(string.IsNullOrEmpty(BorderauxFTPPassword))
					messageList.Add(new MessageItem("Impostare la password FTP", -1, MessageType.Error));

				if(string.IsNullOrEmpty(BorderauxFTPUserName))
					messageList.Add(new MessageItem("Impostare lo user name FTP", -1, MessageType.Error));

				if(string.IsNullOrEmpty(BorderauxFTPDIRDestinazione))
					messageList.Add(new MessageItem("Impostare la directory di destinazione FTP", -1, MessageType.Error));
			}

			// Row rules flag only rows whose State is neither Deleted nor Unchanged, so rows
			// marked for deletion or left untouched are not rechecked. A carrier row counts as
			// unset when IdAnagrafica is 0. The Message factory receives the row and its position,
			// and the position is passed along with the message text.
			RowValidations vettAssVal = new RowValidations();
			vettAssVal.Add(new RowValidation<VettoriAssociati_Riga>()
			{
				Predicate = a => a.IdAnagrafica == 0 && !(a.State == EstroAF.EntityState.Deleted || a.State == EstroAF.EntityState.Unchanged),
				Message = (row, pos) => new MessageItem("Riga: {0} - Impostare un Vettore", -1, MessageType.Error, pos)
			});
			this.VettoriAssociati.CheckValidationRules(vettAssVal, messageList);

			// Groups the names of every row in the collection, whatever its State, and keeps each
			// name seen more than once. Example: names X, Y, X, X give one message for X, not two.
			// Rows with the same null name also group together.
			var duplicates = this.VettoriAssociati.Select(a => a.RagioneSociale).GroupBy(b => b).Where(c => c.Count() > 1).Select(d=> d.Key);
			foreach(var duplicate in duplicates.ToList())
			{
				messageList.Add(new MessageItem("Vettore {0} duplicato.", -1, MessageType.Error, duplicate));
			}

			// A tariff row is incomplete when CodTariffa or Descrizione is blank or whitespace;
			// one rule and one message cover both fields.
			RowValidations codConfVal = new RowValidations();
			codConfVal.Add(new RowValidation<TariffariVettoriAssociati_Riga>()
			{
				Predicate = a => (String.IsNullOrWhiteSpace(a.CodTariffa) || String.IsNullOrWhiteSpace(a.Descrizione)) && !(a.State == EstroAF.EntityState.Deleted || a.State == EstroAF.EntityState.Unchanged),
				Message = (row, pos) => new MessageItem("Riga: {0} - Impostare Codice Tariffa e Descrizione", -1, MessageType.Error, pos)
			});
			this.TariffarioVettoriAssociati.CheckValidationRules(codConfVal, messageList);

			// Same shape as the tariff rule, with CodNetwork and Descrizione as the required pair.
			RowValidations networkVettAssVal = new RowValidations();
			networkVettAssVal.Add(new RowValidation<NetworkVettoriAssociati_Riga>()
			{
				Predicate = a => (String.IsNullOrWhiteSpace(a.CodNetwork) || String.IsNullOrWhiteSpace(a.Descrizione)) && !(a.State == EstroAF.EntityState.Deleted || a.State == EstroAF.EntityState.Unchanged),
				Message = (row, pos) => new MessageItem("Riga: {0} - Impostare Codice Network e Descrizione", -1, MessageType.Error, pos)
			});
			this.NetworkVettoriAssociati.CheckValidationRules(networkVettAssVal, messageList);

			// A service row needs a non-blank CodServizio; blank rows are reported by position.
			RowValidations servizioVet = new RowValidations();
			servizioVet.Add(new RowValidation<ServiziSpedizioneCatVettori_Riga>()
			{
				Predicate = a => (String.IsNullOrWhiteSpace(a.CodServizio)) && !(a.State == EstroAF.EntityState.Deleted || a.State == EstroAF.EntityState.Unchanged),
				Message = (row, pos) => new MessageItem("Riga: {0} - inserire il servizio", -1, MessageType.Error, pos)
			});
			this.ServiziSpedizioneAssociati.CheckValidationRules(servizioVet, messageList);

			// Counts codes over all rows regardless of State, so two rows with the same empty code
			// also form a group and get a duplicate message besides the per-row one above.
			var serviziDuplicati = this.ServiziSpedizioneAssociati.Select(a => a.CodServizio).GroupBy(b => b).Where(c => c.Count() > 1).Select(d => d.Key);
			foreach (var delS in serviziDuplicati.ToList())
			{
				messageList.Add(new MessageItem("Servizio {0} duplicato.", -1, MessageType.Error, delS));
			}

			// Unlike the RowValidation rules, this and the following cost-row checks read every
			// row whatever its State. Only rows with both CAPs set are compared here, sorted by
			// CapDa, and each row is compared only with the row just before it.
			List<CategorieCostiTrasporto_Riga> test = new List<CategorieCostiTrasporto_Riga>();
			test.AddRange(this.CategorieCostiTrasportiAss.Where(a => !String.IsNullOrWhiteSpace(a.CapDa) && 
				!String.IsNullOrWhiteSpace(a.CapA)).OrderBy(a => a.CapDa));
			string capDaCapA = String.Empty;
			string catCodCostoPrec = String.Empty;
			foreach (CategorieCostiTrasporto_Riga var in test)
			{
				// The first row is skipped because the key is still empty, which the filter
				// guarantees only before the first row. Example: (20100, 20199, A) then (20100,
				// 20199, B) share the key "2010020199" with different categories and are reported;
				// a third (20100, 20199, B) matches its predecessor and passes.
				if (!String.IsNullOrEmpty(capDaCapA) && var.CapDa + var.CapA == capDaCapA && var.CodCatCosto != catCodCostoPrec)
				{
					messageList.Add(new MessageItem("Non è possibile avere CAP (Da/A) uguali con diverse categorie costo.", -1, MessageType.Error));
				}
				capDaCapA = var.CapDa + var.CapA;
				catCodCostoPrec = var.CodCatCosto;
			}

			// This pass walks the same filtered rows. OrderBy compares CAPs as strings, which
			// matches numeric order when they have equal length; for example, "20100" comes before
			// "30100".
			string capDaPrecedente = String.Empty;
			string capAPrecedente = String.Empty;
			// This builder is appended to but never cleared. The break after the first overlap
			// means it holds exactly one message when used.
			StringBuilder mes = new StringBuilder();
			foreach (CategorieCostiTrasporto_Riga var in this.CategorieCostiTrasportiAss.Where(a => !String.IsNullOrWhiteSpace(a.CapDa) && 
				!String.IsNullOrWhiteSpace(a.CapA)).OrderBy(a => a.CapDa))
			{
				// Rows with a non-numeric CAP are reported and take no part in the overlap check.
				int capNumerico;
				if (!int.TryParse(var.CapDa, out capNumerico) || !int.TryParse(var.CapA, out capNumerico))
				{
					// The message uses NrRiga, not the position in the sorted list. A
					// five-character non-numeric CAP passes the later length check, so this is the
					// only message it gets.
					messageList.Add(new MessageItem(String.Format("Riga {0}: Il formato dei CAP non risulta essere valido", var.NrRiga), -1, "CostiTrasporto"));
					continue;
				}

				// The first row only seeds the previous range. The filter excludes blank CapDa, so
				// this branch runs for the first numeric row alone.
				if (String.IsNullOrWhiteSpace(capDaPrecedente))
				{
					capDaPrecedente = var.CapDa;
					capAPrecedente = var.CapA;
					continue;
				}

				// Ranges must not touch or overlap. If the previous range was 20100-20199, a next
				// CapDa of 20150 or 20199 is reported and 20200 is accepted. Both CAPs compared
				// here have already been checked to be numeric.
				if (Convert.ToInt32(var.CapDa) <= Convert.ToInt32(capAPrecedente))
				{
					mes.AppendFormat("Riga {0}: Il CAP Da è inferiore al CAP A della riga precedente.", var.NrRiga);
					messageList.Add(new MessageItem(mes.ToString(), -1, "CostiTrasporto"));
					// Stopping here means at most one overlap message per validation, and rows
					// after the first overlap are not compared.
					break;
				}
				// Only an accepted row becomes the new previous range; rows skipped as non-numeric
				// leave it as it was, so the next numeric row is compared with the last numeric
				// one.
				capDaPrecedente = var.CapDa;
				capAPrecedente = var.CapA;
			}

			// This builder is reused for every cost-row message below and cleared before each
			// AppendFormat, so each MessageItem carries only its own text.
			StringBuilder errorMessageBuilder = new StringBuilder();
			List<CategorieCostiTrasporto_Riga> rowValidationCapProvincia = new List<CategorieCostiTrasporto_Riga>();
			// Selects rows breaking at least one cost-row rule. The loop then retests each rule
			// separately, so one row can produce several messages. The last two clauses, a CAP
			// present without its partner, have no branch in the loop. They only admit the row,
			// and the missing CAP is reported by the final pass.
			rowValidationCapProvincia.AddRange(this.CategorieCostiTrasportiAss.Where(a => 
			(!String.IsNullOrWhiteSpace(a.Provincia) && a.Provincia.Length > 0 && a.Provincia.Length < 2) || 
			(String.IsNullOrWhiteSpace(a.CodCatCosto) && a.CostoTrasporto == 0) || 
			(a.CostoTrasporto != 0 && !String.IsNullOrWhiteSpace(a.CodCatCosto)) || 
			(a.CostoTrasporto != 0 && (a.Maggiorazione != 0 || a.PercMaggiorazione != 0)) || 
			(!String.IsNullOrWhiteSpace(a.CodCatCosto) && a.Maggiorazione != 0 && a.PercMaggiorazione != 0) ||
			((!String.IsNullOrWhiteSpace(a.CapDa) && a.CapDa.ToString().Length != 5) || 
			 (!String.IsNullOrWhiteSpace(a.CapA) && a.CapA.ToString().Length != 5)) ||
			(!String.IsNullOrWhiteSpace(a.CapA) && String.IsNullOrWhiteSpace(a.CapDa)) ||
			(!String.IsNullOrWhiteSpace(a.CapDa) && String.IsNullOrWhiteSpace(a.CapA))));

			foreach (CategorieCostiTrasporto_Riga costo in rowValidationCapProvincia)
			{
				// CAP length is counted in characters, so "2010" and "201000" are reported, while
				// a five-character non-numeric value is caught only by the numeric check earlier.
				if ((!String.IsNullOrWhiteSpace(costo.CapDa) && costo.CapDa.ToString().Length != 5) || 
					 (!String.IsNullOrWhiteSpace(costo.CapA) && costo.CapA.ToString().Length != 5))
				{
					errorMessageBuilder.Clear();
					errorMessageBuilder.AppendFormat("Riga {0}: Il formato dei CAP non risulta essere valido", costo.NrRiga);
					messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
				}
				// Non-whitespace with length below 2 means a single visible character: "M" is
				// reported, "MI" passes, and this rule sets no upper limit.
				if (!String.IsNullOrWhiteSpace(costo.Provincia) && costo.Provincia.Length > 0 && costo.Provincia.Length < 2)
				{
					errorMessageBuilder.Clear();
					errorMessageBuilder.AppendFormat("Riga {0}: La provincia deve essere di 2 caratteri", costo.NrRiga);
					messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
				}
				// A row must carry exactly one of a cost category code or a nonzero transport
				// cost. A blank code with cost 0 fails here. Code C1 with cost 12 fails at the
				// next check, and either one alone passes.
				if (String.IsNullOrWhiteSpace(costo.CodCatCosto) && costo.CostoTrasporto == 0)
				{
					errorMessageBuilder.Clear();
					errorMessageBuilder.AppendFormat("Riga {0}: Si deve selezionare o una Categoria di Costo o inserire un Costo di trasporto", costo.NrRiga);
					messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
				}
				if (costo.CostoTrasporto != 0 && !String.IsNullOrWhiteSpace(costo.CodCatCosto))
				{
					errorMessageBuilder.Clear();
					errorMessageBuilder.AppendFormat("Riga {0}: Non si può selezionare il codice di categoria costo e un Costo di trasporto contemporaneamente", costo.NrRiga);
					messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
				}
				// Surcharges belong only to category rows: cost 12 together with Maggiorazione 3
				// or PercMaggiorazione 5 is reported.
				if (costo.CostoTrasporto != 0)
				{
					if (costo.Maggiorazione != 0 || costo.PercMaggiorazione != 0)
					{
						errorMessageBuilder.Clear();
						errorMessageBuilder.AppendFormat("Riga {0}: La maggiorazione e la % di Maggiorazione si riferiscono solo alle categorie di costo", costo.NrRiga);
						messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
					}
				}
				// A category row may use a fixed surcharge or a percentage but not both:
				// Maggiorazione 3 with PercMaggiorazione 5 is reported, and with either at 0 the
				// row passes.
				if (!String.IsNullOrWhiteSpace(costo.CodCatCosto) && costo.Maggiorazione != 0 && costo.PercMaggiorazione != 0)
				{
					errorMessageBuilder.Clear();
					errorMessageBuilder.AppendFormat("Riga {0}: La maggiorazione e la % di Maggiorazione non possono essere compilate contemporaneamente", costo.NrRiga);
					messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
				}
			}

			// Every cost row must have Provincia, CapDa and CapA. These rows were left out of both
			// range checks above, which read only rows with both CAPs set.
			List<CategorieCostiTrasporto_Riga> rowValidationProvince = new List<CategorieCostiTrasporto_Riga>();
			rowValidationProvince.AddRange(this.CategorieCostiTrasportiAss.Where(a => String.IsNullOrWhiteSpace(a.Provincia) ||
																 String.IsNullOrWhiteSpace(a.CapDa) ||
																 String.IsNullOrWhiteSpace(a.CapA)));
			// Each blank field adds its own message, so a row with all three blank gets three
			// errors in addition to any from the earlier loop.
			foreach (CategorieCostiTrasporto_Riga costo in rowValidationProvince)
			{
				if (String.IsNullOrWhiteSpace(costo.Provincia))
				{
					errorMessageBuilder.Clear();
					errorMessageBuilder.AppendFormat("Riga {0}: Inserire una provincia", costo.NrRiga);
					messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
				}
				if (String.IsNullOrWhiteSpace(costo.CapDa))
				{
					errorMessageBuilder.Clear();
					errorMessageBuilder.AppendFormat("Riga {0}: Inserire CAP Da", costo.NrRiga);
					messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
				}
				if (String.IsNullOrWhiteSpace(costo.CapA))
				{
					errorMessageBuilder.Clear();
					errorMessageBuilder.AppendFormat("Riga {0}: Inserire CAP A", costo.NrRiga);
					messageList.Add(new MessageItem(errorMessageBuilder.ToString(), -1, "CostiTrasporto"));
				}
			}
		}
	}
}
