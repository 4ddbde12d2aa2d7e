/*
 * Holds, as an AbstractModalEntity, a Scritture TempTable for rows alongside code, text, date,
 * count, id, enum-choice and amount settings. Every property is a DataMember whose setter stores
 * and notifies only on change. Required and length rules are declared with attributes rather than
 * enforced in the setters. No member here cross-checks the fields or derives one from another, so
 * each must be set on its own.
 */
namespace Pellarex.Contabilita {
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System;
    using System.Runtime.Serialization;
    
    
    [DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class GeneraScrittureExtraContabiliEntity : AbstractModalEntity {
        
        /// <summary>
        /// Starts null and changes only by assignment. Rows added to the same TempTable do not pass
        /// through this setter.
        /// </summary>
        private TempTable mScritture;
        
        private string mCodScritturaExtra;
        
        private string mDescrizione;
        
        private bool mForzaFineMese;
        
        private bool mConsideraSettimanaLavorativa;
        
        private System.DateTime mDataInizio;
        
        private System.DateTime mDataFine;
        
        private System.DateTime mDataFineSenzaLimite;
        
        private int mNumeroRate;
        
        private int mIdBanca;
        
        private PeriodicitaScritturaExtra mPeriodicita;
        
        private PeriodicitaTipologiaScritturaExtra mTipoPeriodicita;
        
        private GiornoSettimana mGiornoSettimana;
        
        private int mGiornoMese;
        
        private RicorrenzaAnnualeMese mMese;
        
        private decimal mEntrata;
        
        private decimal mUscita;
        
        [DataMemberAttribute()]
        public TempTable Scritture {
            get {
                return this.mScritture;
            }
            set {
                // The check uses TempTable's != operator; a table it reports as equal raises no
                // events.
                if ((this.mScritture != value)) {
                    this.RaiseNotifyPropertyChanging("Scritture");
                    this.mScritture = value;
                    this.RaiseNotifyPropertyChanged("Scritture");
                }
            }
        }
        
        /// <summary>
        /// Marked required, but the setter accepts null or empty, so the rule lives in the
        /// attribute, not in the setter.
        /// </summary>
        [RequiredAttribute()]
        [DataMemberAttribute()]
        public string CodScritturaExtra {
            get {
                return this.mCodScritturaExtra;
            }
            set {
                if ((this.mCodScritturaExtra != value)) {
                    this.RaiseNotifyPropertyChanging("CodScritturaExtra");
                    this.mCodScritturaExtra = value;
                    this.RaiseNotifyPropertyChanged("CodScritturaExtra");
                }
            }
        }
        
        /// <summary>
        /// Descrizione is both required and capped at 80 by StringLenAttribute. The setter still
        /// stores longer text unchanged.
        /// </summary>
        [RequiredAttribute()]
        [StringLenAttribute(80)]
        [DataMemberAttribute()]
        public string Descrizione {
            get {
                return this.mDescrizione;
            }
            set {
                if ((this.mDescrizione != value)) {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        
        /// <summary>
        /// ForzaFineMese and ConsideraSettimanaLavorativa are plain flags that default to false;
        /// nothing here makes one depend on the other.
        /// </summary>
        [DataMemberAttribute()]
        public bool ForzaFineMese {
            get {
                return this.mForzaFineMese;
            }
            set {
                if ((this.mForzaFineMese != value)) {
                    this.RaiseNotifyPropertyChanging("ForzaFineMese");
                    this.mForzaFineMese = value;
                    this.RaiseNotifyPropertyChanged("ForzaFineMese");
                }
            }
        }
        
        [DataMemberAttribute()]
        public bool ConsideraSettimanaLavorativa {
            get {
                return this.mConsideraSettimanaLavorativa;
            }
            set {
                if ((this.mConsideraSettimanaLavorativa != value)) {
                    this.RaiseNotifyPropertyChanging("ConsideraSettimanaLavorativa");
                    this.mConsideraSettimanaLavorativa = value;
                    this.RaiseNotifyPropertyChanged("ConsideraSettimanaLavorativa");
                }
            }
        }
        
        /// <summary>
        /// DataInizio is required, yet a DateTime can never be null. An entity where it was never
        /// assigned holds DateTime.MinValue.
        /// </summary>
        [RequiredAttribute()]
        [DataMemberAttribute()]
        public System.DateTime DataInizio {
            get {
                return this.mDataInizio;
            }
            set {
                if ((this.mDataInizio != value)) {
                    this.RaiseNotifyPropertyChanging("DataInizio");
                    this.mDataInizio = value;
                    this.RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }
        
        /// <summary>
        /// DataFine and DataFineSenzaLimite are separate fields. This class has no ordering rule
        /// against DataInizio, so a DataFine earlier than DataInizio is accepted.
        /// </summary>
        [DataMemberAttribute()]
        public System.DateTime DataFine {
            get {
                return this.mDataFine;
            }
            set {
                // DateTime != compares ticks only, so a value differing only in Kind is not
                // stored.
                if ((this.mDataFine != value)) {
                    this.RaiseNotifyPropertyChanging("DataFine");
                    this.mDataFine = value;
                    this.RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }
        
        [DataMemberAttribute()]
        public System.DateTime DataFineSenzaLimite {
            get {
                return this.mDataFineSenzaLimite;
            }
            set {
                if ((this.mDataFineSenzaLimite != value)) {
                    this.RaiseNotifyPropertyChanging("DataFineSenzaLimite");
                    this.mDataFineSenzaLimite = value;
                    this.RaiseNotifyPropertyChanged("DataFineSenzaLimite");
                }
            }
        }
        
        /// <summary>
        /// NumeroRate defaults to 0 and takes any int, including negatives.
        /// </summary>
        [DataMemberAttribute()]
        public int NumeroRate {
            get {
                return this.mNumeroRate;
            }
            set {
                if ((this.mNumeroRate != value)) {
                    this.RaiseNotifyPropertyChanging("NumeroRate");
                    this.mNumeroRate = value;
                    this.RaiseNotifyPropertyChanged("NumeroRate");
                }
            }
        }
        
        /// <summary>
        /// IdBanca is required, but an int defaults to 0, so an entity that never had it assigned
        /// still holds a number.
        /// </summary>
        [RequiredAttribute()]
        [DataMemberAttribute()]
        public int IdBanca {
            get {
                return this.mIdBanca;
            }
            set {
                if ((this.mIdBanca != value)) {
                    this.RaiseNotifyPropertyChanging("IdBanca");
                    this.mIdBanca = value;
                    this.RaiseNotifyPropertyChanged("IdBanca");
                }
            }
        }
        
        /// <summary>
        /// Periodicita is not marked required, while TipoPeriodicita is; both default to the enum
        /// value 0.
        /// </summary>
        [DataMemberAttribute()]
        public PeriodicitaScritturaExtra Periodicita {
            get {
                return this.mPeriodicita;
            }
            set {
                if ((this.mPeriodicita != value)) {
                    this.RaiseNotifyPropertyChanging("Periodicita");
                    this.mPeriodicita = value;
                    this.RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }
        
        [RequiredAttribute()]
        [DataMemberAttribute()]
        public PeriodicitaTipologiaScritturaExtra TipoPeriodicita {
            get {
                return this.mTipoPeriodicita;
            }
            set {
                if ((this.mTipoPeriodicita != value)) {
                    this.RaiseNotifyPropertyChanging("TipoPeriodicita");
                    this.mTipoPeriodicita = value;
                    this.RaiseNotifyPropertyChanged("TipoPeriodicita");
                }
            }
        }
        
        /// <summary>
        /// GiornoSettimana, GiornoMese and Mese are stored independently of the periodicity fields.
        /// No check here ties which of them applies to the chosen periodicity.
        /// </summary>
        [DataMemberAttribute()]
        public GiornoSettimana GiornoSettimana {
            get {
                return this.mGiornoSettimana;
            }
            set {
                if ((this.mGiornoSettimana != value)) {
                    this.RaiseNotifyPropertyChanging("GiornoSettimana");
                    this.mGiornoSettimana = value;
                    this.RaiseNotifyPropertyChanged("GiornoSettimana");
                }
            }
        }
        
        /// <summary>
        /// GiornoMese is a plain int; the setter places no bound on it.
        /// </summary>
        [DataMemberAttribute()]
        public int GiornoMese {
            get {
                return this.mGiornoMese;
            }
            set {
                if ((this.mGiornoMese != value)) {
                    this.RaiseNotifyPropertyChanging("GiornoMese");
                    this.mGiornoMese = value;
                    this.RaiseNotifyPropertyChanged("GiornoMese");
                }
            }
        }
        
        [DataMemberAttribute()]
        public RicorrenzaAnnualeMese Mese {
            get {
                return this.mMese;
            }
            set {
                if ((this.mMese != value)) {
                    this.RaiseNotifyPropertyChanging("Mese");
                    this.mMese = value;
                    this.RaiseNotifyPropertyChanged("Mese");
                }
            }
        }
        
        /// <summary>
        /// Entrata and Uscita are the only properties on this entity with a ColumnAttribute, and it
        /// is given through its Name argument.
        /// </summary>
        [ColumnAttribute(Name="Entrata")]
        [DataMemberAttribute()]
        public decimal Entrata {
            get {
                return this.mEntrata;
            }
            set {
                if ((this.mEntrata != value)) {
                    this.RaiseNotifyPropertyChanging("Entrata");
                    this.mEntrata = value;
                    this.RaiseNotifyPropertyChanged("Entrata");
                }
            }
        }
        
        [ColumnAttribute(Name="Uscita")]
        [DataMemberAttribute()]
        public decimal Uscita {
            get {
                return this.mUscita;
            }
            // Entrata and Uscita are independent; setting one never clears or adjusts the other.
            set {
                if ((this.mUscita != value)) {
                    this.RaiseNotifyPropertyChanging("Uscita");
                    this.mUscita = value;
                    this.RaiseNotifyPropertyChanged("Uscita");
                }
            }
        }
    }
}
