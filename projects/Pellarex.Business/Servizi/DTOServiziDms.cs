/*
 * Declares a wizard entity with a DataInizio/DataFine pair and Esito and EsitoNegativo tables over
 * the states Filtri and Esito. It also declares two row types and DMSDocFullTextSearchItem, which
 * pairs an int IdDoc with a string Valore. Each property setter raises changing, writes the field,
 * then raises changed, and does so only when the new value differs from the stored one. The row
 * types are AbstractTempTableItem subclasses whose Column names match their property names. The
 * negative row adds IdErrore, Errore and a MessageType TipoErrore to IdMessaggio and Messaggio.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AggiornaPregressoDMSEntity : AbstractWizardEntity
    {
        public AggiornaPregressoDMSEntity()
        {
        }

        /// <summary>
        /// Adds no checks of its own: the override only forwards to the base, and nothing in this
        /// class compares DataInizio with DataFine.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
        private DateTime mDataInizio;
        [DataMember]
        public DateTime DataInizio
        {
            get { return mDataInizio; }
            set
            {
                // DateTime comparison uses ticks only. A new instance holds DateTime.MinValue, so
                // assigning MinValue raises nothing.
                if (mDataInizio != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    this.RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }
        private DateTime mDataFine;
        [DataMember]
        public DateTime DataFine
        {
            get { return mDataFine; }
            set
            {
                if (mDataFine != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    this.RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }

        private TempTable mEsito;
        [DataMember]
        public TempTable Esito
        {
            get { return mEsito; }
            set
            {
                // Compared with !=, which is a reference check unless TempTable overloads it;
                // editing the current table's contents does not pass through here.
                if (mEsito != value)
                {
                    this.RaiseNotifyPropertyChanging("Esito");
                    mEsito = value;
                    this.RaiseNotifyPropertyChanged("Esito");
                }
            }
        }

        private TempTable1N mEsitoNegativo;
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }


        /// <summary>
        /// Returns a fresh list on every call, with Filtri before Esito.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetEntityStates()
        {
            return new List<string> { "Filtri", "Esito" };
        }

      
    }
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoAggiornamentoMetadati : AbstractTempTableItem
    {
        private int mIdMessaggio;
        [DataMember]
        [Column(Name = "IdMessaggio")]
        public int IdMessaggio
        {
            get { return mIdMessaggio; }
            set
            {
                if (mIdMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMessaggio");
                    mIdMessaggio = value;
                    this.RaiseNotifyPropertyChanged("IdMessaggio");
                }
            }
        }
        private string mMessaggio;
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                // String contents are compared, so an equal string raises nothing, while switching
                // between null and an empty string does notify.
                if (mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }
    /// <summary>
    /// Has the same IdMessaggio and Messaggio members as RigaEsitoAggiornamentoMetadati plus three
    /// error members. It does not derive from that type, so neither can stand in for the other.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoNegativoAggiornamentoMetadati : AbstractTempTableItem
    {
        private int mIdMessaggio;
        [DataMember]
        [Column(Name = "IdMessaggio")]
        public int IdMessaggio
        {
            get { return mIdMessaggio; }
            set
            {
                if (mIdMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMessaggio");
                    mIdMessaggio = value;
                    this.RaiseNotifyPropertyChanged("IdMessaggio");
                }
            }
        }
        private int mIdErrore;
        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            set
            {
                if (mIdErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    this.RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }
        private string mErrore;
        [DataMember]
        [Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }
            set
            {
                if (mErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    this.RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        /// <summary>
        /// TipoErrore here is the MessageType enum, while the PregressoAnalitica error row stores
        /// TipoErrore as a short.
        /// </summary>
        private MessageType mTipoErrore;
        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                // The enum is compared by underlying value; a new row holds the zero member, so
                // assigning it raises nothing.
                if (mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
        private string mMessaggio;
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                if (mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }
    /// <summary>
    /// Derives from AbstractParamEntity rather than AbstractTempTableItem. Its only constructor
    /// takes two arguments, so it cannot be created without an id and a value.
    /// </summary>
    public class DMSDocFullTextSearchItem : AbstractParamEntity
    {
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        private string mValore;
        [DataMember]
        [Column(Name = "Valore")]
        public string Valore
        {
            get { return mValore; }
            set
            {
                if (mValore != value)
                {
                    this.RaiseNotifyPropertyChanging("Valore");
                    mValore = value;
                    this.RaiseNotifyPropertyChanged("Valore");
                }
            }
        }

        /// <summary>
        /// Assigns through the setters, so notifications fire from inside the constructor, but only
        /// for changed values. For example, new DMSDocFullTextSearchItem(0, "x") raises none for
        /// IdDoc, because the field already holds 0, and raises both for Valore. Passing null as
        /// value raises none for Valore.
        /// </summary>
        public DMSDocFullTextSearchItem(int idDoc, string value)
        {
            IdDoc = idDoc;
            Valore = value;
        }

    }

	
}
