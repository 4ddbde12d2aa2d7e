/*
 * One row of ticket association data: the ticket id, several text fields and three dates, each
 * mapped to a named column. Every property follows the same pattern of comparing with its backing
 * field and raising changing and changed events around the write, so bound views refresh only on
 * real changes. AssociazioneTicketEntity registers this type as known for its serializer.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class RigaAssociazioneTicket : AbstractTempTableItem
    {
        /// <summary>
        /// Until set, the int field is 0, the strings are null and the dates are DateTime.MinValue;
        /// a setter given those same defaults raises no events.
        /// </summary>
        private int mIdTicket;
        private string mRagioneSociale;
        private string mTitolo;
        private string mOperatore;
        private string mGruppoCRM;
        private string mStatoTicket;
        private string mTipologiaTicket;
        private DateTime mDataInserimento;
        private DateTime mStartDate;
        private DateTime mEndDate;

        /// <summary>
        /// The constructor leaves every field at its default; no property is initialised here.
        /// </summary>
        public RigaAssociazioneTicket()
        {

        }


        /// <summary>
        /// IdTicket is the only property in this row marked NoTemplate.
        /// </summary>
        [NoTemplate]
        [DataMember]
        [Column(Name = @"IdTicket")]
        public int IdTicket
        {
            get { return mIdTicket; }
            set
            {
                // Integers compare by value, so writing the current id again is a no-op.
                if (mIdTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("IdTicket");
                    mIdTicket = value;
                    this.RaiseNotifyPropertyChanged("IdTicket");
                }
            }
        }

        [DataMember]
        [Column(Name = @"RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // String comparison is by content and case-sensitive: "abc" over "ABC" raises both
                // events, while an equal string raises none.
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }


        [DataMember]
        [Column(Name = @"Titolo")]
        public string Titolo
        {
            get { return mTitolo; }
            set
            {
                if (mTitolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Titolo");
                    mTitolo = value;
                    this.RaiseNotifyPropertyChanged("Titolo");
                }
            }
        }


        [DataMember]
        [Column(Name = @"Operatore")]
        public string Operatore
        {
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    this.RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }


        /// <summary>
        /// The column name Gruppo differs from the property name GruppoCRM; renaming the property
        /// leaves the column name unchanged, while editing this attribute changes it.
        /// </summary>
        [DataMember]
        [Column(Name = @"Gruppo")]
        public string GruppoCRM
        {
            get { return mGruppoCRM; }
            set
            {
                if (mGruppoCRM != value)
                {
                    this.RaiseNotifyPropertyChanging("GruppoCRM");
                    mGruppoCRM = value;
                    this.RaiseNotifyPropertyChanged("GruppoCRM");
                }
            }
        }


        [DataMember]
        [Column(Name = @"StatoTicket")]
        public string StatoTicket
        {
            get { return mStatoTicket; }
            set
            {
                if (mStatoTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoTicket");
                    mStatoTicket = value;
                    this.RaiseNotifyPropertyChanged("StatoTicket");
                }
            }
        }


        [DataMember]
        [Column(Name = @"TipologiaTicket")]
        public string TipologiaTicket
        {
            get { return mTipologiaTicket; }
            set
            {
                if (mTipologiaTicket != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaTicket");
                    mTipologiaTicket = value;
                    this.RaiseNotifyPropertyChanged("TipologiaTicket");
                }
            }
        }


        [DataMember]
        [Column(Name = @"DataInserimento")]
        public DateTime DataInserimento
        {
            get { return mDataInserimento; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind,
                // Local against Utc with the same ticks, does not count as a change and raises
                // nothing.
                if (mDataInserimento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInserimento");
                    mDataInserimento = value;
                    this.RaiseNotifyPropertyChanged("DataInserimento");
                }
            }
        }


        /// <summary>
        /// StartDate maps to the column DataInizio and EndDate, below, to DataFine; this class
        /// enforces no ordering between the two dates.
        /// </summary>
        [DataMember]
        [Column(Name = @"DataInizio")]
        public DateTime StartDate
        {
            get { return mStartDate; }
            set
            {
                if (mStartDate != value)
                {
                    this.RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    this.RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }


        [DataMember]
        [Column(Name = @"DataFine")]
        public DateTime EndDate
        {
            get { return mEndDate; }
            set
            {
                if (mEndDate != value)
                {
                    this.RaiseNotifyPropertyChanging("EndDate");
                    mEndDate = value;
                    this.RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }

    }
}
