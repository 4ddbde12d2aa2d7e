/*
 * Models an accounting period with a type, start and end dates, a closed flag, a code, a
 * description and a reference to a previous period's code. Validation rejects a period whose start
 * is not strictly before its end. ProponiCodicePeriodo derives a code from the end date and type,
 * but only when no code has been entered.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    #region PeriodiBilanciCollection

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PeriodiBilanciEntity : AbstractCardEntity
    {
        #region register properties
        private Enum.TipoPeriodoBilanci mTipo;
        [DataMember]
        [Required]
        [Column(Name = "Tipo")]
        public Enum.TipoPeriodoBilanci Tipo
        {
            get { return this.mTipo; }
            set { if (this.mTipo != value) { this.RaiseNotifyPropertyChanging("Tipo"); this.mTipo = value; this.RaiseNotifyPropertyChanged("Tipo"); } }

        }

        private DateTime mDataInizio;
        [DataMember]
        [Required]
        [Column(Name = "DataInizio")]
        public DateTime DataInizio
        {
            get { return this.mDataInizio; }
            set { if (this.mDataInizio != value) { this.RaiseNotifyPropertyChanging("DataInizio"); this.mDataInizio = value; this.RaiseNotifyPropertyChanged("DataInizio"); } }

        }

        private DateTime mDataFine;
        [DataMember]
        [Required]
        [Column(Name = "DataFine")]
        public DateTime DataFine
        {
            get { return this.mDataFine; }
            set { if (this.mDataFine != value) { this.RaiseNotifyPropertyChanging("DataFine"); this.mDataFine = value; this.RaiseNotifyPropertyChanged("DataFine"); } }

        }

        private bool mChiuso;
        [DataMember]
        [Column(Name = "Chiuso")]
        public bool Chiuso
        {
            get { return this.mChiuso; }
            set { if (this.mChiuso != value) { this.RaiseNotifyPropertyChanging("Chiuso"); this.mChiuso = value; this.RaiseNotifyPropertyChanged("Chiuso"); } }

        }

        private string mCodPeriodo;
        [DataMember]
        [Required]
        [Column(Name = "CodPeriodo")]
        public string CodicePeriodo
        {
            get { return this.mCodPeriodo; }
            set { if (this.mCodPeriodo != value) { this.RaiseNotifyPropertyChanging("CodicePeriodo"); this.mCodPeriodo = value; this.RaiseNotifyPropertyChanged("CodicePeriodo"); } }

        }

        private string mDescrizione;
        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } }

        }

        /// <summary>
        /// Holds a period code as plain text; nothing here checks that such a period exists.
        /// </summary>
        private string mPeriodoPrecedente;
        [DataMember]
        [Column(Name = "CodPeriodoPrecedente")]
        public string PeriodoPrecedente
        {
            get { return this.mPeriodoPrecedente; }
            set { if (this.mPeriodoPrecedente != value) { this.RaiseNotifyPropertyChanging("PeriodoPrecedente"); this.mPeriodoPrecedente = value; this.RaiseNotifyPropertyChanged("PeriodoPrecedente"); } }

        }
        #endregion

        #region events & constructors

        /// <summary>
        /// Equal start and end dates are rejected as well, so a period must span at least one tick.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (this.DataInizio >= this.DataFine)
                messageList.Add(new MessageItem("La data di inzio periodo è superiore o uguale alla data di fine periodo", -1, MessageType.Error));
        }
        #endregion

        /// <summary>
        /// Never overwrites a code that is already set; an empty string counts as unset, the same
        /// as null.
        /// </summary>
        public void ProponiCodicePeriodo()
        {
            if (this.CodicePeriodo == "" || this.CodicePeriodo == null)
            {
                // The default DateTime marks an end date that has not been entered, and in that
                // case no code is proposed.
                if (this.DataFine != new DateTime())
                {
                    switch (this.Tipo)
                    {
                        // Year and month joined by a dot without zero padding, so an end date in
                        // month 6 of year Y yields "Y.6" and month 12 yields "Y.12".
                        case Enum.TipoPeriodoBilanci.InfraAnnuale:
                            {
                                this.CodicePeriodo = this.DataFine.Year.ToString() + "." + this.DataFine.Month.ToString();
                                break;
                            }
                        // Only the year is used, so two complete periods ending in the same year
                        // get the same proposed code.
                        case Enum.TipoPeriodoBilanci.Completo:
                            {
                                this.CodicePeriodo = this.DataFine.Year.ToString();
                                break;
                            }
                        // Any other period type leaves the code empty.
                        default:
                            break;
                    }
                }
            }
        }
    }
    #endregion
}
