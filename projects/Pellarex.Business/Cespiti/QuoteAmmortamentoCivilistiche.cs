/*
 * Carries the amortisation values of one Cespite code for one Esercizio as a flat set of
 * properties. Nearly every property follows one pattern: compare the new value with the backing
 * field and, only when they differ, raise the changing notification, store the value, then raise
 * the changed notification. Because the store happens between the two events, a listener reading
 * the property sees the old value during the first event and the new one during the second. Column
 * attributes pair most properties with a column name that can differ from the property name, and
 * DataMember marks all of them for serialization. Clone duplicates the entity through
 * EntityMapper.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class QuoteAmmortamentoCivilistiche : AbstractUpdatableEntity, ICloneable, IQuoteAmmortamentoCivilistiche
    {
        /// <summary>
        /// The class declares no constructor, so every backing field starts at its CLR default: a
        /// null string, zero numbers, false, DateTime.MinValue and the enum's zero value.
        /// </summary>
        private string mCespite;
        private short mEsercizio;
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
        private decimal mQuotaPersa;
        private bool mDatiRicalcolati;
        private bool mAmmortamentoCivilisticoSospeso;

        /// <summary>
        /// The column name CodCespite differs from the property name, so a search by either name
        /// will not find the other.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCespite")]
        public string Cespite
        {
            get
            {
                return mCespite;
            }
            set
            {
                // String != compares contents ordinally. Assigning an equal string held in a
                // different instance raises nothing, a change of letter case alone raises both
                // events, and null over null is a no-op.
                if (mCespite != value)
                {
                    RaiseNotifyPropertyChanging("Cespite");
                    mCespite = value;
                    RaiseNotifyPropertyChanged("Cespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "Esercizio")]
        public short Esercizio
        {
            get
            {
                return mEsercizio;
            }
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
        /// The mapped column is QuotaAmmortamentoBil, not the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "QuotaAmmortamentoBil")]
        public decimal QuotaAmmortamentoCivilistica
        {
            get
            {
                return mQuotaAmmortamentoCivilistica;
            }
            set
            {
                // Decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal,
                // so no events fire and the stored value keeps its scale of one digit.
                if (mQuotaAmmortamentoCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoCivilistica");
                    mQuotaAmmortamentoCivilistica = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoCivilistica");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercAmmtoBil")]
        public decimal PercentualeCivilistica
        {
            get
            {
                return mPercentualeCivilistica;
            }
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
        /// The field is a short, so values outside -32768 to 32767 must be narrowed by the caller
        /// before assignment.
        /// </summary>
        [DataMember]
        [Column(Name = "DurataAmmtoBil")]
        public short DurataAmmtoBil
        {
            get
            {
                return mDurataAmmtoBil;
            }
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

        [DataMember]
        [Column(Name = "FondoDismessoBil")]
        public decimal FondoDismessoCivilistico
        {
            get
            {
                return mFondoDismessoCivilistico;
            }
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
            get
            {
                return mPlusvalenzaBil;
            }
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
            get
            {
                return mMinusvalenzaBil;
            }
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
            get
            {
                return mInsussistenzaBil;
            }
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
        /// Also a short. An unchecked cast from int wraps, so 40000 arrives here as -25536, which
        /// is treated as a change like any other value.
        /// </summary>
        [DataMember]
        [Column(Name = "NrGGEsercizio")]
        public short NrGGEsercizio
        {
            get
            {
                return mNrGGEsercizio;
            }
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
        /// Until set, this holds DateTime.MinValue, since no constructor assigns it.
        /// </summary>
        [DataMember]
        [Column(Name = "DataFineVitaUtileCorrente")]
        public DateTime DataFineVitaUtileCorrente
        {
            get
            {
                return mDataFineVitaUtileCorrente;
            }
            set
            {
                // DateTime != compares only ticks and ignores Kind. Assigning the same instant
                // with a different Kind raises nothing, and the stored value keeps its old Kind.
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
            get
            {
                return mVariazioneFondoBil;
            }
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

        [DataMember]
        [Column(Name = "TipoAmmortamento")]
        public TipoAmmortamento TipologiaAmmortamento
        {
            get
            {
                return mTipologiaAmmortamento;
            }
            set
            {
                // Enum comparison uses the underlying integer. Any cast integer is accepted and
                // stored, including one with no named member of TipoAmmortamento.
                if (mTipologiaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAmmortamento");
                    mTipologiaAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipologiaAmmortamento");
                }
            }
        }

        /// <summary>
        /// This property, QuotaPersa, DatiRicalcolati and CostoStoricoCivilistico carry DataMember
        /// but no Column attribute, unlike the properties above.
        /// </summary>
        [DataMember]
        public decimal ValoreResiduoCivilistico
        {
            get
            {
                return mValoreResiduoCivilistico;
            }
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

        [DataMember]
        public decimal QuotaPersa
        {
            get
            {
                return mQuotaPersa;
            }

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

        [DataMember]
        public bool DatiRicalcolati
        {
            get
            {
                return mDatiRicalcolati;
            }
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
        /// This is an auto-property, so setting it raises no change notification. Listeners relying
        /// on the events the other properties raise will not see it change.
        /// </summary>
        [DataMember]
        public decimal CostoStoricoCivilistico { get; set; }

        /// <summary>
        /// The column name AmmortamentoSospesoCiv differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "AmmortamentoSospesoCiv")]
        public bool AmmortamentoCivilisticoSospeso
        {
            get
            {
                return mAmmortamentoCivilisticoSospeso;
            }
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

        /// <summary>
        /// Returns object, as ICloneable requires, so callers must cast back. The new instance
        /// starts from the default field values above, and whatever EntityMapper.Copy transfers
        /// from this instance replaces them.
        /// </summary>
        public object Clone()
        {
            QuoteAmmortamentoCivilistiche dest = new QuoteAmmortamentoCivilistiche();

            EntityMapper.Copy(this, dest);

            return dest;
        }
    }
}
