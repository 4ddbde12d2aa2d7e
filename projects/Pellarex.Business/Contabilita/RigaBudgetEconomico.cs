/*
 * Defines the common shape of a budget row. It holds keys, account and analytic codes with their
 * descriptions, a TipoConto value, twelve monthly decimal amounts and a Totale. Every property
 * follows one pattern: the getter returns its backing field, and the setter does nothing when the
 * value is unchanged; otherwise it calls RaiseNotifyPropertyChanging, stores the value, then calls
 * RaiseNotifyPropertyChanged with the property name. The setters never keep Totale in step with
 * the months, so callers call SetTotale after editing them, which passes SommaMesi through the
 * Totale setter. MesiVuoti checks the months one by one, apart from their sum.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Contabilita
{
    /// <summary>
    /// Abstract, so only subclasses are created. SetTotale is virtual so a subclass can refresh
    /// extra totals in the same call. Change notification comes from AbstractUpdatableEntity, whose
    /// RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged every setter here calls.
    /// </summary>
    public abstract class RigaBudgetEconomico : AbstractUpdatableEntity
    {
        #region Properties

        /// <summary>
        /// Backing fields. In this class each field is assigned only inside its own property
        /// setter, so code that writes a field directly would change the value without raising
        /// either event.
        /// </summary>
        private int mIdBudget;
        private int mIdRiga;
        private int mNrRiga;
        private string mCodConto;
        private string mDescrizione;
        private TipologiaContoAggregato mTipoConto;
        private string mCodCdc;
        private string mDescrizioneCdc;
        private string mCodSottoCdc;
        private string mDescrizioneSottoCdc;
        private string mCodContoAnalitico;
        private string mDescrizioneContoAnalitico;
        /// <summary>
        /// mTotale is stored, not computed. It holds whatever SetTotale or a caller last assigned,
        /// so it can disagree with the month fields until SetTotale runs again.
        /// </summary>
        private decimal mTotale;
        /// <summary>
        /// The twelve month fields, mGennaio through mDicembre, start at 0 on a new instance, and
        /// MesiVuoti treats that state as empty.
        /// </summary>
        private decimal mGennaio;
        private decimal mFebbraio;
        private decimal mMarzo;
        private decimal mAprile;
        private decimal mMaggio;
        private decimal mGiugno;
        private decimal mLuglio;
        private decimal mAgosto;
        private decimal mSettembre;
        private decimal mOttobre;
        private decimal mNovembre;
        private decimal mDicembre;

        /// <summary>
        /// DataMember includes the property in data-contract serialization, and Column gives the
        /// column name it is tied to, which here matches the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBudget")]
        public int IdBudget
        {
            get
            {
                return mIdBudget;
            }
            set
            {
                // The equality guard stops repeated assignments of the same value from raising
                // events. Changing is raised before the store and Changed after, so a listener on
                // Changing still reads the old value.
                if (mIdBudget != value)
                {
                    RaiseNotifyPropertyChanging("IdBudget");
                    mIdBudget = value;
                    RaiseNotifyPropertyChanged("IdBudget");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// NrRiga is a separate int from IdRiga. Nothing here links or checks the two, and no
        /// setter rejects zero or negative numbers.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto")]
        public string CodConto
        {
            get
            {
                return mCodConto;
            }
            set
            {
                // String != compares contents, so assigning an equal string from another source
                // raises nothing. Null and an empty string count as different, so switching
                // between them raises both events.
                if (mCodConto != value)
                {
                    RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        /// Enum comparison uses the underlying value. A new row holds the enum's zero value until
        /// TipoConto is assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoConto")]
        public TipologiaContoAggregato TipoConto
        {
            get
            {
                return mTipoConto;
            }
            set
            {
                if (mTipoConto != value)
                {
                    RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCdc")]
        public string CodCdc
        {
            get
            {
                return mCodCdc;
            }
            set
            {
                if (mCodCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodCdc");
                    mCodCdc = value;
                    RaiseNotifyPropertyChanged("CodCdc");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCdc")]
        public string DescrizioneCdc
        {
            get
            {
                return mDescrizioneCdc;
            }
            set
            {
                if (mDescrizioneCdc != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCdc");
                    mDescrizioneCdc = value;
                    RaiseNotifyPropertyChanged("DescrizioneCdc");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string CodSottoCdc
        {
            get
            {
                return mCodSottoCdc;
            }
            set
            {
                if (mCodSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging("CodSottoCdc");
                    mCodSottoCdc = value;
                    RaiseNotifyPropertyChanged("CodSottoCdc");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneSottoCdc")]
        public string DescrizioneSottoCdc
        {
            get
            {
                return mDescrizioneSottoCdc;
            }
            set
            {
                if (mDescrizioneSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneSottoCdc");
                    mDescrizioneSottoCdc = value;
                    RaiseNotifyPropertyChanged("DescrizioneSottoCdc");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get
            {
                return mCodContoAnalitico;
            }
            set
            {
                if (mCodContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("CodContoAnalitico");
                    mCodContoAnalitico = value;
                    RaiseNotifyPropertyChanged("CodContoAnalitico");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneContoAnalitico")]
        public string DescrizioneContoAnalitico
        {
            get
            {
                return mDescrizioneContoAnalitico;
            }
            set
            {
                if (mDescrizioneContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneContoAnalitico");
                    mDescrizioneContoAnalitico = value;
                    RaiseNotifyPropertyChanged("DescrizioneContoAnalitico");
                }
            }
        }

        /// <summary>
        /// Totale can be assigned directly, with no check against the months, and the next
        /// SetTotale call overwrites it.
        /// </summary>
        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get
            {
                return mTotale;
            }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        [DataMember]
        [Column(Name = "Gennaio")]
        public decimal Gennaio
        {
            get
            {
                return mGennaio;
            }
            set
            {
                // Decimal equality ignores scale. Setting 1.00 when the field holds 1.0 counts as
                // no change, so no events fire and the stored value keeps its old scale.
                if (mGennaio != value)
                {
                    RaiseNotifyPropertyChanging("Gennaio");
                    mGennaio = value;
                    RaiseNotifyPropertyChanged("Gennaio");
                }
            }
        }

        [DataMember]
        [Column(Name = "Febbraio")]
        public decimal Febbraio
        {
            get
            {
                return mFebbraio;
            }
            set
            {
                if (mFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("Febbraio");
                    mFebbraio = value;
                    RaiseNotifyPropertyChanged("Febbraio");
                }
            }
        }

        [DataMember]
        [Column(Name = "Marzo")]
        public decimal Marzo
        {
            get
            {
                return mMarzo;
            }
            set
            {
                if (mMarzo != value)
                {
                    RaiseNotifyPropertyChanging("Marzo");
                    mMarzo = value;
                    RaiseNotifyPropertyChanged("Marzo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Aprile")]
        public decimal Aprile
        {
            get
            {
                return mAprile;
            }
            set
            {
                if (mAprile != value)
                {
                    RaiseNotifyPropertyChanging("Aprile");
                    mAprile = value;
                    RaiseNotifyPropertyChanged("Aprile");
                }
            }
        }

        [DataMember]
        [Column(Name = "Maggio")]
        public decimal Maggio
        {
            get
            {
                return mMaggio;
            }
            set
            {
                if (mMaggio != value)
                {
                    RaiseNotifyPropertyChanging("Maggio");
                    mMaggio = value;
                    RaiseNotifyPropertyChanged("Maggio");
                }
            }
        }

        [DataMember]
        [Column(Name = "Giugno")]
        public decimal Giugno
        {
            get
            {
                return mGiugno;
            }
            set
            {
                if (mGiugno != value)
                {
                    RaiseNotifyPropertyChanging("Giugno");
                    mGiugno = value;
                    RaiseNotifyPropertyChanged("Giugno");
                }
            }
        }

        [DataMember]
        [Column(Name = "Luglio")]
        public decimal Luglio
        {
            get
            {
                return mLuglio;
            }
            set
            {
                if (mLuglio != value)
                {
                    RaiseNotifyPropertyChanging("Luglio");
                    mLuglio = value;
                    RaiseNotifyPropertyChanged("Luglio");
                }
            }
        }

        [DataMember]
        [Column(Name = "Agosto")]
        public decimal Agosto
        {
            get
            {
                return mAgosto;
            }
            set
            {
                if (mAgosto != value)
                {
                    RaiseNotifyPropertyChanging("Agosto");
                    mAgosto = value;
                    RaiseNotifyPropertyChanged("Agosto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Settembre")]
        public decimal Settembre
        {
            get
            {
                return mSettembre;
            }
            set
            {
                if (mSettembre != value)
                {
                    RaiseNotifyPropertyChanging("Settembre");
                    mSettembre = value;
                    RaiseNotifyPropertyChanged("Settembre");
                }
            }
        }

        [DataMember]
        [Column(Name = "Ottobre")]
        public decimal Ottobre
        {
            get
            {
                return mOttobre;
            }
            set
            {
                if (mOttobre != value)
                {
                    RaiseNotifyPropertyChanging("Ottobre");
                    mOttobre = value;
                    RaiseNotifyPropertyChanged("Ottobre");
                }
            }
        }

        [DataMember]
        [Column(Name = "Novembre")]
        public decimal Novembre
        {
            get
            {
                return mNovembre;
            }
            set
            {
                if (mNovembre != value)
                {
                    RaiseNotifyPropertyChanging("Novembre");
                    mNovembre = value;
                    RaiseNotifyPropertyChanged("Novembre");
                }
            }
        }

        /// <summary>
        /// Last month property. SommaMesi and MesiVuoti name each month explicitly, so any new
        /// month-like amount has to be added to both by hand.
        /// </summary>
        [DataMember]
        [Column(Name = "Dicembre")]
        public decimal Dicembre
        {
            get
            {
                return mDicembre;
            }
            set
            {
                if (mDicembre != value)
                {
                    RaiseNotifyPropertyChanging("Dicembre");
                    mDicembre = value;
                    RaiseNotifyPropertyChanged("Dicembre");
                }
            }
        }

        #endregion


        /// <summary>
        /// Routes the sum through the Totale setter, not the field, so events fire only when the
        /// sum differs from the stored total. Example: Gennaio 100, Febbraio 50.5 and the rest 0
        /// give Totale 150.5, and a second call with no edits raises nothing.
        /// </summary>
        public virtual void SetTotale()
        {
            Totale = SommaMesi();
        }

        /// <summary>
        /// Plain sum of the twelve month properties with no side effects, and negative months lower
        /// it. Decimal addition throws OverflowException instead of wrapping if the sum leaves the
        /// decimal range, and then Totale is left as it was.
        /// </summary>
        public decimal SommaMesi()
        {
            return Gennaio + Febbraio + Marzo + Aprile + Maggio + Giugno + Luglio + Agosto + Settembre + Ottobre + Novembre + Dicembre;
        }

        /// <summary>
        /// True only when every month is exactly zero, which differs from SommaMesi() == 0. Gennaio
        /// 100 and Febbraio -100 sum to 0, yet this returns false. Scale does not matter, so a
        /// month holding 0.00 still counts as zero.
        /// </summary>
        public bool MesiVuoti()
        {
            return Gennaio == 0 && Febbraio == 0 && Marzo == 0 && Aprile == 0 && Maggio == 0 && Giugno == 0 && Luglio == 0 && Agosto == 0 && Settembre == 0 && Ottobre == 0 && Novembre == 0 && Dicembre == 0;
        }
    }
}
