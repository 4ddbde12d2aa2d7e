/*
 * Price-list row held as an AbstractTempTableItem. It carries a list and validity period, an
 * article code, currency, unit of measure, unit value, four percentage discounts, an amount
 * discount and a quantity-scale flag. Each property maps to a column through ColumnAttribute and
 * is serialized under a short DataMember name. Each setter raises PropertyChanging before storing
 * and PropertyChanged after, and skips both when the new value equals the old one. The two reset
 * operations go through those setters, so clearing fields that are already zero raises nothing.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    /// <summary>
    /// The DataMember names AL1 to AL19 do not follow declaration order (TipoPrezzoListino is AL19,
    /// ValoreUnitario is AL16). Renaming or renumbering one changes the serialized contract.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class RigaListino : AbstractTempTableItem
    {
        #region Private Field
        /// <summary>
        /// Backing fields start at their CLR defaults: 0 for numbers and enums, null for strings,
        /// false for the flag and DateTime.MinValue for the end date.
        /// </summary>
        private TipoListino mTipoListino;
        private TipoPrezzoListino mTipoPrezzoListino;
        private int mIdListino;
        private string mDescrizioneListino;
        private int mIdValidita;
        private string mDescrizioneDataValidita;
        private string mArticolo;
        private string mDivisa;
        private string mCodUnMis;
        private decimal mValoreUnitario;
        private decimal mSconto1;
        private decimal mSconto2;
        private decimal mSconto3;
        private decimal mSconto4;
        private decimal mImportoSconto;
        private bool mUtilizzaScalaQta;
        /// <summary>
        /// Left unset, this stays DateTime.MinValue, which differs from any real date, so the first
        /// real assignment raises both events.
        /// </summary>
        private DateTime mDataFineValidita;
        private string mCodListino;
        private int mIdRiga;

        #endregion

        #region Public Property
        [ColumnAttribute(Name = "TipoListino")]
        [DataMember(Name = "AL1")]
        public TipoListino TipoListino
        {
            get { return mTipoListino; }
            set
            {
                if (mTipoListino != value)
                {
                    RaiseNotifyPropertyChanging("TipoListino");
                    mTipoListino = value;
                    RaiseNotifyPropertyChanged("TipoListino");
                }
            }
        }

        /// <summary>
        /// The TipoPrezzo column is exposed as TipoPrezzoListino; the enum comparison in the setter
        /// skips events when the same member is reassigned.
        /// </summary>
        [ColumnAttribute(Name = "TipoPrezzo")]
        [DataMember(Name = "AL19")]
        public TipoPrezzoListino TipoPrezzoListino
        {
            get { return mTipoPrezzoListino; }
            set
            {
                if (mTipoPrezzoListino != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrezzoListino");
                    mTipoPrezzoListino = value;
                    RaiseNotifyPropertyChanged("TipoPrezzoListino");
                }
            }
        }

        [ColumnAttribute(Name = "IdListino")]
        [DataMember(Name = "AL2")]
        public int IdListino
        {
            get { return mIdListino; }
            set
            {
                if (mIdListino != value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        /// <summary>
        /// Length annotations sit on the string properties (50 here, 4 for Divisa, 10 for
        /// UnitaDiMisura and CodListino). The setter itself stores the string as given, without
        /// trimming.
        /// </summary>
        [ColumnAttribute(Name = "DescrizioneListino")]
        [StringLen(50)]
        [DataMember(Name = "AL3")]
        public string DescrizioneListino
        {
            get { return mDescrizioneListino; }
            set
            {
                // String != compares by value, ordinally, so null and an empty string count as
                // different and switching between them raises both events.
                if (mDescrizioneListino != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneListino");
                    mDescrizioneListino = value;
                    RaiseNotifyPropertyChanged("DescrizioneListino");
                }
            }
        }

        [ColumnAttribute(Name = "IdValidita")]
        [DataMember(Name = "AL4")]
        public int IdValidita
        {
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != value)
                {
                    RaiseNotifyPropertyChanging("IdValidita");
                    mIdValidita = value;
                    RaiseNotifyPropertyChanged("IdValidita");
                }
            }
        }

        [ColumnAttribute(Name = "DescrizioneValidita")]
        [StringLen(50)]
        [DataMember(Name = "AL5")]
        public string DescrizioneDataValidita
        {
            get { return mDescrizioneDataValidita; }
            set
            {
                if (mDescrizioneDataValidita != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneDataValidita");
                    mDescrizioneDataValidita = value;
                    RaiseNotifyPropertyChanged("DescrizioneDataValidita");
                }
            }
        }

        /// <summary>
        /// The article code comes from column CodArt but is exposed as Articolo.
        /// </summary>
        [ColumnAttribute(Name = "CodArt")]
        [StringLen(50)]
        [DataMember(Name = "AL6")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [ColumnAttribute(Name = "CodDivisa")]
        [StringLen(4)]
        [DataMember(Name = "AL7")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// The backing field keeps the column-style name mCodUnMis, while notifications use the
        /// property name UnitaDiMisura.
        /// </summary>
        [ColumnAttribute(Name = "CodUnMis")]
        [StringLen(10)]
        [DataMember(Name = "AL8")]
        public string UnitaDiMisura
        {
            get { return mCodUnMis; }
            set
            {
                if (mCodUnMis != value)
                {
                    RaiseNotifyPropertyChanging("UnitaDiMisura");
                    mCodUnMis = value;
                    RaiseNotifyPropertyChanged("UnitaDiMisura");
                }
            }
        }

        /// <summary>
        /// ValoreUnitario is stored on its own; nothing in this class derives it from the discounts
        /// or the discounts from it.
        /// </summary>
        [ColumnAttribute(Name = "ValoreUnitario")]
        [DataMember(Name = "AL16")]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                // Decimal equality ignores scale, so setting 10.00 over a stored 10 counts as no
                // change and raises nothing.
                if (mValoreUnitario != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        /// <summary>
        /// Sconto1 to Sconto4 map to the PercentualeSconto1 to PercentualeSconto4 columns.
        /// ImportoSconto is a separate column, cleared by ResettaImportoSconto rather than
        /// ResettaSconti.
        /// </summary>
        [ColumnAttribute(Name = "PercentualeSconto1")]
        [DataMember(Name = "AL9")]
        public decimal Sconto1
        {
            get { return mSconto1; }
            set
            {
                if (mSconto1 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto1");
                    mSconto1 = value;
                    RaiseNotifyPropertyChanged("Sconto1");
                }
            }
        }

        [ColumnAttribute(Name = "PercentualeSconto2")]
        [DataMember(Name = "AL10")]
        public decimal Sconto2
        {
            get { return mSconto2; }
            set
            {
                if (mSconto2 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto2");
                    mSconto2 = value;
                    RaiseNotifyPropertyChanged("Sconto2");
                }
            }
        }

        [ColumnAttribute(Name = "PercentualeSconto3")]
        [DataMember(Name = "AL11")]
        public decimal Sconto3
        {
            get { return mSconto3; }
            set
            {
                if (mSconto3 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto3");
                    mSconto3 = value;
                    RaiseNotifyPropertyChanged("Sconto3");
                }
            }
        }

        [ColumnAttribute(Name = "PercentualeSconto4")]
        [DataMember(Name = "AL12")]
        public decimal Sconto4
        {
            get { return mSconto4; }
            set
            {
                if (mSconto4 != value)
                {
                    RaiseNotifyPropertyChanging("Sconto4");
                    mSconto4 = value;
                    RaiseNotifyPropertyChanged("Sconto4");
                }
            }
        }

        [ColumnAttribute(Name = "ImportoSconto")]
        [DataMember(Name = "AL13")]
        public decimal ImportoSconto
        {
            get { return mImportoSconto; }
            set
            {
                if (mImportoSconto != value)
                {
                    RaiseNotifyPropertyChanging("ImportoSconto");
                    mImportoSconto = value;
                    RaiseNotifyPropertyChanged("ImportoSconto");
                }
            }
        }

        /// <summary>
        /// Flag mapped to column UtilizzaScalaQta; it is false until set.
        /// </summary>
        [ColumnAttribute(Name = "UtilizzaScalaQta")]
        [DataMember(Name = "AL14")]
        public bool UtilizzaScalaQta
        {
            get { return mUtilizzaScalaQta; }
            set
            {
                if (mUtilizzaScalaQta != value)
                {
                    RaiseNotifyPropertyChanging("UtilizzaScalaQta");
                    mUtilizzaScalaQta = value;
                    RaiseNotifyPropertyChanged("UtilizzaScalaQta");
                }
            }
        }

        /// <summary>
        /// Column FineValidita is exposed as DataFineValidita and serialized as AL15.
        /// </summary>
        [ColumnAttribute(Name = "FineValidita")]
        [DataMember(Name = "AL15")]
        public DateTime DataFineValidita
        {
            get { return mDataFineValidita; }
            set
            {
                if (mDataFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataFineValidita");
                    mDataFineValidita = value;
                    RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }

        /// <summary>
        /// CodListino holds the list code as a string next to the numeric IdListino; this class
        /// does not keep the two consistent.
        /// </summary>
        [ColumnAttribute(Name = "CodListino")]
        [StringLen(10)]
        [DataMember(Name = "AL17")]
        public string CodListino
        {
            get { return mCodListino; }
            set
            {
                if (mCodListino != value)
                {
                    RaiseNotifyPropertyChanging("CodListino");
                    mCodListino = value;
                    RaiseNotifyPropertyChanged("CodListino");
                }
            }
        }

        /// <summary>
        /// IdRiga is declared last but serialized as AL18, not the highest name.
        /// </summary>
        [ColumnAttribute(Name = "IdRiga")]
        [DataMember(Name = "AL18")]
        public int IdRiga
        {
            get { return mIdRiga; }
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
        #endregion

        #region Operations
        /// <summary>
        /// Zeroes the four percentage discounts through their setters, so subscribers see a
        /// changing/changed pair only for each one that was nonzero. For example, with Sconto1 = 5
        /// and the rest 0, exactly one pair fires. ImportoSconto is left as it is.
        /// </summary>
        public void ResettaSconti()
        {
            Sconto1=0;
            Sconto2=0;
            Sconto3=0;
            Sconto4=0;
        }

        /// <summary>
        /// Clears only the amount discount; call ResettaSconti as well when both kinds must be
        /// reset.
        /// </summary>
        public void ResettaImportoSconto() 
        { 
            ImportoSconto = 0; 
        }
        #endregion
    }
}
