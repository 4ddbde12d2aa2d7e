/*
 * Holds a label record with a colour string, an int LabelID, a string Id, a code, a required
 * description and three flags, each serializable and mapped to a named column. Every setter
 * compares the new value with the stored field and, only when they differ, raises the changing
 * notification, stores the value and raises the changed notification, so setting an equal value is
 * silent. OnIsValid adds no messages.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EtichetteAttivitaEntity : AbstractCardEntity
    {
        /// <summary>
        /// The properties below are the only shown access to these fields; each setter writes
        /// exactly one of them.
        /// </summary>
        private string mColore;
        private int mLabelID;
        private bool mPredefinito;
        private bool mNoCanc;
        private bool mEtichettaCalendario;
        private string mEtichetta;
        private string mDescrizione;
        private string mID;

        /// <summary>
        /// The colour is an arbitrary string; no format is checked before it is stored.
        /// </summary>
        [DataMember]
        [Column(Name = "Colore")]
        public string Colore
        {
            get { return this.mColore; }
            set
            {
                if (mColore != value)
                {
                    this.RaiseNotifyPropertyChanging("Colore");
                    this.mColore = value;
                    this.RaiseNotifyPropertyChanged("Colore");
                }
            }
        }


        /// <summary>
        /// LabelID is an int mapped to its own column, separate from the string Id property further
        /// down, which has its own field and column.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "LabelID")]
        public int LabelID
        {
            get
            {
                return this.mLabelID;
            }
            set
            {
                // Int comparison: reassigning the stored number raises neither notification.
                if (mLabelID != value)
                {
                    this.RaiseNotifyPropertyChanging("LabelID");
                    this.mLabelID = value;
                    this.RaiseNotifyPropertyChanged("LabelID");
                }
            }
        }

        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get
            {
                return this.mPredefinito;
            }
            set
            {
                if (mPredefinito != value)
                {
                    this.RaiseNotifyPropertyChanging("Predefinito");
                    this.mPredefinito = value;
                    this.RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        [DataMember]
        [Column(Name = "NoCanc")]
        public bool NoCanc
        {
            get
            {
                return this.mNoCanc;
            }
            set
            {
                if (mNoCanc != value)
                {
                    this.RaiseNotifyPropertyChanging("NoCanc");
                    this.mNoCanc = value;
                    this.RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        /// <summary>
        /// A plain flag mapped to EtichettaCalendario; nothing in this class reads it.
        /// </summary>
        [DataMember]
        [Column(Name = "EtichettaCalendario")]
        public bool EtichettaCalendario
        {
            get { return this.mEtichettaCalendario; }
            set
            {
                if (mEtichettaCalendario != value)
                {
                    this.RaiseNotifyPropertyChanging("EtichettaCalendario");
                    this.mEtichettaCalendario = value;
                    this.RaiseNotifyPropertyChanged("EtichettaCalendario");
                }
            }
        }
        /// <summary>
        /// Exposed as Etichetta but mapped to the column CodEtichetta; unlike Descrizione it
        /// carries no Required.
        /// </summary>
        [DataMember]
        [Column(Name = "CodEtichetta")]
        public string Etichetta
        {
            get
            {
                return this.mEtichetta;
            }
            set
            {
                if (mEtichetta != value)
                {
                    this.RaiseNotifyPropertyChanging("Etichetta");
                    this.mEtichetta = value;
                    this.RaiseNotifyPropertyChanged("Etichetta");
                }
            }
        }

        /// <summary>
        /// Descrizione is marked Required, but the empty OnIsValid below adds no check for it.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get { return this.mDescrizione; }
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
        /// The property is Id while its field is mID; both notifications use the property name Id.
        /// </summary>
        [DataMember]
        [Column(Name = "Id")]
        public string Id
        {
            get
            {
                return this.mID;
            }
            set
            {
                if (mID != value)
                {
                    this.RaiseNotifyPropertyChanging("Id");
                    this.mID = value;
                    this.RaiseNotifyPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// An empty override, so the list passed in comes back unchanged.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        { }
    }
}
