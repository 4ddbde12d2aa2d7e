/*
 * Holds a record made of a code, a description, a billing service code, a periodicity and a
 * TipologiaCanone value, each serializable and mapped to a named column, plus an unmapped
 * CanoneUtilizzato flag. The mapped setters raise changing and changed notifications around the
 * store only when the value actually differs. OnIsValid adds an error when the billing service is
 * null, empty or whitespace and another when the periodicity is zero.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CanoniEntity: AbstractCardEntity
    {
        private string mCanone;
        private string mDescrizione;
        private string mServizioFatturazione;
        private int mPeriodicita;
        private Pellarex.Enum.TipologiaCanone mTipoCanone;
        
        /// <summary>
        /// Exposed as Canone but mapped to the column CodCanone; the notifications use the property
        /// name, not the column name.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "CodCanone")]
        public string Canone
        {
            get
            {
                return this.mCanone;
            }
            set
            {
                if (mCanone != value)
                {
                    this.RaiseNotifyPropertyChanging("Canone");
                    this.mCanone = value;
                    this.RaiseNotifyPropertyChanged("Canone");
                }
            }
        }
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Mapped to the column CodArt, the same column name that
        /// CodiciAttivitaTicketEntity.Servizio uses.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodArt")]
        public string ServizioFatturazione
        {
            get
            {
                return this.mServizioFatturazione;
            }
            set
            {
                // OnIsValid rejects whitespace as well as empty text, so a value such as three
                // spaces is stored here without complaint and reported later.
                if (mServizioFatturazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ServizioFatturazione");
                    this.mServizioFatturazione = value;
                    this.RaiseNotifyPropertyChanged("ServizioFatturazione");
                }
            }
        }
        /// <summary>
        /// The Required title spells Periodicità with the accent, while the OnIsValid message
        /// spells it without one.
        /// </summary>
        [DataMember]
        [Required(Title = "Periodicità")]
        [Column(Name = "Periodicita")]
        public int Periodicita
        {
            get
            {
                return this.mPeriodicita;
            }
            set
            {
                if (mPeriodicita != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodicita");
                    this.mPeriodicita = value;
                    this.RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoCanone")]
        public Pellarex.Enum.TipologiaCanone TipoCanone
        {
            get
            {
                return this.mTipoCanone;
            }
            set
            {
                if (mTipoCanone != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoCanone");
                    this.mTipoCanone = value;
                    this.RaiseNotifyPropertyChanged("TipoCanone");
                }
            }
        }        
        /// <summary>
        /// An auto-property with no Column and no notification: it is serialized, but assigning it
        /// raises nothing.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public bool CanoneUtilizzato { get; set; }

        /// <summary>
        /// The two checks run independently, so a blank service and a zero periodicity give two
        /// messages, each tied to its own property name.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
          if (String.IsNullOrWhiteSpace(this.ServizioFatturazione))
            messageList.Add(new MessageItem("Indicare il Servizio di Fatturazione.", -1, "ServizioFatturazione", MessageType.Error));

          // Only 0 is rejected here; negative values pass.
          if (this.Periodicita == 0)
            messageList.Add(new MessageItem("Indicare la Periodicita.", -1, "Periodicita", MessageType.Error));

        }


    }
}
