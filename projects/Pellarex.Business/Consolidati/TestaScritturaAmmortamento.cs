/*
 * Describes the header of a depreciation entry as an AbstractTempTableItem. It holds the ids, the
 * period, causale and company codes with their descriptions, the currency and two fixing values,
 * and debit, credit and difference totals in two sets: one with the VB suffix and one without. The
 * class computes nothing: each total and each difference is stored as assigned. Each setter does
 * nothing when the value is unchanged; otherwise it raises the changing notification, assigns the
 * value and raises the changed notification. Periodo, Causale and Azienda are the only properties
 * marked Required.
 */
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Holds both IdCespite and IdScrittura, so a header can be matched by either value. Neither is
    /// checked for being non-zero.
    /// </summary>
    public class TestaScritturaAmmortamento : AbstractTempTableItem
    {
        #region Variabili
        /// <summary>
        /// Both ids default to 0 until assigned.
        /// </summary>
        private int mIdCespite;
        private int mIdScrittura;
        //Testata
        private string mPeriodo;
        private string mDescrizionePeriodo;
        private string mCausale;
        private string mDescrizioneCausale;
        private string mAzienda;
        private string mDescrizioneAzienda;
        private string mCommento;
        private string mDivisa;
        /// <summary>
        /// The two fixing values are separate fields and are not related to each other or to Divisa
        /// in this class.
        /// </summary>
        private decimal mFixingPatrimoniale;
        private decimal mFixingEconomico;
        private decimal mTotaleDareVB;
        private decimal mTotaleAvereVB;
        private decimal mScostamentoVB;
        private decimal mTotaleDare;
        private decimal mTotaleAvere;
        private decimal mScostamento;
        #endregion

        #region Proprietà

        [DataMember]
        [Column(Name = "IdCespite")]
        public int IdCespite
        {
            get { return mIdCespite; }
            set
            {
                if (mIdCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdCespite");
                    mIdCespite = value;
                    RaiseNotifyPropertyChanged("IdCespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get { return mIdScrittura; }
            set
            {
                if (mIdScrittura != value)
                {
                    RaiseNotifyPropertyChanging("IdScrittura");
                    mIdScrittura = value;
                    RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }

        /// <summary>
        /// Marked Required, as are Causale and Azienda. DescrizionePeriodo and the other
        /// description fields carry no such attribute.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodPeriodo")]
        public string Periodo
        {
            get { return mPeriodo; }
            set
            {
                // Comparison by value with case sensitivity: changing only the letter case of a
                // code still raises both notifications.
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizionePeriodo")]
        public string DescrizionePeriodo
        {
            get { return mDescrizionePeriodo; }
            set
            {
                if (mDescrizionePeriodo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizionePeriodo");
                    mDescrizionePeriodo = value;
                    RaiseNotifyPropertyChanged("DescrizionePeriodo");
                }
            }
        }

        [DataMember]
        [Required]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCausale")]
        public string DescrizioneCausale
        {
            get { return mDescrizioneCausale; }
            set
            {
                if (mDescrizioneCausale != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCausale");
                    mDescrizioneCausale = value;
                    RaiseNotifyPropertyChanged("DescrizioneCausale");
                }
            }
        }

        [DataMember]
        [Required]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get { return mAzienda; }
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
            get { return mDescrizioneAzienda; }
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

        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// The blank line before the property does not detach the attributes. DataMember and Column
        /// still apply to Divisa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]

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
        /// No default is applied here, so a new header has a fixing of 0 until one is assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "FixingPatrimoniale")]
        public decimal FixingPatrimoniale
        {
            get { return mFixingPatrimoniale; }
            set
            {
                if (mFixingPatrimoniale != value)
                {
                    RaiseNotifyPropertyChanging("FixingPatrimoniale");
                    mFixingPatrimoniale = value;
                    RaiseNotifyPropertyChanged("FixingPatrimoniale");
                }
            }
        }

        [DataMember]
        [Column(Name = "FixingEconomico")]
        public decimal FixingEconomico
        {
            get { return mFixingEconomico; }
            set
            {
                if (mFixingEconomico != value)
                {
                    RaiseNotifyPropertyChanging("FixingEconomico");
                    mFixingEconomico = value;
                    RaiseNotifyPropertyChanged("FixingEconomico");
                }
            }
        }

        /// <summary>
        /// Assigned directly. The header does not add up detail rows to produce it, so it stays as
        /// last set even if the rows change.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDareVB")]
        public decimal TotaleDareVB
        {
            get { return mTotaleDareVB; }
            set
            {
                if (mTotaleDareVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDareVB");
                    mTotaleDareVB = value;
                    RaiseNotifyPropertyChanged("TotaleDareVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "TotaleAvereVB")]
        public decimal TotaleAvereVB
        {
            get { return mTotaleAvereVB; }
            set
            {
                if (mTotaleAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAvereVB");
                    mTotaleAvereVB = value;
                    RaiseNotifyPropertyChanged("TotaleAvereVB");
                }
            }
        }

        /// <summary>
        /// Stored as given: nothing here derives it from TotaleDareVB and TotaleAvereVB, so a
        /// header with totals 100 and 90 can still hold 0 until the caller sets 10.
        /// </summary>
        [DataMember]
        [Column(Name = "ScostamentoVB")]
        public decimal ScostamentoVB
        {
            get { return mScostamentoVB; }
            set
            {
                if (mScostamentoVB != value)
                {
                    RaiseNotifyPropertyChanging("ScostamentoVB");
                    mScostamentoVB = value;
                    RaiseNotifyPropertyChanged("ScostamentoVB");
                }
            }
        }

        /// <summary>
        /// The totals without the VB suffix are kept apart from the VB totals, and setting one set
        /// does not update the other.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDare")]
        public decimal TotaleDare
        {
            get { return mTotaleDare; }
            set
            {
                if (mTotaleDare != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDare");
                    mTotaleDare = value;
                    RaiseNotifyPropertyChanged("TotaleDare");
                }
            }
        }

        [DataMember]
        [Column(Name = "TotaleAvere")]
        public decimal TotaleAvere
        {
            get { return mTotaleAvere; }
            set
            {
                if (mTotaleAvere != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAvere");
                    mTotaleAvere = value;
                    RaiseNotifyPropertyChanged("TotaleAvere");
                }
            }
        }

        /// <summary>
        /// Like ScostamentoVB, it is not computed from TotaleDare and TotaleAvere. It keeps
        /// whatever value was last assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "Scostamento")]
        public decimal Scostamento
        {
            get { return mScostamento; }
            set
            {
                if (mScostamento != value)
                {
                    RaiseNotifyPropertyChanging("Scostamento");
                    mScostamento = value;
                    RaiseNotifyPropertyChanged("Scostamento");
                }
            }
        }



        #endregion

        #region Costruttori

        /// <summary>
        /// Leaves the required codes null, so a freshly built header lacks Periodo, Causale and
        /// Azienda until they are set.
        /// </summary>
        public TestaScritturaAmmortamento()
        {

        }

        #endregion


    }
}
