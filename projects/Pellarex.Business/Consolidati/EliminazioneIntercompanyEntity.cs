/*
 * Defines the state of a multi-step intercompany elimination wizard and the row type of its
 * company selection table. The entity moves through five named states, and its validation depends
 * on the current state. SetParametriConsolidati seeds three causal codes from company parameters.
 * Each notifying property raises a changing event, stores the value and then raises a changed
 * event, only when the new value differs from the stored one. SelezioneEliminazioneIntercompany
 * describes one row per company and period, with decimal totals mapped to table columns by Column
 * attributes.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class EliminazioneIntercompanyEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Backing field for Periodo and null until set. OnIsValid rejects null, empty or
        /// whitespace-only values, but only while the state is Filtri.
        /// </summary>
        private string mPeriodo;
        [DataMember]
        public string Periodo
        {
            get
            {
                return mPeriodo;
            }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// Stored under the CodCausale column; SetParametriConsolidati fills it from
        /// CausaleIntercompany when the parameters are valid.
        /// </summary>
        private string mCausale;
        [DataMember]
		[Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Stored under CodCausaleEliminazione and filled by SetParametriConsolidati from
        /// CausaleEliminazioneIntercompany.
        /// </summary>
        private string mCausaleEliminazione;
        [DataMember]
		[Column(Name = "CodCausaleEliminazione")]
        public string CausaleEliminazione
        {
            get { return mCausaleEliminazione; }
            set
            {
                if (mCausaleEliminazione != value)
                {
                    RaiseNotifyPropertyChanging("CausaleEliminazione");
                    mCausaleEliminazione = value;
                    RaiseNotifyPropertyChanged("CausaleEliminazione");
                }
            }
        }

        /// <summary>
        /// Stored under CodCausaleEliminazioneEstera and filled by SetParametriConsolidati from
        /// CausaleEliminazioneIntercompanyEstera.
        /// </summary>
        private string mCausaleEliminazioneEstera;
        [DataMember]
		[Column(Name = "CodCausaleEliminazioneEstera")]
        public string CausaleEliminazioneEstera
        {
            get { return mCausaleEliminazioneEstera; }
            set
            {
                if (mCausaleEliminazioneEstera != value)
                {
                    RaiseNotifyPropertyChanging("CausaleEliminazioneEstera");
                    mCausaleEliminazioneEstera = value;
                    RaiseNotifyPropertyChanged("CausaleEliminazioneEstera");
                }
            }
        }

        /// <summary>
        /// Plain flag that defaults to false. Assigning its current value again raises no events.
        /// </summary>
        private bool mWarningBloccanti;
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

        /// <summary>
        /// Public field rather than property, so assigning it raises no change notifications. It
        /// stays null until a caller assigns a list.
        /// </summary>
        [DataMember]
        public List<TestaEliminazioneIntercompany> TesteEliminazione;

        /// <summary>
        /// The selection table is a TempTable1N, while the data, detail and positive result tables
        /// are plain TempTable. The setter compares with !=, so assigning the instance already
        /// stored raises nothing.
        /// </summary>
        private TempTable1N mSelezioneEliminazioneIntercompany;
        [DataMember]
        public TempTable1N SelezioneEliminazioneIntercompany
        {
            get
            {
                return mSelezioneEliminazioneIntercompany;
            }
            set
            {
                if (mSelezioneEliminazioneIntercompany != value)
                {
                    RaiseNotifyPropertyChanging("SelezioneEliminazioneIntercompany");
                    mSelezioneEliminazioneIntercompany = value;
                    RaiseNotifyPropertyChanged("SelezioneEliminazioneIntercompany");
                }
            }
        }

        private TempTable mDatiEliminazioneIntercompany;
        [DataMember]
        public TempTable DatiEliminazioneIntercompany
        {
            get
            {
                return mDatiEliminazioneIntercompany;
            }
            set
            {
                if (mDatiEliminazioneIntercompany != value)
                {
                    RaiseNotifyPropertyChanging("DatiEliminazioneIntercompany");
                    mDatiEliminazioneIntercompany = value;
                    RaiseNotifyPropertyChanged("DatiEliminazioneIntercompany");
                }
            }
        }

        private TempTable mDettaglioEliminazioneIntercompany;
        [DataMember]
        public TempTable DettaglioEliminazioneIntercompany
        {
            get
            {
                return mDettaglioEliminazioneIntercompany;
            }
            set
            {
                if (mDettaglioEliminazioneIntercompany != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioEliminazioneIntercompany");
                    mDettaglioEliminazioneIntercompany = value;
                    RaiseNotifyPropertyChanged("DettaglioEliminazioneIntercompany");
                }
            }
        }

        private TempTable mEsitoPositivo;
        [DataMember]
        public TempTable EsitoPositivo
        {
            get
            {
                return mEsitoPositivo;
            }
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
        /// <summary>
        /// EsitoNegativo, like ScrittureDaGenerare, is a TempTable1N, whereas EsitoPositivo is a
        /// plain TempTable.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get
            {
                return mEsitoNegativo;
            }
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

        private TempTable1N mScrittureDaGenerare;
        [DataMember]
        public TempTable1N ScrittureDaGenerare
        {
            get
            {
                return mScrittureDaGenerare;
            }
            set
            {
                if(mScrittureDaGenerare != value)
                {
                    RaiseNotifyPropertyChanging("ScrittureDaGenerare");
                    mScrittureDaGenerare = value;
                    RaiseNotifyPropertyChanged("ScrittureDaGenerare");
                }
            }
        }

		/// <summary>
		/// The setter is protected, so outside code changes these parameters only through
		/// SetParametriConsolidati.
		/// </summary>
		[DataMember]
		public Pellarex.Common.ParametriAziendaConsolidati ParametriAziendaConsolidatiEDI { get; protected set; }

		/// <summary>
		/// Stores the parameters and, only if they report IsValid, overwrites Causale,
		/// CausaleEliminazione and CausaleEliminazioneEstera through their setters, so each real
		/// change raises notifications. When IsValid is false, the parameters are still stored but
		/// the three codes keep their previous values. The argument is expected to be non-null,
		/// since IsValid is read from it directly.
		/// </summary>
		public void SetParametriConsolidati(Pellarex.Common.ParametriAziendaConsolidati parametriAziendaConsolidati) {
			ParametriAziendaConsolidatiEDI = parametriAziendaConsolidati;
			if(ParametriAziendaConsolidatiEDI.IsValid) {
				Causale = ParametriAziendaConsolidatiEDI.CausaleIntercompany;
				CausaleEliminazione = ParametriAziendaConsolidatiEDI.CausaleEliminazioneIntercompany;
				CausaleEliminazioneEstera = ParametriAziendaConsolidatiEDI.CausaleEliminazioneIntercompanyEstera;
			}
		}

		/// <summary>
		/// Adds an error only in the Filtri state. For example, with Periodo set to "  " and
		/// CurrentState "Filtri", one message is added, but the same Periodo in state "Selezione"
		/// adds nothing. The check is an exact, case-sensitive match against the name returned by
		/// GetEntityStates, so renaming that state means changing both places.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            if (CurrentState == "Filtri" && string.IsNullOrWhiteSpace(Periodo))
            {
                messageList.Add(new MessageItem("Periodo è un campo richiesto", -1, MessageType.Error, Periodo));
            }
        }
        /// <summary>
        /// A fresh list is built on every call, so a caller that edits the returned list does not
        /// change the states seen by later calls.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] {
                "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito"
            });
        }
    }

    /// <summary>
    /// One row of the company selection table, with period and company codes, a company description
    /// and four decimal totals. Each value is stored under the column named by its Column
    /// attribute, with CodPeriodo and CodAzienda for the two codes.
    /// </summary>
    [DataContract]
    public class SelezioneEliminazioneIntercompany : AbstractTempTableItem
    {
        /// <summary>
        /// Strings start as null and decimals as 0 until the temp-table row is filled.
        /// </summary>
        private string mPeriodo;
        private string mAzienda;
        private string mDescrizioneAzienda;
        private decimal mAttivita;
        private decimal mPassivita;
        private decimal mCosti;
        private decimal mRicavi;

        [DataMember]
        [Column(Name = "CodPeriodo")]
        public string Periodo
        {
            get
            {
                return mPeriodo;
            }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get
            {
                return mAzienda;
            }
            set
            {
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging("Azienda");
                    mAzienda = value;
                    RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }
        [DataMember]
        [Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda
        {
            get
            {
                return mDescrizioneAzienda;
            }
            set
            {
                if (mDescrizioneAzienda != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    mDescrizioneAzienda = value;
                    RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }
        /// <summary>
        /// Decimals compare by value, so setting 100.0 over a stored 100 raises no events, because
        /// the two are equal.
        /// </summary>
        [DataMember]
        [Column(Name = "Attivita")]
        public decimal Attivita
        {
            get
            {
                return mAttivita;
            }
            set
            {
                if (mAttivita != value)
                {
                    RaiseNotifyPropertyChanging("Attivita");
                    mAttivita = value;
                    RaiseNotifyPropertyChanged("Attivita");
                }
            }
        }

        [DataMember]
        [Column(Name = "Passivita")]
        public decimal Passivita
        {
            get
            {
                return mPassivita;
            }
            set
            {
                if (mPassivita != value)
                {
                    RaiseNotifyPropertyChanging("Passivita");
                    mPassivita = value;
                    RaiseNotifyPropertyChanged("Passivita");
                }
            }
        }

        [DataMember]
        [Column(Name = "Costi")]
        public decimal Costi
        {
            get
            {
                return mCosti;
            }
            set
            {
                if (mCosti != value)
                {
                    RaiseNotifyPropertyChanging("Costi");
                    mCosti = value;
                    RaiseNotifyPropertyChanged("Costi");
                }
            }
        }

        [DataMember]
        [Column(Name = "Ricavi")]
        public decimal Ricavi
        {
            get
            {
                return mRicavi;
            }
            set
            {
                if (mRicavi != value)
                {
                    RaiseNotifyPropertyChanging("Ricavi");
                    mRicavi = value;
                    RaiseNotifyPropertyChanged("Ricavi");
                }
            }
        }
    }
}
