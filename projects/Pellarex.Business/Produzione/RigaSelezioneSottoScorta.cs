using System;
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Produzione
{
	/// <summary>
	/// Row of a temp table listing an article below its minimum stock. Each property is mapped to a
	/// column by its explicit Column name, but it is serialized under the property name. Renaming a
	/// property therefore keeps the column and changes the data contract member.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaSelezioneSottoScorta : AbstractTempTableItem
	{
		#region Private members

		/// <summary>
		/// Fields hold their defaults until a setter runs: null for strings, zero for numbers and
		/// enums, DateTime.MinValue for the date.
		/// </summary>
		private TipologiaDocumento mTipoDocumento;
		private int mIdDocumento;
		private int mNumeroArticolo;
		private int mNumeroDistinta;
		private Int16 mPriorita;
		private string mNumeroDocumento;
		private DateTime mDataDocumento;
		private string mDeposito;
		private int mIdRiga;
		private int mNumeroRiga;
		private int mIdDistintaBase;
		private int mIdRevisione;
		private TipoRigaLegameDistintaBase mTipoArticoloProduzione;
		private String mArticolo;
		private String mDescrizione;
		private String mUnitaMisura;
		private String mUnitaMisuraBase;
		private Decimal mFattoreConversione;
		private bool mFattoreConversioneVariabile;
		private Decimal mScortaMinima;
		private Decimal mScortaMassima;
		private TipoApprovvigionamentoSottoscorta mTipoApprovvigionamentoSottoscorta;
		private Decimal mLottoRiordino;

		#endregion

		#region Public properties

        /// <summary>
        /// Tipo documento in cui in cui è presente la domanda del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoDocumento")]
		public Pellarex.Enum.TipologiaDocumento TipoDocumento
		{
			get { return this.mTipoDocumento; }
			set
			{
				// A value equal to the current one is not assigned and raises no notification.
				if (this.mTipoDocumento != value)
				{
					// Changing is raised before the assignment so handlers still read the old
					// value, and Changed after it so they read the new one. Reversing the order
					// shows handlers the wrong value. Every setter here follows the same pattern.
					this.RaiseNotifyPropertyChanging("TipoDocumento");

					this.mTipoDocumento = value;

					this.RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

        /// <summary>
        /// ID del documento in cui e presente la domanda del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDoc")]
        public int IdDocumento
		{
			get { return this.mIdDocumento; }
			set
			{
				if (this.mIdDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("IdDocumento");

					this.mIdDocumento = value;

					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

        /// <summary>
        /// ID del articolo da approvvigionare.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrArticolo")]
        public int NumeroArticolo
		{
			// Mapped to column NrArticolo. Column names differ from property names throughout this
			// class, so trace queries by the Column name.
			get { return this.mNumeroArticolo; }
			set
			{
				if (this.mNumeroArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroArticolo");

					this.mNumeroArticolo = value;

					this.RaiseNotifyPropertyChanged("NumeroArticolo");
				}
			}
		}

        /// <summary>
        /// Numero della distinta del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrDistinta")]
        public int NumeroDistinta
		{
			get { return this.mNumeroDistinta; }
			set
			{
				if (this.mNumeroDistinta != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDistinta");

					this.mNumeroDistinta = value;

					this.RaiseNotifyPropertyChanged("NumeroDistinta");
				}
			}
		}

        /// <summary>
        /// Priorità della distinta basi del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Priorita")]
        public Int16 Priorita
		{
			// Int16 holds only -32768 to 32767, so a priority outside that range cannot be stored
			// here.
			get { return this.mPriorita; }
			set
			{
				if (this.mPriorita != value)
				{
					this.RaiseNotifyPropertyChanging("Priorita");

					this.mPriorita = value;

					this.RaiseNotifyPropertyChanged("Priorita");
				}
			}
		}

        /// <summary>
        /// Codice del documento in cui e presente la domanda del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
		{
			get { return this.mNumeroDocumento; }
			set
			{
				// Strings compare by content, ordinal and case-sensitive. "A1" and "a1" differ,
				// and so do null and an empty string, so either change raises notifications.
				if (this.mNumeroDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumento");

					this.mNumeroDocumento = value;

					this.RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

        /// <summary>
        /// Data del documento in cui e presente la domanda del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataDocumento")]
        public DateTime DataDocumento
		{
			get { return this.mDataDocumento; }
			set
			{
				// DateTime equality compares ticks only and ignores Kind. Assigning the same
				// instant with another Kind is skipped, and the old Kind is kept.
				if (this.mDataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumento");

					this.mDataDocumento = value;

					this.RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

        /// <summary>
        /// Codice del deposito dell'impegno per distinta delta del materiale a scorta
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Deposito")]
        public string Deposito
		{
			get { return this.mDeposito; }
			set
			{
				if (this.mDeposito != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito");

					this.mDeposito = value;

					this.RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}

        /// <summary>
        /// ID della Riga in cui e presente la domanda del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
        public int IdRiga
		{
			get { return this.mIdRiga; }
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");

					this.mIdRiga = value;

					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

        /// <summary>
        /// Numero d'ordine della Riga in cui e presente la domanda del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRiga")]
        public int NumeroRiga
		{
			get { return this.mNumeroRiga; }
			set
			{
				if (this.mNumeroRiga != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroRiga");

					this.mNumeroRiga = value;

					this.RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}

        /// <summary>
        /// ID della distinta in cui e presente la domanda del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDistinta")]
        public int IdDistintaBase
		{
			get { return this.mIdDistintaBase; }
			set
			{
				if (this.mIdDistintaBase != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistintaBase");

					this.mIdDistintaBase = value;

					this.RaiseNotifyPropertyChanged("IdDistintaBase");
				}
			}
		}

        /// <summary>
        /// ID della revisione della distinta in cui e presente la domanda del materiale a scorta.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRevisione")]
        public int IdRevisione
		{
			get { return this.mIdRevisione; }
			set
			{
				if (this.mIdRevisione != value)
				{
					this.RaiseNotifyPropertyChanging("IdRevisione");

					this.mIdRevisione = value;

					this.RaiseNotifyPropertyChanged("IdRevisione");
				}
			}
		}

        /// <summary>
        /// Tipo deell'articolo da approvvigionare, ad esempio Semilavorato.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoArticoloProduzione")]
        public TipoRigaLegameDistintaBase TipoArticoloProduzione
		{
			get { return this.mTipoArticoloProduzione; }
			set
			{
				// Enums compare by underlying value. An integer cast to the enum that matches no
				// defined member is still stored.
				if (this.mTipoArticoloProduzione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoArticoloProduzione");

					this.mTipoArticoloProduzione = value;

					this.RaiseNotifyPropertyChanged("TipoArticoloProduzione");
				}
			}
		}

        /// <summary>
        /// Codice dell'articolo da approvvigionare.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodArt")]
        public String Articolo
		{
			get { return this.mArticolo; }
			set
			{
				if (this.mArticolo != value)
				{
					this.RaiseNotifyPropertyChanging("Articolo");

					this.mArticolo = value;

					this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}

        /// <summary>
        /// Descrizione dell'articolo da approvvigionare.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Descrizione")]
        public String Descrizione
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

        /// <summary>
        /// Unita di misura dell'articolo di magazzino.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodUnMis")]
        public String UnitaMisura
		{
			get { return this.mUnitaMisura; }
			set
			{
				if (this.mUnitaMisura != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisura");

					this.mUnitaMisura = value;

					this.RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}

        /// <summary>
        /// Unita di misura base dell'articolo di magazzino.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodUnMisBase")]
        public String UnitaMisuraBase
		{
			get { return this.mUnitaMisuraBase; }
			set
			{
				if (this.mUnitaMisuraBase != value)
				{
					this.RaiseNotifyPropertyChanging("UnitaMisuraBase");

					this.mUnitaMisuraBase = value;

					this.RaiseNotifyPropertyChanged("UnitaMisuraBase");
				}
			}
		}

        /// <summary>
        /// Fattore di conversione dell'articolo di magazzino.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "FattoreConversione")]
        public Decimal FattoreConversione
		{
			get { return this.mFattoreConversione; }
			set
			{
				// Decimal equality ignores scale. 2.5m equals 2.50m, so that assignment is skipped
				// and the stored value keeps its old scale.
				if (this.mFattoreConversione != value)
				{
					this.RaiseNotifyPropertyChanging("FattoreConversione");

					this.mFattoreConversione = value;

					this.RaiseNotifyPropertyChanged("FattoreConversione");
				}
			}
		}

        /// <summary>
        /// Flag variabilita fattore conv. dell'articolo di magazzino.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile
		{
			get { return this.mFattoreConversioneVariabile; }
			set
			{
				if (this.mFattoreConversioneVariabile != value)
				{
					this.RaiseNotifyPropertyChanging("FattoreConversioneVariabile");

					this.mFattoreConversioneVariabile = value;

					this.RaiseNotifyPropertyChanged("FattoreConversioneVariabile");
				}
			}
		}



        /// <summary>
        /// Scorta Minima dell'articolo da approvvigionare (Ottenuta dalla SP_ProdApprovvigionamentoSottoscorta)
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ScortaMinima")]
        public Decimal ScortaMinima
		{
			get { return this.mScortaMinima; }
			set
			{
				// The same scale rule as FattoreConversione applies: 10m and 10.000m count as
				// equal.
				if (this.mScortaMinima != value)
				{
					this.RaiseNotifyPropertyChanging("ScortaMinima");

					this.mScortaMinima = value;

					this.RaiseNotifyPropertyChanged("ScortaMinima");
				}
			}
		}

        /// <summary>
        /// Scorta Massima dell'articolo da approvvigionare (Ottenuta dalla SP_ProdApprovvigionamentoSottoscorta)
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ScortaMassima")]
        public Decimal ScortaMassima
        {
            get { return this.mScortaMassima; }
            set
            {
                if (this.mScortaMassima != value)
                {
                    this.RaiseNotifyPropertyChanging("ScortaMassima");

                    this.mScortaMassima = value;

                    this.RaiseNotifyPropertyChanged("ScortaMassima");
                }
            }
        }

        /// <summary>
        /// Tipologia (Ordine, Programmazione, Impiego, Produzione) per la gestione del reintegro dell'articolo da approvvigionare.
        /// (Ottenuta dalla SP_ProdApprovvigionamentoSottoscorta)
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CriterioApprovigionamento")]
        public TipoApprovvigionamentoSottoscorta TipoApprovvigionamentoSottoscorta
		{
			// Mapped to column CriterioApprovigionamento, which is not the property name. Queries
			// and the stored procedure results must use that column name.
			get { return this.mTipoApprovvigionamentoSottoscorta; }
			set
			{
				if (this.mTipoApprovvigionamentoSottoscorta != value)
				{
					this.RaiseNotifyPropertyChanging("TipoApprovvigionamentoSottoscorta");

					this.mTipoApprovvigionamentoSottoscorta = value;

					this.RaiseNotifyPropertyChanged("TipoApprovvigionamentoSottoscorta");
				}
			}
		}

        /// <summary>
        /// Quantita fissa, suggerita ma modificabile, da impegnare sulla riga di distinta delta dell'articolo da approvvigionare (Ottenuta dalla SP_ProdApprovvigionamentoSottoscorta)
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "LottoRiordino")]
        public Decimal LottoRiordino
		{
			get { return this.mLottoRiordino; }
			set
			{
				// Zero is both the default and a possible lot. A row that never set this value
				// cannot be told apart from a zero lot.
				if (this.mLottoRiordino != value)
				{
					this.RaiseNotifyPropertyChanging("LottoRiordino");

					this.mLottoRiordino = value;

					this.RaiseNotifyPropertyChanged("LottoRiordino");
				}
			}
		}

		#endregion
	}
}
