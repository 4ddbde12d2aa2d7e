/*
 * Holds the inputs and results of a four-step company setup wizard that moves through Filtri,
 * Selezione, ListaControllo and Esito. It keeps a DBSource, the company's identifying fields, an
 * account mask with its CaratteriMask helper item, and three tables: Selezioni, EsitoPositivo and
 * EsitoNegativo. Properties with backing fields raise changing and changed notifications only on a
 * real change. AbilitaMaskConto is an auto-property and raises none. OnIsValid adds one check
 * beyond the base validation, on the characters of MaskConto.
 */
namespace Pellarex.Servizi
{
	using Pellarex.EstroAF;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
    using System.Text.RegularExpressions;

    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class StartupAziendaEntity : AbstractWizardEntity
	{
        private string mDBSource;

        private string mRagioneSociale;

        private string mRagioneSociale2;

        private string mPartitaIva;

        private string mCodiceFiscale;

        private string mIndirizzo;

        private string mCitta;

        private string mProvincia;

        private string mMaskConto;

        private TextItem mCaratteriMask;

        private TempTable mSelezioni;

        private TempTable mEsitoPositivo;

        private TempTable1N mEsitoNegativo;

        #region State

        /// <summary>
        /// The index noted beside each name follows list order, so inserting a state shifts the
        /// indices of those after it.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[]
                {
                    "Filtri", //0
                    "Selezione", //1
                    "ListaControllo", //2
                    "Esito" //3
                }
            );
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Sorgente database in cui leggere
        /// </summary>
        [DataMemberAttribute()]
		[RequiredAttribute()]
		public string DBSource
		{
			// DBSource is the only property in this class that carries RequiredAttribute.
			get
			{
				return this.mDBSource;
			}
			set
			{
				// String != compares contents, so re-assigning the same text raises no
				// notifications; every property here with a backing field uses this guard.
				if ((this.mDBSource != value))
				{
					this.RaiseNotifyPropertyChanging("DBSource");
					this.mDBSource = value;
					this.RaiseNotifyPropertyChanged("DBSource");
				}
			}
		}

        /// <summary>
        /// Ragione sociale
        /// </summary>
        [DataMemberAttribute()]
		public string RagioneSociale
		{
			get
			{
				return this.mRagioneSociale;
			}
			set
			{
				if ((this.mRagioneSociale != value))
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

        /// <summary>
        /// Ragione sociale 2
        /// </summary>
        [DataMemberAttribute()]
		public string RagioneSociale2
		{
			get
			{
				return this.mRagioneSociale2;
			}
			set
			{
				if ((this.mRagioneSociale2 != value))
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale2");
					this.mRagioneSociale2 = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale2");
				}
			}
		}

        /// <summary>
        /// Partita IVA
        /// </summary>
        [DataMemberAttribute()]
		public string PartitaIva
		{
			get
			{
				return this.mPartitaIva;
			}
			set
			{
				if ((this.mPartitaIva != value))
				{
					this.RaiseNotifyPropertyChanging("PartitaIva");
					this.mPartitaIva = value;
					this.RaiseNotifyPropertyChanged("PartitaIva");
				}
			}
		}

        /// <summary>
        /// Codice fiscale
        /// </summary>
        [DataMemberAttribute()]
		public string CodiceFiscale
		{
			get
			{
				return this.mCodiceFiscale;
			}
			set
			{
				if ((this.mCodiceFiscale != value))
				{
					this.RaiseNotifyPropertyChanging("CodiceFiscale");
					this.mCodiceFiscale = value;
					this.RaiseNotifyPropertyChanged("CodiceFiscale");
				}
			}
		}

        /// <summary>
        /// Indirizzo
        /// </summary>
        [DataMemberAttribute()]
		public string Indirizzo
		{
			get
			{
				return this.mIndirizzo;
			}
			set
			{
				if ((this.mIndirizzo != value))
				{
					this.RaiseNotifyPropertyChanging("Indirizzo");
					this.mIndirizzo = value;
					this.RaiseNotifyPropertyChanged("Indirizzo");
				}
			}
		}

        /// <summary>
        /// Citta
        /// </summary>
        [DataMemberAttribute()]
		public string Citta
		{
			get
			{
				return this.mCitta;
			}
			set
			{
				if ((this.mCitta != value))
				{
					this.RaiseNotifyPropertyChanging("Citta");
					this.mCitta = value;
					this.RaiseNotifyPropertyChanged("Citta");
				}
			}
		}

        /// <summary>
        /// Provincia
        /// </summary>
        [DataMemberAttribute()]
		public string Provincia
		{
			get
			{
				return this.mProvincia;
			}
			set
			{
				if ((this.mProvincia != value))
				{
					this.RaiseNotifyPropertyChanging("Provincia");
					this.mProvincia = value;
					this.RaiseNotifyPropertyChanged("Provincia");
				}
			}
		}

        /// <summary>
        /// Mascherina Conto
        /// </summary>
        [DataMemberAttribute()]
		public string MaskConto
		{
			get
			{
				return this.mMaskConto;
			}
			set
			{
				// The setter accepts any text; only OnIsValid checks the characters, so an invalid
				// mask is stored until validation reports it.
				if ((this.mMaskConto != value))
				{
					this.RaiseNotifyPropertyChanging("MaskConto");
					this.mMaskConto = value;
					this.RaiseNotifyPropertyChanged("MaskConto");
				}
			}
		}

        /// <summary>
        /// Caratteri Mask (item di appoggio per la mask del conto)
        /// </summary>
        [DataMemberAttribute()]
        public TextItem CaratteriMask
		{
			get
			{
				return this.mCaratteriMask;
			}
			set
			{
				// CaratteriMask is a separate TextItem from MaskConto; setting one does not update
				// the other.
				if ((this.mCaratteriMask != value))
				{
					this.RaiseNotifyPropertyChanging("CaratteriMask");
					this.mCaratteriMask = value;
					this.RaiseNotifyPropertyChanged("CaratteriMask");
				}
			}
		}

        /// <summary>
        /// Abilitazione mask conto
        /// </summary>
        [DataMemberAttribute()]
        public bool AbilitaMaskConto { get; set; } = false;

        /// <summary>
        /// Dati di selezione per l'aggiorna dati
        /// </summary>
        [DataMemberAttribute()]
		public TempTable Selezioni
		{
			get
			{
				return this.mSelezioni;
			}
			set
			{
				if ((this.mSelezioni != value))
				{
					this.RaiseNotifyPropertyChanging("Selezioni");
					this.mSelezioni = value;
					this.RaiseNotifyPropertyChanged("Selezioni");
				}
			}
        }

        /// <summary>
        /// Esito positivo dell'aggiorna dati
        /// </summary>
        [DataMemberAttribute()]
		public TempTable EsitoPositivo
		{
			get
			{
				return this.mEsitoPositivo;
			}
			set
			{
				// EsitoPositivo is a TempTable and EsitoNegativo a TempTable1N, the same pairing
				// of types as Esito and EsitoNegativo in ChiusureMagazzinoEntity.
				if ((this.mEsitoPositivo != value))
				{
					this.RaiseNotifyPropertyChanging("EsitoPositivo");
					this.mEsitoPositivo = value;
					this.RaiseNotifyPropertyChanged("EsitoPositivo");
				}
			}
        }

        /// <summary>
        /// Esito negativo dell'aggiorna dati
        /// </summary>
        [DataMemberAttribute()]
		public TempTable1N EsitoNegativo
		{
			get
			{
				return this.mEsitoNegativo;
			}
			set
			{
				if ((this.mEsitoNegativo != value))
				{
					this.RaiseNotifyPropertyChanging("EsitoNegativo");
					this.mEsitoNegativo = value;
					this.RaiseNotifyPropertyChanged("EsitoNegativo");
				}
			}
        }

        #endregion

        #region OnIsValid

        /// <summary>
        /// Calls the base checks first, then adds at most one error, for MaskConto.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Unlike ChiusureMagazzinoEntity, the mask check runs in every state, not only in
            // Filtri.
            base.OnIsValid(messageList);
            // Controllo mascherina del conto
            if (!string.IsNullOrWhiteSpace(MaskConto) && (new Regex(@"[^A#\.]")).IsMatch(MaskConto))
            {
                // The class [^A#\.] matches any character other than uppercase A, # or a dot. So
                // "AAA.###" passes, while "AAa.###" and "AA-###" fail. A null, empty or
                // whitespace-only mask is skipped, but a mask with an inner space, such as "AA
                // ##", fails. The error is tied to the MaskConto property name.
                messageList.Add(new MessageItem("Impossibile inserire caratteri diversi da A o #", -1, "MaskConto", MessageType.Error));
            }
        }

        #endregion
    }
}
