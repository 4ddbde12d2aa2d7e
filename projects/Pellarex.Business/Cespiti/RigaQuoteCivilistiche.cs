/*
 * A row of a temporary table that carries one cespite's civil depreciation values for an
 * Esercizio. Each property is mapped to a table column through a Column attribute and is
 * serialized through DataMember. Many column names differ from their property names, so queries
 * and mappings written against the table have to use the column name. Setters keep the same rule
 * as the entity in the other file: the changing notification, the store and the changed
 * notification happen only when the assigned value differs from the stored one. The class holds
 * only state and no methods; the two interfaces it lists are met by these public properties
 * together with whatever AbstractTempTableItem supplies.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Serialized under the same data contract namespace as PregressoCespitiEntity, so both types
    /// can appear in the same serialized payload.
    /// </summary>
    [DataContract(Namespace= "http://www.pellarex.it/entity")]
    public class RigaQuoteCivilistiche : AbstractTempTableItem, IQuoteAmmortamentoCivilistiche, IUpdatableEntity
    {
        #region Variabili private
        /// <summary>
        /// Backing fields, one per property below; they start at the type defaults (null, 0, false,
        /// DateTime.MinValue, and the enum member whose value is 0) until a setter or a load from
        /// the table writes them.
        /// </summary>
        private string mCespite;
        private string mDescrizione;
        private short mEsercizio;
        private int mQuantitaCorrente;
        private decimal mQuotaAmmortamentoCivilistica;
        private decimal mPercentualeCivilistica;
        private short mDurataAmmtoBil;
        private decimal mFondoDismessoCivilistico;
        private decimal mPlusvalenzaBil;
        private decimal mMinusvalenzaBil;
        private decimal mInsussistenzaBil;
        private short mNrGGEsercizio;
        private DateTime mDataFineVitaUtileCorrente;
        private decimal mVariazioneFondoBil;
        private TipoAmmortamento mTipologiaAmmortamento;
        private decimal mValoreResiduoCivilistico;
        private decimal mCostoStoricoCivilistico;
        private decimal mFondoBil;
        private decimal mResiduoBilAttuale;
        private decimal mQuotaPersa;
        private bool mDatiRicalcolati;
        private bool mAmmortamentoCivilisticoSospeso;
        #endregion

        #region Proprietà pubbliche
        /// <summary>
        /// Mapped to the column CodCespite, not Cespite, so renaming the property leaves the
        /// mapping unchanged, and the column name is what the table has to contain.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string Cespite
        {
            get { return mCespite; }
            set
            {
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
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

        /// <summary>
        /// Held as short, so values range from -32768 to 32767; assigning a larger int requires an
        /// explicit cast, which wraps around silently unless it runs in a checked context.
        /// </summary>
        [DataMember]
        [Column(Name = "Esercizio")]
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        /// <summary>
        /// Mapped to QtaCorrente; the setter accepts negative and zero quantities alike, since no
        /// range check is made here.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaCorrente")]
        public int QuantitaCorrente
        {
            get { return mQuantitaCorrente; }
            set
            {
                if (mQuantitaCorrente != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaCorrente");
                    mQuantitaCorrente = value;
                    RaiseNotifyPropertyChanged("QuantitaCorrente");
                }
            }
        }

        /// <summary>
        /// Mapped to QuotaAmmortamentoBil. As with every decimal here, a value differing only in
        /// scale, such as 50m and 50.00m, counts as equal and raises no notification.
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaAmmortamentoBil")]
        public decimal QuotaAmmortamentoCivilistica
        {
            get { return mQuotaAmmortamentoCivilistica; }
            set
            {
                if (mQuotaAmmortamentoCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoCivilistica");
                    mQuotaAmmortamentoCivilistica = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoCivilistica");
                }
            }
        }

        /// <summary>
        /// Mapped to PercAmmtoBil. The setter places no bound on the value, so any range rule has
        /// to be kept by the code that assigns it.
        /// </summary>
        [DataMember]
        [Column(Name = "PercAmmtoBil")]
        public decimal PercentualeCivilistica
        {
            get { return mPercentualeCivilistica; }
            set
            {
                if (mPercentualeCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeCivilistica");
                    mPercentualeCivilistica = value;
                    RaiseNotifyPropertyChanged("PercentualeCivilistica");
                }
            }
        }

        /// <summary>
        /// Property and column share the name DurataAmmtoBil; it is a short, like Esercizio and
        /// NrGGEsercizio, and carries the same range limit.
        /// </summary>
        [DataMember]
        [Column(Name = "DurataAmmtoBil")]
        public short DurataAmmtoBil
        {
            get { return mDurataAmmtoBil; }
            set
            {
                if (mDurataAmmtoBil != value)
                {
                    RaiseNotifyPropertyChanging("DurataAmmtoBil");
                    mDurataAmmtoBil = value;
                    RaiseNotifyPropertyChanged("DurataAmmtoBil");
                }
            }
        }

        /// <summary>
        /// Mapped to FondoDismessoBil; together with PlusvalenzaBil, MinusvalenzaBil and
        /// InsussistenzaBil below, it is stored as given, and none of these setters derives one
        /// value from another.
        /// </summary>
        [DataMember]
        [Column(Name = "FondoDismessoBil")]
        public decimal FondoDismessoCivilistico
        {
            get { return mFondoDismessoCivilistico; }
            set
            {
                if (mFondoDismessoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("FondoDismessoCivilistico");
                    mFondoDismessoCivilistico = value;
                    RaiseNotifyPropertyChanged("FondoDismessoCivilistico");
                }
            }
        }

        [DataMember]
        [Column(Name = "PlusvalenzaBil")]
        public decimal PlusvalenzaBil
        {
            get { return mPlusvalenzaBil; }
            set
            {
                if (mPlusvalenzaBil != value)
                {
                    RaiseNotifyPropertyChanging("PlusvalenzaBil");
                    mPlusvalenzaBil = value;
                    RaiseNotifyPropertyChanged("PlusvalenzaBil");
                }
            }
        }

        [DataMember]
        [Column(Name = "MinusvalenzaBil")]
        public decimal MinusvalenzaBil
        {
            get { return mMinusvalenzaBil; }
            set
            {
                if (mMinusvalenzaBil != value)
                {
                    RaiseNotifyPropertyChanging("MinusvalenzaBil");
                    mMinusvalenzaBil = value;
                    RaiseNotifyPropertyChanged("MinusvalenzaBil");
                }
            }
        }

        [DataMember]
        [Column(Name = "InsussistenzaBil")]
        public decimal InsussistenzaBil
        {
            get { return mInsussistenzaBil; }
            set
            {
                if (mInsussistenzaBil != value)
                {
                    RaiseNotifyPropertyChanging("InsussistenzaBil");
                    mInsussistenzaBil = value;
                    RaiseNotifyPropertyChanged("InsussistenzaBil");
                }
            }
        }

        /// <summary>
        /// Stored as a short and never checked against the calendar, so a value above 366 or below
        /// 1 is accepted as assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "NrGGEsercizio")]
        public short NrGGEsercizio
        {
            get { return mNrGGEsercizio; }
            set
            {
                if (mNrGGEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("NrGGEsercizio");
                    mNrGGEsercizio = value;
                    RaiseNotifyPropertyChanged("NrGGEsercizio");
                }
            }
        }

        /// <summary>
        /// An unset value stays DateTime.MinValue; because equality compares ticks only,
        /// reassigning the same instant with a different Kind raises no notification.
        /// </summary>
        [DataMember]
        [Column(Name = "DataFineVitaUtileCorrente")]
        public DateTime DataFineVitaUtileCorrente
        {
            get { return mDataFineVitaUtileCorrente; }
            set
            {
                if (mDataFineVitaUtileCorrente != value)
                {
                    RaiseNotifyPropertyChanging("DataFineVitaUtileCorrente");
                    mDataFineVitaUtileCorrente = value;
                    RaiseNotifyPropertyChanged("DataFineVitaUtileCorrente");
                }
            }
        }

        [DataMember]
        [Column(Name = "VariazioneFondoBil")]
        public decimal VariazioneFondoBil
        {
            get { return mVariazioneFondoBil; }
            set
            {
                if (mVariazioneFondoBil != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneFondoBil");
                    mVariazioneFondoBil = value;
                    RaiseNotifyPropertyChanged("VariazioneFondoBil");
                }
            }
        }

        /// <summary>
        /// The property is named TipologiaAmmortamento but mapped to the column TipoAmmortamento,
        /// and its type is the TipoAmmortamento enum, a type distinct from the
        /// TipoAmmortamentoFiscaleFinanziario used on RigaPregressoCespiti.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAmmortamento")]
        public TipoAmmortamento TipologiaAmmortamento
        {
            get { return mTipologiaAmmortamento; }
            set
            {
                if (mTipologiaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAmmortamento");
                    mTipologiaAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipologiaAmmortamento");
                }
            }
        }

        [DataMember]
        [Column(Name = "ValoreResiduoCivilistico")]
        public decimal ValoreResiduoCivilistico
        {
            get { return mValoreResiduoCivilistico; }
            set
            {
                if (mValoreResiduoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("ValoreResiduoCivilistico");
                    mValoreResiduoCivilistico = value;
                    RaiseNotifyPropertyChanged("ValoreResiduoCivilistico");
                }
            }
        }

        /// <summary>
        /// Property and column share the name CostoStoricoCivilistico, and the value is stored with
        /// no check against ValoreResiduoCivilistico or FondoBil.
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStoricoCivilistico")]
        public decimal CostoStoricoCivilistico
        {
            get { return mCostoStoricoCivilistico; }
            set
            {
                if (mCostoStoricoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging("CostoStoricoCivilistico");
                    mCostoStoricoCivilistico = value;
                    RaiseNotifyPropertyChanged("CostoStoricoCivilistico");
                }
            }
        }

        /// <summary>
        /// Mapped to FondoBilPrec, a column name longer than the property name; queries on the
        /// table must use FondoBilPrec.
        /// </summary>
        [DataMember]
        [Column(Name = "FondoBilPrec")]
        public decimal FondoBil
        {
            get { return mFondoBil; }
            set
            {
                if (mFondoBil != value)
                {
                    RaiseNotifyPropertyChanging("FondoBil");
                    mFondoBil = value;
                    RaiseNotifyPropertyChanged("FondoBil");
                }
            }
        }

        /// <summary>
        /// Written only through this setter in the shown code; nothing here recomputes it when
        /// FondoBil, CostoStoricoCivilistico or QuotaAmmortamentoCivilistica change.
        /// </summary>
        [DataMember]
        [Column(Name = "ResiduoBilAttuale")]
        public decimal ResiduoBilAttuale
        {
            get { return mResiduoBilAttuale; }
            set
            {
                if (mResiduoBilAttuale != value)
                {
                    RaiseNotifyPropertyChanging("ResiduoBilAttuale");
                    mResiduoBilAttuale = value;
                    RaiseNotifyPropertyChanged("ResiduoBilAttuale");
                }
            }
        }

        /// <summary>
        /// Mapped to the column QuotaPersaPost2003, whose name shares only its prefix with the
        /// property's, so look it up by the column name when tracing where it is stored.
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaPersaPost2003")]
        public decimal QuotaPersa
        {
            get { return mQuotaPersa; }
            set
            {
                if (mQuotaPersa != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPersa");
                    mQuotaPersa = value;
                    RaiseNotifyPropertyChanged("QuotaPersa");
                }
            }
        }

        /// <summary>
        /// Defaults to false; the setter raises its notifications only on a real change, so setting
        /// true twice in a row notifies once.
        /// </summary>
        [DataMember]
        [Column(Name = "DatiRicalcolati")]
        public bool DatiRicalcolati
        {
            get { return mDatiRicalcolati; }
            set
            {
                if (mDatiRicalcolati != value)
                {
                    RaiseNotifyPropertyChanging("DatiRicalcolati");
                    mDatiRicalcolati = value;
                    RaiseNotifyPropertyChanged("DatiRicalcolati");
                }
            }
        }

        /// <summary>
        /// Mapped to AmmortamentoSospesoCiv, where the word order differs from the property name;
        /// like the other flags it starts false until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmortamentoSospesoCiv")]
        public bool AmmortamentoCivilisticoSospeso
        {
            get { return mAmmortamentoCivilisticoSospeso; }
            set
            {
                if (mAmmortamentoCivilisticoSospeso != value)
                {
                    RaiseNotifyPropertyChanging("AmmortamentoCivilisticoSospeso");
                    mAmmortamentoCivilisticoSospeso = value;
                    RaiseNotifyPropertyChanged("AmmortamentoCivilisticoSospeso");
                }
            }
        }
        #endregion
    }
}
