/*
 * Holds one personnel record as a change-notifying data contract whose properties are tied to
 * database columns by their Column attributes. Besides scalar data for costs, analytic accounts,
 * login, handheld permissions, external ids and SignBook details, it keeps classification rows,
 * default timesheet rows and two schedule collections: RigheRegimeOrarioTotali, the full set for
 * every classification row, and RigheRegimeOrario, the set shown for the row being edited.
 * SetRigheInquadramento, GetRigheAttivitaRegimeOrario and DeleteRigaInquadramento keep the two in
 * step by matching on the classification id and the row id. OnIsValid adds errors to a MessageList
 * instead of throwing. It checks login data for point-of-sale operators and the personnel type for
 * everyone else, then checks the uniqueness rules on classification and timesheet rows.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class PersonaleEntity: AbstractCardEntity
	{

		#region Costruttore

		/// <summary>
		/// Creates only the two schedule lists, so the schedule methods can run on a new entity.
		/// RigheInquadramento and RigheDefaultTimeSheet are not created here and must be assigned
		/// before OnIsValid runs. DataContractSerializer does not call constructors, so a
		/// deserialized instance gets these lists, and the default split type, only from the
		/// serialized data.
		/// </summary>
		public PersonaleEntity()
		{
			// Within this class the analytic split type is assigned only here. Its setter is
			// protected, so only derived classes can change it later.
			TipoRipartoCausaleAnaliticaTimeSheet = TipoRipartoAnalitico.Nessuno;

            this.RigheRegimeOrario = this.RigheRegimeOrario ?? new ObservableList<RigaOperaiRegimeOrario>();
            this.RigheRegimeOrarioTotali = this.RigheRegimeOrarioTotali ?? new List<RigaOperaiRegimeOrario>();
		}
		#endregion

		#region Operatore

		/// <summary>
		/// Every mapped property in this class follows the same setter pattern. Assigning the value
		/// it already holds raises no notification. The changing event is raised before the field
		/// is written, so its listeners still read the old value, and the changed event is raised
		/// after the write. The property maps to the column named in its Column attribute, which
		/// here is CodOperaio rather than the property name.
		/// </summary>
		[DataMember]
		[Column(Name = "CodOperaio")]
		public string CodicePersonale
		{
			get { return this.mCodicePersonale; }
			set
			{
				// The comparison uses string equality, so replacing a value with an equal string,
				// or null with null, raises no events.
				if (this.mCodicePersonale != value)
				{
					this.RaiseNotifyPropertyChanging("CodicePersonale");
					this.mCodicePersonale = value;
					this.RaiseNotifyPropertyChanged("CodicePersonale");
				}
			}
		}
		private string mCodicePersonale;

		/// <summary>
		/// The Required attribute carries only a title. How it is enforced is not part of this
		/// class, and OnIsValid does not check Descrizione itself.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public string Descrizione
		{
			get { return this.mDescrizione; }
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		private string mDescrizione;

		/// <summary>
		/// Centro di lavoro
		/// </summary>
		[DataMember]
		[Column(Name = "CodCentro")]
		public string CentroLavoro
		{
			get { return this.mCentroLavoro; }
			set
			{
				if (this.mCentroLavoro != value)
				{
					this.RaiseNotifyPropertyChanging("CentroLavoro");
					this.mCentroLavoro = value;
					this.RaiseNotifyPropertyChanged("CentroLavoro");
				}
			}
		}
		private string mCentroLavoro;

		/// <summary>
		/// Tempo Mano d'opera
		/// </summary>
		[DataMember]
		[Column(Name = "TempoMan")]
		public int TempoManodopera
		{
			get { return this.mTempoManodopera; }
			set
			{
				if (this.mTempoManodopera != value)
				{
					this.RaiseNotifyPropertyChanging("TempoManodopera");
					this.mTempoManodopera = value;
					this.RaiseNotifyPropertyChanged("TempoManodopera");
				}
			}
		}
		private int mTempoManodopera;

		/// <summary>
		/// Costo mano d'opera
		/// </summary>
		[DataMember]
		[Column(Name = "CostoMan")]
		public decimal CostoManodopera
		{
			get { return this.mCostoManodopera; }
			set
			{
				if (this.mCostoManodopera != value)
				{
					this.RaiseNotifyPropertyChanging("CostoManodopera");
					this.mCostoManodopera = value;
					this.RaiseNotifyPropertyChanged("CostoManodopera");
				}
			}
		}
		private decimal mCostoManodopera;

		/// <summary>
		/// Tipo del personale
		/// </summary>
		[DataMember]
		[Column(Name = "Interno")]
		public TipoPersonale TipoPersonale
		{
			get { return this.mTipoPersonale; }
			set
			{
				if (this.mTipoPersonale != value)
				{
					this.RaiseNotifyPropertyChanging("TipoPersonale");
					this.mTipoPersonale = value;
					this.RaiseNotifyPropertyChanged("TipoPersonale");
				}
			}
		}
		private TipoPersonale mTipoPersonale;

		/// <summary>
		/// Se true, indica che l'operaio è pre-definito
		/// </summary>
		[DataMember]
		[Column(Name = "Predefinito")]
		public bool Predefinito
		{
			get { return this.mPredefinito; }
			set
			{
				if (this.mPredefinito != value)
				{
					this.RaiseNotifyPropertyChanging("Predefinito");
					this.mPredefinito = value;
					this.RaiseNotifyPropertyChanged("Predefinito");
				}
			}
		}
		private bool mPredefinito;

		/// <summary>
		/// Carries the NoTemplate attribute, like the other external ids and the password fields in
		/// this class.
		/// </summary>
		[DataMember]
		[Column(Name = "ScheduleID")]
		[NoTemplate]
		public int ScheduleID
		{
			get { return this.mScheduleID; }
			set
			{
				if (this.mScheduleID != value)
				{
					this.RaiseNotifyPropertyChanging("ScheduleID");
					this.mScheduleID = value;
					this.RaiseNotifyPropertyChanged("ScheduleID");
				}
			}
		}
		private int mScheduleID;

		/// <summary>
		/// Codice del Ruolo aziendale del personale
		/// </summary>
		[DataMember]
		[Column(Name = "CodRuolo")]
		public string Ruolo
		{
			get { return this.mRuolo; }
			set
			{
				if (this.mRuolo != value)
				{
					this.RaiseNotifyPropertyChanging("Ruolo");
					this.mRuolo = value;
					this.RaiseNotifyPropertyChanged("Ruolo");
				}
			}
		}
		private string mRuolo;

		#region Conti analitici

		/// <summary>
		/// Conto analitico per il riparto di mano d'opera commessa
		/// </summary>
		[DataMember]
		[Column(Name = "CodContoANAManodoperaDefault")]
		public string ContoAnaliticoCommessa
		{
			get { return this.mContoAnaliticoCommessa; }
			set
			{
				if (this.mContoAnaliticoCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
					this.mContoAnaliticoCommessa = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
				}
			}
		}
		private string mContoAnaliticoCommessa;

		/// <summary>
		/// Conto analitico per il riparto di mano d'opera cdc
		/// </summary>
		[DataMember]
		[Column(Name = "CodContoANAManodoperaDefaultCdc")]
		public string ContoAnaliticoCdc
		{
			get { return this.mContoAnaliticoCdc; }
			set
			{
				if (this.mContoAnaliticoCdc != value)
				{
					this.RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
					this.mContoAnaliticoCdc = value;
					this.RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
				}
			}
		}
		private string mContoAnaliticoCdc;

        /// <summary>
        /// Conto analitico per il riparto di ricavo mano d'opera commessa
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefaultRicavo")]
        public string ContoAnaliticoCommessaRicavo
        {
            get { return this.mContoAnaliticoCommessaRicavo; }
            set
            {
                if (this.mContoAnaliticoCommessaRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCommessaRicavo");
                    this.mContoAnaliticoCommessaRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCommessaRicavo");
                }
            }
        }
        private string mContoAnaliticoCommessaRicavo;

        /// <summary>
        /// Conto analitico per il riparto di ricavo mano d'opera cdc
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoANAManodoperaDefaultCdcRicavo")]
        public string ContoAnaliticoCdcRicavo
        {
            get { return this.mContoAnaliticoCdcRicavo; }
            set
            {
                if (this.mContoAnaliticoCdcRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcRicavo");
                    this.mContoAnaliticoCdcRicavo = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcRicavo");
                }
            }
        }
        private string mContoAnaliticoCdcRicavo;

        #endregion

        #endregion

        /// <summary>
        /// Id dell'Inquadramento di default del Personale
        /// </summary>
        [DataMember]
		[Column(Name = "IdInquadramento")]
		public int IdInquadramento
		{
			get { return this.mIdInquadramento; }
			set
			{
				if (this.mIdInquadramento != value)
				{
					this.RaiseNotifyPropertyChanging("IdInquadramento");
					this.mIdInquadramento = value;
					this.RaiseNotifyPropertyChanged("IdInquadramento");
				}
			}
		}
        /// <summary>
        /// Exposed to serialization but not mapped to a column, since it has no Column attribute.
        /// </summary>
        [DataMember]
        public Pellarex.Enum.TipoRipartoAnalitico TipoRipartoCausaleAnaliticaTimeSheet { get; protected set; }

        /// <summary>
        /// The classification rows OnIsValid checks. Each row's IdInquadramento and IdRiga are also
        /// the keys that link it to its entries in RigheRegimeOrarioTotali.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaInquadramento> RigheInquadramento { get; set; }
        /// <summary>
        /// Holds the schedule entries of one classification row at a time. SetRigheInquadramento
        /// rebuilds it and DeleteRigaInquadramento empties it.
        /// </summary>
        [DataMember]
        public ObservableList<RigaOperaiRegimeOrario> RigheRegimeOrario { get; set; }
        /// <summary>
        /// OnIsValid rejects two of these rows with the same combination of project, sub-project,
        /// cost centre, sub cost centre and internal work.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDefaultTimeSheet> RigheDefaultTimeSheet { get; set; }


        /// <summary>
        /// The schedule entries of all classification rows. Its setter is protected, but the public
        /// SetRigheRegimeOrario still replaces it wholesale.
        /// </summary>
        [DataMember]
        public List<RigaOperaiRegimeOrario> RigheRegimeOrarioTotali { get; protected set; }

        [DataMember]
        public bool AbilitaDataFineValidita { get; set; }

        /// <summary>
        /// Backing field of IdInquadramento, declared after the auto-properties.
        /// </summary>
        private int mIdInquadramento;

        /// <summary>
        /// Se true, indica che l'operaio appartiene alla categria OPERATORE PUNTO VENDITA
        /// </summary>
        [DataMember]
		[Column(Name = "OperatorePuntoVendita")]
		public bool OperatorePuntoVendita
		{
			get { return this.mOperatorePuntoVendita; }
			set
			{
				if (this.mOperatorePuntoVendita != value)
				{
					this.RaiseNotifyPropertyChanging("OperatorePuntoVendita");
					this.mOperatorePuntoVendita = value;
					this.RaiseNotifyPropertyChanged("OperatorePuntoVendita");
				}
			}
		}
		private bool mOperatorePuntoVendita;

		#region Proprietà login
		/// <summary>
		///  Username di accesso ad Estromapa
		/// </summary>
		[DataMember]
		[Column(Name = "UtenteLogin")]
		public string UtenteLogin
		{
			get { return this.mUtenteLogin; }
			set
			{
				if (this.mUtenteLogin != value)
				{
					this.RaiseNotifyPropertyChanging("UtenteLogin");
					this.mUtenteLogin = value;
					this.RaiseNotifyPropertyChanged("UtenteLogin");
				}
			}
		}
		private string mUtenteLogin;

		/// <summary>
		///  Password di accesso ad Estromapa
		/// </summary>
		[DataMember]
		[Column(Name = "Password")]
		[NoTemplate]
		public string Password
		{
			get { return this.mPassword; }
			set
			{
				if (this.mPassword != value)
				{
					this.RaiseNotifyPropertyChanging("Password");
					this.mPassword = value;
					this.RaiseNotifyPropertyChanged("Password");
				}
			}
		}
		private string mPassword;

		/// <summary>
		///  Conferma della password di accesso ad Estromapa
		/// </summary>
		[DataMember]
		[NoTemplate]
		public string ConfermaPassword
		{
			get { return this.mConfermaPassword; }
			set
			{
				if (this.mConfermaPassword != value)
				{
					this.RaiseNotifyPropertyChanging("ConfermaPassword");
					this.mConfermaPassword = value;
					this.RaiseNotifyPropertyChanged("ConfermaPassword");
				}
			}
		}
		private string mConfermaPassword;

		#region Proprietà da MAA (PortatileEntity)

		/// <summary>
		/// Modifica del prezzo dal portatile
		/// </summary>
		[DataMember]
		[Column(Name = "PermettiModificaPrezzoSconto")]
		public bool PermettiModificaPrezzoSconto
		{
			get { return this.mPermettiModificaPrezzoSconto; }
			set
			{
				if (this.mPermettiModificaPrezzoSconto != value)
				{
					this.RaiseNotifyPropertyChanging("PermettiModificaPrezzoSconto");
					this.mPermettiModificaPrezzoSconto = value;
					this.RaiseNotifyPropertyChanged("PermettiModificaPrezzoSconto");
				}
			}
		}
		private bool mPermettiModificaPrezzoSconto;

		/// <summary>
		/// Mapped to the ImportoAutorizzazione column and grouped with the handheld permission
		/// settings. Nothing in this class reads it.
		/// </summary>
		[DataMember]
		[Column(Name = "ImportoAutorizzazione")]
		public decimal ImportoAutorizzazione
		{
			get { return this.mImportoAutorizzazione; }
			set
			{
				if (this.mImportoAutorizzazione != value)
				{
					this.RaiseNotifyPropertyChanging("ImportoAutorizzazione");
					this.mImportoAutorizzazione = value;
					this.RaiseNotifyPropertyChanged("ImportoAutorizzazione");
				}
			}
		}
		private decimal mImportoAutorizzazione;

        [DataMember]
        [Column(Name = "CodReparto")]
        public string RepartoAppartenenza
        {
            get { return this.mRepartoAppartenenza; }
            set
            {
                if (this.mRepartoAppartenenza != value)
                {
                    this.RaiseNotifyPropertyChanging("RepartoAppartenenza");
                    this.mRepartoAppartenenza = value;
                    this.RaiseNotifyPropertyChanged("RepartoAppartenenza");
                }
            }
        }
        private string mRepartoAppartenenza;
        #endregion

        /// <summary>
        /// Mapped to its own column and declared just outside the handheld group. Nothing in this
        /// class reads it.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAutorizzazioneSingolaRata")]
        public decimal ImportoAutorizzazioneSingolaRata
        {
            get { return this.mImportoAutorizzazioneSingolaRata; }
            set
            {
                if (this.mImportoAutorizzazioneSingolaRata != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAutorizzazioneSingolaRata");
                    this.mImportoAutorizzazioneSingolaRata = value;
                    this.RaiseNotifyPropertyChanged("ImportoAutorizzazioneSingolaRata");
                }
            }
        }
        private decimal mImportoAutorizzazioneSingolaRata;


		#endregion

		/// <summary>
		///  Se true, indica che il personale è disattivo
		/// </summary>
		[DataMember]
		[Column(Name = "Disattivo")]
		public bool Disattivo
		{
			get { return this.mDisattivo; }
			set
			{
				if (this.mDisattivo != value)
				{
					this.RaiseNotifyPropertyChanging("Disattivo");
					this.mDisattivo = value;
					this.RaiseNotifyPropertyChanged("Disattivo");
				}
			}
		}
		private bool mDisattivo;

		/// <summary>
		/// Id dell'utente in Tilby
		/// </summary>
		[DataMember]
		[Column(Name = "IdTilby")]
		[NoTemplate]
		public int IdTilby
		{
			get { return this.mIdTilby; }
			set
			{
				if (this.mIdTilby != value)
				{
					this.RaiseNotifyPropertyChanging("IdTilby");
					this.mIdTilby = value;
					this.RaiseNotifyPropertyChanged("IdTilby");
				}
			}
		}
		private int mIdTilby;

		/// <summary>
		/// Utente Tilby
		/// </summary>
		[DataMember]
		[Column(Name = "UtenteTilby")]
		public string UtenteTilby
		{
			get { return this.mUtenteTilby; }
			set
			{
				if (this.mUtenteTilby != value)
				{
					this.RaiseNotifyPropertyChanging("UtenteTilby");
					this.mUtenteTilby = value;
					this.RaiseNotifyPropertyChanged("UtenteTilby");
				}
			}
		}
		private string mUtenteTilby;

		/// <summary>
		/// Id Personale in Fluida
		/// </summary>
		[DataMember]
		[Column(Name = "IdFluida")]
		[NoTemplate]
		public string IdFluida
		{
			get { return this.mIdFluida; }
			set
			{
				if (this.mIdFluida != value)
				{
					this.RaiseNotifyPropertyChanging("IdFluida");
					this.mIdFluida = value;
					this.RaiseNotifyPropertyChanged("IdFluida");
				}
			}
		}
		private string mIdFluida;

        /// <summary>
        /// Ricavo Manodopera
        /// </summary>
        [DataMember]
        [Column(Name = "RicavoManodopera")]
        public decimal RicavoManodopera
        {
            get { return this.mRicavoManodopera; }
            set
            {
                if (this.mRicavoManodopera != value)
                {
                    this.RaiseNotifyPropertyChanging("RicavoManodopera");
                    this.mRicavoManodopera = value;
                    this.RaiseNotifyPropertyChanged("RicavoManodopera");
                }
            }
        }
        private decimal mRicavoManodopera;


        #region SignBook

        /// <summary>
        /// Tipo di utente presso SignBook (TitolareFirmatario o Azienda)
        /// </summary>
        [DataMember]
        [Column(Name = "TipoUtenteSignBook")]
        public TipoUtenteSignBook TipoUtenteSignBook
        {
            get { return this.mTipoUtenteSignBook; }
            set
            {
                if (this.mTipoUtenteSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoUtenteSignBook");
                    this.mTipoUtenteSignBook = value;
                    this.RaiseNotifyPropertyChanged("TipoUtenteSignBook");
                }
            }
        }
        private TipoUtenteSignBook mTipoUtenteSignBook;

        /// <summary>
        /// Codice fiscale anagrafica SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceFiscaleSignBook")]
        public string CodiceFiscaleSignBook
        {
            get { return this.mCodiceFiscaleSignBook; }
            set
            {
                if (this.mCodiceFiscaleSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscaleSignBook");
                    this.mCodiceFiscaleSignBook = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscaleSignBook");
                }
            }
        }
        private string mCodiceFiscaleSignBook;

        /// <summary>
        /// Nome anagrafica SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "NomeSignBook")]
        public string NomeSignBook
        {
            get { return this.mNomeSignBook; }
            set
            {
                if (this.mNomeSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeSignBook");
                    this.mNomeSignBook = value;
                    this.RaiseNotifyPropertyChanged("NomeSignBook");
                }
            }
        }
        private string mNomeSignBook;

        /// <summary>
        /// Cognome anagrafica SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "CognomeSignBook")]
        public string CognomeSignBook
        {
            get { return this.mCognomeSignBook; }
            set
            {
                if (this.mCognomeSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("CognomeSignBook");
                    this.mCognomeSignBook = value;
                    this.RaiseNotifyPropertyChanged("CognomeSignBook");
                }
            }
        }
        private string mCognomeSignBook;

        /// <summary>
        /// Email anagrafica SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "EmailSignBook")]
        public string EmailSignBook
        {
            get { return this.mEmailSignBook; }
            set
            {
                if (this.mEmailSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("EmailSignBook");
                    this.mEmailSignBook = value;
                    this.RaiseNotifyPropertyChanged("EmailSignBook");
                }
            }
        }
        private string mEmailSignBook;

        /// <summary>
        /// Cellulare anagrafica SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "CellulareSignBook")]
        public string CellulareSignBook
        {
            get { return this.mCellulareSignBook; }
            set
            {
                if (this.mCellulareSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("CellulareSignBook");
                    this.mCellulareSignBook = value;
                    this.RaiseNotifyPropertyChanged("CellulareSignBook");
                }
            }
        }
        private string mCellulareSignBook;

        /// <summary>
        /// Ragione sociale anagrafica SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSocialeSignBook")]
        public string RagioneSocialeSignBook
        {
            get { return this.mRagioneSocialeSignBook; }
            set
            {
                if (this.mRagioneSocialeSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSocialeSignBook");
                    this.mRagioneSocialeSignBook = value;
                    this.RaiseNotifyPropertyChanged("RagioneSocialeSignBook");
                }
            }
        }
        private string mRagioneSocialeSignBook;

        /// <summary>
        /// Partita iva anagrafica SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "PartitaIvaSignBook")]

        public string PartitaIvaSignBook
        {
            get { return this.mPartitaIvaSignBook; }
            set
            {
                if (this.mPartitaIvaSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIvaSignBook");
                    this.mPartitaIvaSignBook = value;
                    this.RaiseNotifyPropertyChanged("PartitaIvaSignBook");
                }
            }
        }
        private string mPartitaIvaSignBook;


        /// <summary>
        /// Invia mail Completamento SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "InviaMailCompletamentoSignBook")]

        public bool InviaMailCompletamentoSignBook
        {
            get { return this.mInviaMailCompletamentoSignBook; }
            set
            {
                if (this.mInviaMailCompletamentoSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("InviaMailCompletamentoSignBook");
                    this.mInviaMailCompletamentoSignBook = value;
                    this.RaiseNotifyPropertyChanged("InviaMailCompletamentoSignBook");
                }
            }
        }
        private bool mInviaMailCompletamentoSignBook;

        /// <summary>
        /// Permetti Download Documenti SignBook
        /// </summary>
        [DataMember]
        [Column(Name = "PermettiDownloadDocumentiSignBook")]

        public bool PermettiDownloadDocumentiSignBook
        {
            get { return this.mPermettiDownloadDocumentiSignBook; }
            set
            {
                if (this.mPermettiDownloadDocumentiSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("PermettiDownloadDocumentiSignBook");
                    this.mPermettiDownloadDocumentiSignBook = value;
                    this.RaiseNotifyPropertyChanged("PermettiDownloadDocumentiSignBook");
                }
            }
        }
        private bool mPermettiDownloadDocumentiSignBook;

        #endregion

        /// <summary>
        /// Replaces Password with the output of Base64Helper.Decrypt. If Decrypt throws for any
        /// reason, the exception is swallowed and Password keeps its previous value, so callers
        /// cannot tell whether the value was decrypted.
        /// </summary>
        public void DecriptaPassword()
        {
            try
            {
                this.Password = Base64Helper.Decrypt(this.Password);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Accepts the password when the output of Base64Helper.Encrypt is at most 30 characters
        /// long and a multiple of 4. For example, a length of 28 passes, while 32 or 26 fails. The
        /// check is on the length of the encrypted text, not on the plain text. Any exception from
        /// Encrypt yields false, so the caller sees it as an invalid password.
        /// </summary>
        public bool CheckPassword()
        {
            try
            {
                int lengthEnc = Base64Helper.Encrypt(this.Password).Length;
                if (lengthEnc <= 30 && lengthEnc % 4 == 0)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Adds every problem it finds to messageList and never stops at the first one, so one call
        /// can report several errors. The two branches are exclusive. Point-of-sale operators are
        /// checked for login, password match and password form, and everyone else only for a
        /// personnel type. The row rules that follow apply in both cases.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (!this.OperatorePuntoVendita)
            {
                if (this.TipoPersonale == TipoPersonale.Nessuno)
                    messageList.Add(new MessageItem("Specificare il Tipo Personale", -1, "TipoPersonale", MessageType.Error));
            }
            else
            {
                // Each of the three point-of-sale checks is independent. For example, a blank
                // login with Password "abc" and ConfermaPassword "abd" adds the login error and
                // the mismatch error, and CheckPassword may add a third.
                if (string.IsNullOrWhiteSpace(this.UtenteLogin))
                    messageList.Add(new MessageItem("Indicare un Utente di Login", -1, "UtenteLogin", MessageType.Error));

                if (this.Password != this.ConfermaPassword)
                    messageList.Add(new MessageItem("Le Password inserite non corrispondono", -1, "Password", MessageType.Error));

                if (!this.CheckPassword())
                    messageList.Add(new MessageItem("La Password inserita non è valida. Inserire una Password di massimo 15 caratteri.", -1, MessageType.Error));
            }

            // Flags every classification row whose IdInquadramento is still 0. The row position is
            // passed into the message, so each offending row is reported separately.
            var rules = new RowValidations();
            rules.Add(new RowValidation<RigaInquadramento>
            {
                Predicate = p => p.IdInquadramento == 0,
                Message = (row, pos) => new MessageItem("Riga: {0} - Impostare un Inquadramento", -1, MessageType.Error, pos)
            });
            this.RigheInquadramento.CheckValidationRules(rules, messageList);

            // At most one classification row may have an end date that DBHelper.IsNullDate treats
            // as null. Two or more such rows produce this error once, not once per extra row.
            if (this.RigheInquadramento.Where(p => DBHelper.IsNullDate(p.FineValidita)).Count() > 1)
            {
                messageList.Add(new MessageItem("E' constentito inserire solo un inquadramento con fine validità nulla", -1, MessageType.Error));
            }

            // Groups the rows by classification id and end date together. For example, three rows
            // with id 5 and the same end date form one group and add a single message, while id 5
            // with two different end dates is allowed.
            var groupByInq = this.RigheInquadramento.GroupBy(p => new { p.IdInquadramento, p.FineValidita }, (key, group) => new { key.IdInquadramento, key.FineValidita, Result = group });
            foreach (var inq in groupByInq.Where(p => p.Result.Count() > 1))
            {
                messageList.Add(new MessageItem("Non è possibile inserire due volte lo stesso Inquadramento con la stessa fine validità", -1));
            }

            // Applies the same one-message-per-repeated-key rule to the default timesheet rows
            // over their five dimension fields. The message carries the five values of the
            // repeated combination.
            var groupByTimeSheet = this.RigheDefaultTimeSheet.GroupBy(
                p => new { p.Commessa, p.SottoCommessa, p.CentroDiCosto, p.SottoCentroDiCosto, p.LavorazioneInterna },
                (key, group) => new { key.Commessa, key.SottoCommessa, key.CentroDiCosto, key.SottoCentroDiCosto, key.LavorazioneInterna, Result = group });
            foreach (var riga in groupByTimeSheet.Where(p => p.Result.Count() > 1))
                messageList.Add(new MessageItem("Matrice Default Timesheet Duplicata: {0}, {1}, {2}, {3}, {4}", -1, riga.Commessa, riga.SottoCommessa, riga.CentroDiCosto, riga.SottoCentroDiCosto, riga.LavorazioneInterna));


            // Runs only when a Fluida id is set. At least one classification row must be
            // open-ended or end on or after UserContext.Current.DataApplicazione. For example, a
            // row ending the day before the application date does not count.
            if(!string.IsNullOrWhiteSpace(this.IdFluida))
            {
                if (this.RigheInquadramento.Where(a => DBHelper.IsNullDate(a.FineValidita) || a.FineValidita >= UserContext.Current.DataApplicazione).Count() == 0)
                {
                    messageList.Add(new MessageItem("L'associazione a Fluida è constentito solo per Personale avente almeno un inquadramento valido", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Copies only the role's hourly cost into CostoManodopera. The Ruolo code is left
        /// untouched, and notifications fire only if the cost actually changes.
        /// </summary>
        public void SetRuolo(RuoloPersonaleResult ruoloPersonale)
        {
            this.CostoManodopera = ruoloPersonale.CostoOrario;
        }

        /// <summary>
        /// Replaces the schedule of one classification row in two steps. First it drops every entry
        /// in the totals that matches the row's classification id and IdRiga, and appends the
        /// incoming entries, so a repeated call for the same row replaces its entries instead of
        /// adding to them. Then it rebuilds the visible list from the incoming entries only. The
        /// incoming entries must already carry the matching IdInquadramento, because this method
        /// does not set it and later lookups and removals match on it.
        /// </summary>
        public void SetRigheInquadramento(RigaInquadramento rigaInquadramento, List<RigaOperaiRegimeOrario> righeAttivitaRegimeOrario)
        {
            this.RigheRegimeOrarioTotali.RemoveAll(p => p.IdInquadramento == rigaInquadramento.IdInquadramento && p.IdRiga == rigaInquadramento.IdRiga);
            this.RigheRegimeOrarioTotali.AddRange(righeAttivitaRegimeOrario);

            // The visible list is cleared first, so it ends up holding exactly the entries passed
            // in, each stamped with the row's IdRiga.
            this.RigheRegimeOrario.Clear();
            foreach (var riga in righeAttivitaRegimeOrario)
            {
                riga.IdRiga = rigaInquadramento.IdRiga;
                this.RigheRegimeOrario.Add(riga);
            }
        }

        /// <summary>
        /// Returns a new list filtered on the same two keys SetRigheInquadramento and
        /// DeleteRigaInquadramento use. Adding to or removing from the result does not change which
        /// entries the totals hold. Returns an empty list when the row has no entries.
        /// </summary>
        public List<RigaOperaiRegimeOrario> GetRigheAttivitaRegimeOrario(RigaInquadramento rigaInquadramento)
        {
            return this.RigheRegimeOrarioTotali.Where(p => p.IdInquadramento == rigaInquadramento.IdInquadramento && p.IdRiga == rigaInquadramento.IdRiga).ToList();
        }

        /// <summary>
        /// Stores the given list itself as the totals, without copying it. Later RemoveAll and
        /// AddRange calls therefore change the caller's list. Passing null leaves the totals null,
        /// and the other schedule methods use them without a null check.
        /// </summary>
        public void SetRigheRegimeOrario(List<RigaOperaiRegimeOrario> righeAttivitaRegimeOrario)
        {
            this.RigheRegimeOrarioTotali = righeAttivitaRegimeOrario;
        }

        /// <summary>
        /// Stamps the current CodicePersonale on every entry in the totals. It must run after the
        /// code is assigned for the entries to carry it. Entries held only in RigheRegimeOrario are
        /// not visited.
        /// </summary>
        public void SetCodicePersonale()
        {
            foreach (var riga in this.RigheRegimeOrarioTotali)
            {
                riga.CodOperaio = this.CodicePersonale;
            }
        }

        public void DeleteRigaInquadramento(RigaInquadramento rigaInquadramento)
        {
            // Matches on classification id and IdRiga, like SetRigheInquadramento. Only the
            // schedule entries of the deleted row are removed.
            this.RigheRegimeOrarioTotali.RemoveAll(p => p.IdInquadramento == rigaInquadramento.IdInquadramento && p.IdRiga == rigaInquadramento.IdRiga);
            // The visible list is emptied even when it was showing the entries of a different
            // classification row.
            this.RigheRegimeOrario.Clear();
        }
    }

}
