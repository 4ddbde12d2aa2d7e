/*
 * Holds three filter values and two TempTable results. Azienda, Periodo and Causale are the
 * filters; each maps to a Cod column and is tagged as a parameter of the Refresh group.
 * TabellaBilancio and Scritture hold the tables. ResetFiltri clears the three filters through
 * their setters, so bound listeners see each change. RigaScritturaDaCancellare describes one entry
 * row with its identifier, period, causale, company and VB debit and credit totals.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class CancellazioneScrittureEntity : AbstractActionViewEntity
    {
        #region Members

        /// <summary>
        /// Backing fields for the properties below; mDocumenti backs the Scritture property, and no
        /// property is named Documenti.
        /// </summary>
        private string mAzienda;
        private string mPeriodo;
        private string mCausale;
        private TempTable mTabellaBilancio;
        private TempTable mDocumenti;

        #endregion

        #region Properties
       
        /// <summary>
        /// All three filters share the Refresh group, and each one's parameter name equals its
        /// column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]        
        [DataParameter(Group = "Refresh", Name = "CodAzienda")]
        public string Azienda
        {
            get => mAzienda;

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
        [Column(Name = "CodPeriodo")]
        [DataParameter(Group = "Refresh", Name = "CodPeriodo")]
        public string Periodo
        {
            get => mPeriodo;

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
        [Column(Name = "CodCausale")]
        [DataParameter(Group = "Refresh", Name = "CodCausale")]
        public string Causale
        {
            get => mCausale;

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

        /// <summary>
        /// TabellaBilancio and Scritture compare by reference, so assigning the same TempTable
        /// instance again, even after refilling it, raises no notification.
        /// </summary>
        [DataMember]
        public TempTable TabellaBilancio
        {
            get => mTabellaBilancio;

            set
            {
                if (mTabellaBilancio != value)
                {
                    RaiseNotifyPropertyChanging("TabellaBilancio");
                    mTabellaBilancio = value;
                    RaiseNotifyPropertyChanged("TabellaBilancio");
                }
            }
        }

        [DataMember]
        public TempTable Scritture
        {
            get => mDocumenti;

            set
            {
                if (mDocumenti != value)
                {
                    RaiseNotifyPropertyChanging("Scritture");
                    mDocumenti = value;
                    RaiseNotifyPropertyChanged("Scritture");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds no messages, so this override does not require any of the filters to be set.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Assigns string.Empty rather than null, going through the setters. A filter that is
        /// already empty raises no notification. One that is null or holds a value raises changing
        /// and changed for that property.
        /// </summary>
        public void ResetFiltri()
        {
            this.Azienda = string.Empty;
            this.Periodo = string.Empty;            
            this.Causale = string.Empty;            
        }        

        #endregion     
    }

    /// <summary>
    /// Row type for entries. Its column names are Periodo, Causale and Azienda, without the Cod
    /// prefix used by the entity's filter columns.
    /// </summary>
    public class RigaScritturaDaCancellare : AbstractTempTableItem
    {
        #region Members

        private int mIdScrittura;
        private string mPeriodo;
        private string mCausale;
        private string mAzienda;
        private decimal mTotaleDareVB;
        private decimal mTotaleAvereVB;

        #endregion

        #region Properties

        [DataMember]
        [Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get => mIdScrittura;

            set
            {
                // An int field starts at 0, so assigning 0 to a fresh row raises no notification.
                if (mIdScrittura != value)
                {
                    RaiseNotifyPropertyChanging("IdScrittura");
                    mIdScrittura = value;
                    RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }

        [DataMember]
        [Column(Name = "Periodo")]
        public string Periodo
        {
            get => mPeriodo;

            set
            {
                // String equality is by value and case-sensitive: changing from "a" to "A"
                // notifies, but reassigning an equal string does not.
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Causale")]
        public string Causale
        {
            get => mCausale;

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
        [Column(Name = "Azienda")]
        public string Azienda
        {
            get => mAzienda;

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
        [Column(Name = "TotaleDareVB")]
        public decimal TotaleDareVB
        {
            get => mTotaleDareVB;

            set
            {
                // Decimal equality ignores scale: with 1.0 stored, assigning 1.00 is not a change,
                // so the field keeps 1.0 and nothing is raised.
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
            get => mTotaleAvereVB;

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
             
        #endregion       
    }
}
