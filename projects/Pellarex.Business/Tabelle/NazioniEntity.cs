/*
 * Holds one country record as a data-contract entity. Each stored field has a private backing
 * field and a property whose setter works only when the value actually changes: it calls
 * RaiseNotifyPropertyChanging, assigns, then calls RaiseNotifyPropertyChanged, so observers see
 * both sides of each real change and nothing for a repeated assignment. Column attributes tie most
 * properties to stored column names. The two Old properties and EseguiAggiornamentoAnagrafiche
 * travel only through the data contract, without a column. OnIsValid adds messages to a
 * caller-supplied list when the country code or the description is blank.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NazioniEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields for the mapped properties. The setters compare against these before
        /// notifying, so writing a field directly skips both notifications.
        /// </summary>
        private string mISO;
        private string mISO2;
        private string mNazione;
        private string mDescrizione;
        private bool mUME;
        private TipoNazione mTipoNazione;
        private bool mPredefinito;
        private bool mNoCanc;
        private bool mPaeseAFiscalitaAgevolata;
        private string mCodiceStatoEstero;

        /// <summary>
        /// Backing fields for the Old properties, which have no Column attribute. Nothing in this
        /// class fills them from the current values.
        /// </summary>
        private bool mOldPaeseFiscalitaAgevolata;
        private string mOldCodiceStatoEstero;

        public NazioniEntity()
        {
            
        }

        [DataMember]
        [Column(Name = "CodISO")]
        public string ISO
        {
            get { return mISO; }
            set
            {
                // String inequality here compares by value, so assigning an equal string, or null
                // over null, raises no notification.
                if (mISO != value)
                {
                    this.RaiseNotifyPropertyChanging("ISO");
                    mISO = value;
                    this.RaiseNotifyPropertyChanged("ISO");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodISO2")]
        public string ISO2
        {
            get { return mISO2; }
            set
            {
                if (mISO2 != value)
                {
                    this.RaiseNotifyPropertyChanging("ISO2");
                    mISO2 = value;
                    this.RaiseNotifyPropertyChanged("ISO2");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione
        {
            get { return mNazione; }
            set
            {
                if (mNazione != value)
                {
                    this.RaiseNotifyPropertyChanging("Nazione");
                    mNazione = value;
                    this.RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "FlagUME")]
        public bool UME
        {
            get { return mUME; }
            set
            {
                if (mUME != value)
                {
                    this.RaiseNotifyPropertyChanging("UME");
                    mUME = value;
                    this.RaiseNotifyPropertyChanged("UME");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoNazione")]
        public TipoNazione TipoNazione
        {
            get { return mTipoNazione; }
            set
            {
                // Enum values compare by their underlying value, so assigning the same TipoNazione
                // again is silent.
                if (mTipoNazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoNazione");
                    mTipoNazione = value;
                    this.RaiseNotifyPropertyChanged("TipoNazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    this.RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    this.RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        [DataMember]
        [Column(Name = "NoCanc")]
        public bool NoCanc
        {
            get { return mNoCanc; }
            set
            {
                if (mNoCanc != value)
                {
                    this.RaiseNotifyPropertyChanging("NoCanc");
                    mNoCanc = value;
                    this.RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }
        
        /// <summary>
        /// The property name differs from its column name PaeseBL; the mapping follows the
        /// attribute, not the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "PaeseBL")]
        public bool PaeseAFiscalitaAgevolata
        { 
            get { return mPaeseAFiscalitaAgevolata; }
            set
            {
                if (mPaeseAFiscalitaAgevolata != value)
                {
                    this.RaiseNotifyPropertyChanging("PaeseAFiscalitaAgevolata");
                    mPaeseAFiscalitaAgevolata = value;
                    this.RaiseNotifyPropertyChanged("PaeseAFiscalitaAgevolata");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "CodiceStatoEstero")]
        public string CodiceStatoEstero
        {
            get { return mCodiceStatoEstero; }
            set
            {
                if (mCodiceStatoEstero != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceStatoEstero");
                    mCodiceStatoEstero = value;
                    this.RaiseNotifyPropertyChanged("CodiceStatoEstero");
                }
            }
        }
        
        /// <summary>
        /// Independent of PaeseAFiscalitaAgevolata: setting that property does not touch this one,
        /// so keeping the old and current values paired is up to the caller.
        /// </summary>
        [DataMember]
        public bool OldPaeseFiscalitaAgevolata
        { 
            get { return mOldPaeseFiscalitaAgevolata; }
            set
            {
                if (mOldPaeseFiscalitaAgevolata != value)
                {
                    this.RaiseNotifyPropertyChanging("OldPaeseFiscalitaAgevolata");
                    mOldPaeseFiscalitaAgevolata = value;
                    this.RaiseNotifyPropertyChanged("OldPaeseFiscalitaAgevolata");
                }
            }
        }

        [DataMember]
        public string OldCodiceStatoEstero
        {
            get { return mOldCodiceStatoEstero; }
            set
            {
                if (mOldCodiceStatoEstero != value)
                {
                    this.RaiseNotifyPropertyChanging("OldCodiceStatoEstero");
                    mOldCodiceStatoEstero = value;
                    this.RaiseNotifyPropertyChanged("OldCodiceStatoEstero");
                }
            }
        }

        /// <summary>
        /// Auto-property, unlike the others: assigning it raises no change notifications, and it
        /// has no column mapping, only a data-contract member.
        /// </summary>
        [DataMember]
        public bool EseguiAggiornamentoAnagrafiche { get; set; }


        /// <summary>
        /// Appends to messageList instead of returning a result. An entity with both a blank code
        /// and a blank description yields two messages, code first.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // IsNullOrWhiteSpace treats null, empty and all-blank codes alike, so "  " fails the
            // same way as null.
            if (string.IsNullOrWhiteSpace(this.Nazione))
            {
                messageList.Add(new MessageItem("Inserire il codice Nazione", -1, "Nazione", MessageType.Error));
            }

            if (string.IsNullOrWhiteSpace(this.Descrizione))
            {
                // Unlike the Nazione check, no MessageType is passed here, so the type is whatever
                // this MessageItem overload uses. Descrizione is also marked Required on its
                // property.
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
        }
    } // end of Nazioni Entity
}
