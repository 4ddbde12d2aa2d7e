/*
 * Holds one budget row and copies nothing between its own properties. Each setter compares the
 * incoming value with its backing field, and only on a difference raises PropertyChanging, stores
 * the value and raises PropertyChanged, so assigning the current value is silent. The total, the
 * twelve monthly amounts and the period start are independent fields, with no sums or checks kept
 * between them. Mese is the one derived value and is read from DataInizioPeriodo. Column names are
 * string literals equal to the property names, so renaming a property leaves its column mapping
 * unchanged but changes its data contract name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    /// <summary>
    /// One budget row for a cost centre, sub-centre and account. It holds a total, a period start
    /// date and twelve monthly amounts from Gen to Dic.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaBudgetCdc : AbstractUpdatableEntity
    {
        #region Public Properties

        /// <summary>
        /// The card's CodBudget is a separate field, so changing the card's code leaves this copy
        /// as it was until it is set here on each row.
        /// </summary>
        [DataMember]
        [Column(Name = "CodBudget")]
        public String CodBudget
        {
            get { return mCodBudget; }
            set
            {
                // String != is ordinal and tells null from the empty string, so assigning "" to a
                // row whose CodBudget is null counts as a change and raises both events.
                if (mCodBudget != value)
                {
                    // The Changing notice goes out before the field is written and the Changed
                    // notice after, the order every setter in this class follows; storing first
                    // would let Changing listeners read the new value.
                    RaiseNotifyPropertyChanging("CodBudget");
                    mCodBudget = value;
                    RaiseNotifyPropertyChanged("CodBudget");
                }
            }
        }

        /// <summary>
        /// Code and description are set independently, so changing CodCdc does not refresh
        /// DescrizioneCdc.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCdc")]
        public String CodCdc
        {
            get { return mCodCdc; }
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
        public String DescrizioneCdc
        {
            get { return mDescrizioneCdc; }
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

        /// <summary>
        /// RigaBudgetCdcTree has no CodSottoCentro and its closest field is named CodSottoCdc, so
        /// copying values between the two classes cannot rely on matching property or column names.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCentro")]
        public String CodSottoCentro
        {
            get { return mCodSottoCentro; }
            set
            {
                if (mCodSottoCentro != value)
                {
                    RaiseNotifyPropertyChanging("CodSottoCentro");
                    mCodSottoCentro = value;
                    RaiseNotifyPropertyChanged("CodSottoCentro");
                }
            }
        }

        /// <summary>
        /// The setter does no lookup, trimming or length check here, unlike the card's CodBudget,
        /// which carries StringLen(20).
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public String CodConto
        {
            get { return mCodConto; }
            set
            {
                if (mCodConto != value)
                {
                    RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }

        /// <summary>
        /// This is the row's own text, kept apart from DescrizioneCdc and DescrizioneSottoCdc;
        /// setting one of the three never touches the others.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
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
        /// DateTime equality compares ticks and ignores Kind. Assigning the same instant with a
        /// different Kind raises nothing and keeps the old Kind. An unset value is
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioPeriodo")]
        public DateTime DataInizioPeriodo
        {
            get { return mDataInizioPeriodo; }
            set
            {
                // Example: with midnight on the first of a month stored, assigning 00:00:01 on the
                // same day differs by 10,000,000 ticks and raises both events, even though Mese
                // still reads the same month.
                if (mDataInizioPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioPeriodo");
                    mDataInizioPeriodo = value;
                    RaiseNotifyPropertyChanged("DataInizioPeriodo");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale. With 1.0 stored, assigning 1.00 counts as no change,
        /// raises nothing and keeps 1.0. The twelve monthly setters behave the same way.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoBudget")]
        public Decimal ImportoBudget
        {
            get { return mImportoBudget; }
            set
            {
                // Equality is by value, so going from 0 to 0.00 is silent while going from 0 to
                // -0.01 raises both events; no sign or range check is made.
                if (mImportoBudget != value)
                {
                    RaiseNotifyPropertyChanging("ImportoBudget");
                    mImportoBudget = value;
                    RaiseNotifyPropertyChanged("ImportoBudget");
                }
            }
        }

        /// <summary>
        /// With no Order set on any DataMember, the data contract serializer writes members
        /// alphabetically, so where a property is declared here does not change the serialized
        /// layout.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneSottoCdc")]
        public String DescrizioneSottoCdc
        {
            get { return mDescrizioneSottoCdc; }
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

        /// <summary>
        /// Serialized and mapped to a column like the amounts, so it leaves with the row and does
        /// not stay as local state.
        /// </summary>
        [DataMember]
        [Column(Name = "IsChecked")]
        public Boolean IsChecked
        {
            get { return mIsChecked; }
            set
            {
                if (mIsChecked != value)
                {
                    RaiseNotifyPropertyChanging("IsChecked");
                    mIsChecked = value;
                    RaiseNotifyPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Each monthly amount is a separate property with its own column and events. Setting one
        /// never changes the other months or ImportoBudget.
        /// </summary>
        [DataMember]
        [Column(Name = "Gen")]
        public Decimal Gen
        {
            get { return mGen; }
            set
            {
                if (mGen != value)
                {
                    RaiseNotifyPropertyChanging("Gen");
                    mGen = value;
                    RaiseNotifyPropertyChanged("Gen");
                }
            }
        }
        [DataMember]
        [Column(Name = "Feb")]
        public Decimal Feb
        {
            get { return mFeb; }
            set
            {
                if (mFeb != value)
                {
                    RaiseNotifyPropertyChanging("Feb");
                    mFeb = value;
                    RaiseNotifyPropertyChanged("Feb");
                }
            }
        }
        [DataMember]
        [Column(Name = "Mar")]
        public Decimal Mar
        {
            get { return mMar; }
            set
            {
                if (mMar != value)
                {
                    RaiseNotifyPropertyChanging("Mar");
                    mMar = value;
                    RaiseNotifyPropertyChanged("Mar");
                }
            }
        }
        [DataMember]
        [Column(Name = "Apr")]
        public Decimal Apr
        {
            get { return mApr; }
            set
            {
                if (mApr != value)
                {
                    RaiseNotifyPropertyChanging("Apr");
                    mApr = value;
                    RaiseNotifyPropertyChanged("Apr");
                }
            }
        }
        [DataMember]
        [Column(Name = "Mag")]
        public Decimal Mag
        {
            get { return mMag; }
            set
            {
                if (mMag != value)
                {
                    RaiseNotifyPropertyChanging("Mag");
                    mMag = value;
                    RaiseNotifyPropertyChanged("Mag");
                }
            }
        }
        [DataMember]
        [Column(Name = "Giu")]
        public Decimal Giu
        {
            get { return mGiu; }
            set
            {
                if (mGiu != value)
                {
                    RaiseNotifyPropertyChanging("Giu");
                    mGiu = value;
                    RaiseNotifyPropertyChanged("Giu");
                }
            }
        }
        [DataMember]
        [Column(Name = "Lug")]
        public Decimal Lug
        {
            get { return mLug; }
            set
            {
                if (mLug != value)
                {
                    RaiseNotifyPropertyChanging("Lug");
                    mLug = value;
                    RaiseNotifyPropertyChanged("Lug");
                }
            }
        }
        [DataMember]
        [Column(Name = "Ago")]
        public Decimal Ago
        {
            get { return mAgo; }
            set
            {
                if (mAgo != value)
                {
                    RaiseNotifyPropertyChanging("Ago");
                    mAgo = value;
                    RaiseNotifyPropertyChanged("Ago");
                }
            }
        }
        /// <summary>
        /// Set is only a contextual keyword in C#, so it is valid here as a property name without
        /// an @ prefix.
        /// </summary>
        [DataMember]
        [Column(Name = "Set")]
        public Decimal Set
        {
            get { return mSet; }
            set
            {
                if (mSet != value)
                {
                    RaiseNotifyPropertyChanging("Set");
                    mSet = value;
                    RaiseNotifyPropertyChanged("Set");
                }
            }
        }
        [DataMember]
        [Column(Name = "Ott")]
        public Decimal Ott
        {
            get { return mOtt; }
            set
            {
                if (mOtt != value)
                {
                    RaiseNotifyPropertyChanging("Ott");
                    mOtt = value;
                    RaiseNotifyPropertyChanged("Ott");
                }
            }
        }
        [DataMember]
        [Column(Name = "Nov")]
        public Decimal Nov
        {
            get { return mNov; }
            set
            {
                if (mNov != value)
                {
                    RaiseNotifyPropertyChanging("Nov");
                    mNov = value;
                    RaiseNotifyPropertyChanged("Nov");
                }
            }
        }
        [DataMember]
        [Column(Name = "Dic")]
        public Decimal Dic
        {
            get { return mDic; }
            set
            {
                // Like the other months, Dic takes negative or fractional amounts without
                // rounding, so a value such as 10.005 is stored as it is.
                if (mDic != value)
                {
                    RaiseNotifyPropertyChanging("Dic");
                    mDic = value;
                    RaiseNotifyPropertyChanged("Dic");
                }
            }
        }
        /// <summary>
        /// Read-only and without DataMember, so it is not serialized and is recomputed from
        /// DataInizioPeriodo on every read. The DataInizioPeriodo setter raises no event for Mese,
        /// so bindings to it do not refresh by themselves. An unset date is DateTime.MinValue,
        /// which falls in month 1.
        /// </summary>
        public String Mese
        {
            get { return DateUtility.NomeMeseLong(DataInizioPeriodo); }
        }

        #endregion


        #region Private Variables

        /// <summary>
        /// No field has an initializer: strings start null, amounts 0, the date DateTime.MinValue
        /// and IsChecked false, and a new row serializes these defaults until a setter runs.
        /// </summary>
        private String mCodBudget;
        private String mCodCdc;
        private String mDescrizioneCdc;
        private String mCodSottoCentro;
        private String mCodConto;
        private String mDescrizione;
        private DateTime mDataInizioPeriodo;
        private Decimal mImportoBudget;
        private String mDescrizioneSottoCdc;
        private Boolean mIsChecked;
        private Decimal mGen;
        private Decimal mFeb;
        private Decimal mMar;
        private Decimal mApr;
        private Decimal mMag;
        private Decimal mGiu;
        private Decimal mLug;
        private Decimal mAgo;
        private Decimal mSet;
        private Decimal mOtt;
        private Decimal mNov;
        private Decimal mDic;
        #endregion
    }
}
