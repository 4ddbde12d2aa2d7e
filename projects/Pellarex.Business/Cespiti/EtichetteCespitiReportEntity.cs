/*
 * Collects the parameters for printing asset labels and builds a sample of the label layout. Eight
 * string filters carry the LocationParameters group, the four Stampa flags are passed to the
 * Formulas group as named formulas, and NrEtichettePerRiga is a required count. OnIsValid rejects
 * a request in which all four flags are off. ComponiEsempioEtichettaCespiti turns the same flags
 * into sample text stored in Esempio. Each property stores into its backing field and raises
 * Changing and Changed notifications only when the value actually changes.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	/// <summary>
	/// Summary description for EtichetteCespitiReportEntity.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EtichetteCespitiReportEntity : InvioMailBaseReportEntity
	{
		#region Validazione

        /// <summary>
        /// Validation hook: problems are appended to messageList rather than thrown, so the caller
        /// decides how to handle the collected messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
		{
			// Fails only when all four flags are false. Any single enabled field, for example just
			// StampaNote, passes.
			if ((!this.StampaCespite) && (!this.StampaMatricola) && (!this.StampaNote) && (!this.StampaUbicazione))
			{
				// Adds one message whether one or all of the printable fields are missing, since
				// the condition already requires every flag to be off.
				messageList.Add(new MessageItem("Numero Campi in Stampa Etichette errato. Sceglierne almeno uno.", -1));
			}
		}

        #endregion

        #region Proprietà

		/// <summary>
		/// Start of the asset-code filter, paired with AlCespite. Nothing in this class compares
		/// the two bounds, so any pair of strings, including nulls, is accepted.
		/// </summary>
		private string mDalCespite;
		/// <summary>
		/// Costruzione Parametri Stampa Etichette Cespiti
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string DalCespite
        {
            get { return this.mDalCespite; }

            set
            {
                // String != compares contents, so assigning an equal but separate string instance
                // raises no notifications.
                if (this.mDalCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("DalCespite");
                    this.mDalCespite = value;
                    this.RaiseNotifyPropertyChanged("DalCespite");
                }
            }
        }

		private string mAlCespite;
		/// <summary>
		/// Costruzione Parametri Stampa Etichette Cespiti
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string AlCespite
        {
            get { return this.mAlCespite; }

            set
            {
                if (this.mAlCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("AlCespite");
                    this.mAlCespite = value;
                    this.RaiseNotifyPropertyChanged("AlCespite");
                }
            }
        }

		/// <summary>
		/// Start of the Matricola range, paired with AllaMatricola. Both may stay null.
		/// </summary>
		private string mDallaMatricola;
		/// <summary>
		/// Costruzione Parametri Stampa Etichette Cespiti
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string DallaMatricola
        {
            get { return this.mDallaMatricola; }

            set
            {
                if (this.mDallaMatricola != value)
                {
                    this.RaiseNotifyPropertyChanging("DallaMatricola");
                    this.mDallaMatricola = value;
                    this.RaiseNotifyPropertyChanged("DallaMatricola");
                }
            }
        }

		private string mAllaMatricola;
		/// <summary>
		/// Costruzione Parametri Stampa Etichette Cespiti
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string AllaMatricola
        {
            get { return this.mAllaMatricola; }

            set
            {
                if (this.mAllaMatricola != value)
                {
                    this.RaiseNotifyPropertyChanging("AllaMatricola");
                    this.mAllaMatricola = value;
                    this.RaiseNotifyPropertyChanged("AllaMatricola");
                }
            }
        }

		/// <summary>
		/// Categoria, Classe and SottoClasse are independent string filters. Nothing here checks
		/// that a SottoClasse belongs to the chosen Classe.
		/// </summary>
		private string mCategoria;
		/// <summary>
		/// Costruzione Parametri Stampa Etichette Cespiti
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Categoria
        {
            get { return this.mCategoria; }

            set
            {
                if (this.mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

		private string mClasse;
		/// <summary>
		/// Costruzione Parametri Stampa Etichette Cespiti
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Classe
        {
            get { return this.mClasse; }

            set
            {
                if (this.mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    this.mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

		private string mSottoClasse;
		/// <summary>
		/// Costruzione Parametri Stampa Etichette Cespiti
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string SottoClasse
        {
            get { return this.mSottoClasse; }

            set
            {
                if (this.mSottoClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoClasse");
                    this.mSottoClasse = value;
                    this.RaiseNotifyPropertyChanged("SottoClasse");
                }
            }
        }

		private string mUbicazioneCespite;
		/// <summary>
		/// Costruzione Parametri Stampa Etichette Cespiti
		/// </summary>
		[DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string UbicazioneCespite
        {
            get { return this.mUbicazioneCespite; }

            set
            {
                if (this.mUbicazioneCespite != value)
                {
                    this.RaiseNotifyPropertyChanging("UbicazioneCespite");
                    this.mUbicazioneCespite = value;
                    this.RaiseNotifyPropertyChanged("UbicazioneCespite");
                }
            }
        }

        private short mNrEtichettePerRiga;
		/// <summary>
		/// Numero di Etichette da Stampare per Riga
		/// </summary>
        [DataMember]
        [Required(Title = "Numero Etichette per Riga")]
        public short NrEtichettePerRiga
        {
            get { return this.mNrEtichettePerRiga; }

            set
            {
                if (this.mNrEtichettePerRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrEtichettePerRiga");
                    this.mNrEtichettePerRiga = value;
                    this.RaiseNotifyPropertyChanged("NrEtichettePerRiga");
                }
            }
        }

		private bool mStampaCespite;
		/// <summary>
		/// Cespiti - Stampa Etichette
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "stCespite")]
		public bool StampaCespite
		{
			get
			{
				return this.mStampaCespite;
			}

			set
			{
				if (this.mStampaCespite != value)
				{
					this.RaiseNotifyPropertyChanging("StampaCespite");
					this.mStampaCespite = value;
					this.RaiseNotifyPropertyChanged("StampaCespite");
				}
			}
		}

		private bool mStampaMatricola;
		/// <summary>
		/// Matricola - Stampa Etichette
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "stMatricola")]
		public bool StampaMatricola
		{
			get
			{
				return this.mStampaMatricola;
			}

			set
			{
				if (this.mStampaMatricola != value)
				{
					this.RaiseNotifyPropertyChanging("StampaMatricola");
					this.mStampaMatricola = value;
					this.RaiseNotifyPropertyChanged("StampaMatricola");
				}
			}
		}

		private bool mStampaNote;
		/// <summary>
		/// Note - Stampa Etichette
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "stNote")]
		public bool StampaNote
		{
			get
			{
				return this.mStampaNote;
			}

			set
			{
				if (this.mStampaNote != value)
				{
					this.RaiseNotifyPropertyChanging("StampaNote");
					this.mStampaNote = value;
					this.RaiseNotifyPropertyChanged("StampaNote");
				}
			}
		}

		private bool mStampaUbicazione;
		/// <summary>
		/// Ubicazione - Stampa Etichette
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "stUbicazione")]
		public bool StampaUbicazione
		{
			get
			{
				return this.mStampaUbicazione;
			}

			set
			{
				if (this.mStampaUbicazione != value)
				{
					this.RaiseNotifyPropertyChanging("StampaUbicazione");
					this.mStampaUbicazione = value;
					this.RaiseNotifyPropertyChanged("StampaUbicazione");
				}
			}
		}

		private TextItem mEsempio;
		/// <summary>
		/// Esempio di Testo da Stampare.
		/// </summary>
		[DataMember]
		public TextItem Esempio
		{
			get
			{
				return this.mEsempio;
			}

			set
			{
				// The casts to object force a reference comparison. A new TextItem with identical
				// text therefore still replaces the old one and raises both notifications, so
				// every call of ComponiEsempioEtichettaCespiti republishes the sample.
				if ((object)this.mEsempio != (object)value)
				{
					this.RaiseNotifyPropertyChanging("Esempio");
					this.mEsempio = value;
					this.RaiseNotifyPropertyChanged("Esempio");
				}
			}
		}

		#endregion

		#region Metodi

		/// <summary>
		/// Builds the sample in a fixed order: heading, Cespite, two Note lines, then three
		/// Ubicazione lines, each ending with a newline. Example: with StampaCespite and
		/// StampaUbicazione on, the text has 1 + 1 + 3 = 5 lines. With every flag off only the
		/// heading remains, a configuration OnIsValid would reject.
		/// </summary>
		public void ComponiEsempioEtichettaCespiti()
		{
			string mEtichetta;

			mEtichetta = "Esempio Stampa" + "\n";

			// Each flag is read once, at call time. The setters do not call this method, so
			// changing a flag later leaves Esempio stale until the method runs again.
			if (this.StampaCespite)
				mEtichetta += "Cespite" + "\n";

			if (this.StampaMatricola)
				mEtichetta += "Matricola" + "\n";

			if (this.StampaNote)
			{
				mEtichetta += "Note - riga 1" + "\n";
				mEtichetta += "Note - riga 2" + "\n";
			}

			if (this.StampaUbicazione)
			{
				mEtichetta += "Ubicazione - riga 1" + "\n";
				mEtichetta += "Ubicazione - riga 2" + "\n";
				mEtichetta += "Ubicazione - riga 3" + "\n";
			}

			// Assigning through the property rather than the field makes the change notifications
			// fire.
			this.Esempio = new TextItem(mEtichetta);
		}

        #endregion

    }
}
