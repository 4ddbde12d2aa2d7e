/*
 * Persistent row that holds a document id, a row id, a row number and a ticket id, alongside
 * descriptive ticket fields: insertion date, title, operator, group, status, type, start and end
 * dates and hours, and hours as a decimal. Every property uses the same guarded setter as the
 * other entities here: an equal value is ignored, and otherwise changing and changed notifications
 * bracket the write. The four id properties carry NoTemplate and the short names T1 to T4; the
 * rest serialize under their own property names.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Sealed, so no subclass can alter its mapping.
    /// </summary>
    [DataContract(Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]    
    public sealed class RigaInterventiTicket : AbstractUpdatableEntity
    {
        public RigaInterventiTicket()
        {
        }

        /// <summary>
        /// Mapped to the literal column IdDoc, as CodaInterventi.IdDocumento is.
        /// </summary>
        int mIdDocumento;
        [NoTemplate]
        [DataMember(Name = PropertyDataMember.T1)]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.IDDOCUMENTO);
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.IDDOCUMENTO);
                }
            }
        }

        /// <summary>
        /// IdRiga and NrRiga are independent ints, and nothing here keeps them consistent with each
        /// other.
        /// </summary>
        int mIdRiga;
        [NoTemplate]
        [DataMember(Name = PropertyDataMember.T2)]        
        [Column(Name=PropertyName.IDRIGA)]          
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.IDRIGA);
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.IDRIGA);
                }
            }
        }

        int mNrRiga;
        [NoTemplate]
        [DataMember(Name = PropertyDataMember.T3)]
        [Column(Name=PropertyName.NR_RIGA)]        
        public int NrRiga
        {
            get { return this.mNrRiga; }
            set
            {
                if (this.mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.NR_RIGA);
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.NR_RIGA);
                }
            }
        }

        /// <summary>
        /// Stays 0 until assigned; like the other ids it is excluded from templates.
        /// </summary>
        int mIdTicket;
        [NoTemplate]
        [DataMember(Name = PropertyDataMember.T4)]
        [Column(Name=PropertyName.ID_TICKET)]
        public int IdTicket
        {
            get { return this.mIdTicket; }
            set
            {
                if (this.mIdTicket != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.ID_TICKET);
                    this.mIdTicket = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.ID_TICKET);
                }
            }
        }

        /// <summary>
        /// Until set, this holds DateTime.MinValue.
        /// </summary>
        DateTime mDataInserimento;
        [DataMember]
        [Column(Name=PropertyName.DATA_INSERIMENTO)]
        public DateTime DataInserimento
        {
            get { return this.mDataInserimento; }
            set
            {
                if (this.mDataInserimento != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.DATA_INSERIMENTO);
                    this.mDataInserimento = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.DATA_INSERIMENTO);
                }
            }
        }

        /// <summary>
        /// The string properties stay null until set, and their setters compare by value.
        /// </summary>
        string mTitolo;
        [DataMember]
        [Column(Name=PropertyName.TITOLO)]
        public string Titolo
        {
            get { return this.mTitolo; }
            set
            {
                if (this.mTitolo != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.TITOLO);
                    this.mTitolo = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.TITOLO);
                }
            }
        }

        string mOperatore;
        [DataMember]
        [Column(Name=PropertyName.OPERATORE)]
        public string Operatore
        {
            get { return this.mOperatore; }
            set
            {                
                if (this.mOperatore != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.OPERATORE);
                    this.mOperatore= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.OPERATORE);
                }
            }
        }

        /// <summary>
        /// Mapped to the GRUPPO column, but the notifications name PropertyName.GRUPPOCRM, so
        /// handlers must match on GRUPPOCRM rather than on the column name.
        /// </summary>
        string mGruppoCRM;
        [DataMember]
        [Column(Name=PropertyName.GRUPPO)]        
        public string GruppoCRM
        {
            get { return this.mGruppoCRM; }
            set
            {                
                if (this.mGruppoCRM != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.GRUPPOCRM);
                    this.mGruppoCRM= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.GRUPPOCRM);
                }
            }
        }

        /// <summary>
        /// Status and type are free strings rather than enums, so any text is accepted.
        /// </summary>
        string mStatoTicket;
        [DataMember]
        [Column(Name=PropertyName.STATOTICKET)]        
        public string StatoTicket
        {
            get { return this.mStatoTicket; }
            set
            {
                if (this.mStatoTicket != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.STATOTICKET);
                    this.mStatoTicket= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.STATOTICKET);
                }
            }
        }

        string mTipologiaTicket;
        [DataMember]
        [Column(Name = PropertyName.TIPOLOGIATICKET)]
        public string TipologiaTicket
        {
            get { return this.mTipologiaTicket; }
            set
            {
                if (this.mTipologiaTicket!= value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.TIPOLOGIATICKET);
                    this.mTipologiaTicket= value;
                    this.RaiseNotifyPropertyChanged(PropertyName.TIPOLOGIATICKET);
                }
            }
        }

        /// <summary>
        /// From here on, the notifications use literal property names instead of PropertyName
        /// constants, while the columns still come from DATAINIZIO, DATAFINE, ORAINIZIO, ORAFINE
        /// and OREDURATATICKET.
        /// </summary>
        DateTime mStartDate;
        [DataMember]
        [Column(Name=PropertyName.DATAINIZIO)]
        public DateTime StartDate
        {
            get { return this.mStartDate; }
            set
            {
                // DateTime inequality ignores Kind, so the same instant with a different Kind is
                // not written.
                if (this.mStartDate != value)
                {
                    this.RaiseNotifyPropertyChanging("StartDate");
                    this.mStartDate= value;
                    this.RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }

        DateTime mEndDate;
        [DataMember]
        [Column(Name=PropertyName.DATAFINE)]
        public DateTime EndDate
        {
            get { return this.mEndDate; }
            set
            {
                if (this.mEndDate != value)
                {
                    this.RaiseNotifyPropertyChanging("EndDate");
                    this.mEndDate = value;
                    this.RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }

        /// <summary>
        /// StartHour and EndHour are ints stored apart from the dates, with no range check.
        /// </summary>
        int mStartHour;
        [DataMember]
        [Column(Name=PropertyName.ORAINIZIO)]  
        public int StartHour
        {
            get { return this.mStartHour; }
            set
            {
                if (this.mStartHour != value)
                {
                    this.RaiseNotifyPropertyChanging("StartHour");
                    this.mStartHour = value;
                    this.RaiseNotifyPropertyChanged("StartHour");
                }
            }
        }

        int mEndHour;
        [DataMember]
        [Column(Name=PropertyName.ORAFINE)]          
        public int EndHour
        {
            get { return this.mEndHour; }
            set
            {
                if (this.mEndHour != value)
                {
                    this.RaiseNotifyPropertyChanging("EndHour");
                    this.mEndHour = value;
                    this.RaiseNotifyPropertyChanged("EndHour");
                }
            }
        }

        /// <summary>
        /// Decimal, so fractional hours are kept, unlike the int hour counts in CodaInterventi.
        /// </summary>
        decimal mOreTicket;
        [DataMember]
        [Column(Name = PropertyName.OREDURATATICKET)]          
        public decimal OreTicket
        {
            get { return this.mOreTicket; }
            set
            {
                // Decimal equality ignores scale: replacing 1.0m with 1.00m raises nothing and
                // keeps the old scale.
                if (this.mOreTicket!= value)
                {
                    this.RaiseNotifyPropertyChanging("OreTicket");
                    this.mOreTicket = value;
                    this.RaiseNotifyPropertyChanged("OreTicket");
                }
            }
        }
    }
}
