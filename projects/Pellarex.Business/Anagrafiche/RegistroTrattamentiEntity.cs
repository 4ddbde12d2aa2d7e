/*
 * Describes one entry of a register of processing activities: purpose, office, data subjects,
 * category of data, recipients, security measures, terms, legal basis, transfers and notes. It
 * also holds a list of RigaAnagraficaRuoli rows. Every scalar property keeps its value in a
 * private field and raises change notifications through the base class. Validation requires at
 * least one row, and SetRigaTrattamento fills a row from a result object. The row collection has
 * no Column attribute, so it is only serialized with the entity and is not bound to a column.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RegistroTrattamentiEntity : AbstractCardEntity
    {
        #region <Fields>

        /// <summary>
        /// These backing fields are written only through the property setters, so every change
        /// passes through the notification calls.
        /// </summary>
        private int mIdTrattamento;
        private string mTrattamento;
        private string mFinalita;
        private string mUfficio;
        private string mCategorieInteressati;
        private TipoCategorieDati mCategorieDati;
        private string mDestinatari;
        private string mMisureSicurezza;
        private string mTerminiTrattamento;
        private string mBaseGiuridica;
        private string mTrasferimentoDati;
        private DateTime mDataAggiornamento;
        private string mNote;

        #endregion</Fields>

        #region <Properties>
        /// <summary>
        /// IdTrattamento is the identifier that RigaAnagraficaRuoli rows repeat in their own
        /// IdTrattamento column.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTrattamento")]
        public int IdTrattamento
        {
            get { return mIdTrattamento; }
            // The setter, like every setter in this class, raises the notifications only when the
            // value really changes. Changing is raised before the field is written and Changed
            // after it. For example, assigning 5 while the value is already 5 raises neither
            // notification.
            set
            {
                if (mIdTrattamento != value)
                {
                    RaiseNotifyPropertyChanging("IdTrattamento");
                    mIdTrattamento = value;
                    RaiseNotifyPropertyChanged("IdTrattamento");
                }
            }
        }
        
        /// <summary>
        /// Trattamento is the only property here marked Required.
        /// </summary>
        [DataMember]
        [Column(Name = "Trattamento")]
        [Required()]
        public string Trattamento
        {
            get { return mTrattamento; }
            set
            {
                // The != operator compares string contents, so assigning an equal string from
                // another instance raises no notification. A change from null to an empty string
                // does count as a change.
                if (mTrattamento != value)
                {
                    RaiseNotifyPropertyChanging("Trattamento");
                    mTrattamento = value;
                    RaiseNotifyPropertyChanged("Trattamento");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Finalita")]
        public string Finalita
        {
            get { return mFinalita; }
            set
            {
                if (mFinalita != value)
                {
                    RaiseNotifyPropertyChanging("Finalita");
                    mFinalita = value;
                    RaiseNotifyPropertyChanged("Finalita");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Ufficio")]
        public string Ufficio
        {
            get { return mUfficio; }
            set
            {
                if (mUfficio != value)
                {
                    RaiseNotifyPropertyChanging("Ufficio");
                    mUfficio = value;
                    RaiseNotifyPropertyChanged("Ufficio");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "CategorieInteressati")]
        public string CategorieInteressati
        {
            get { return mCategorieInteressati; }
            set
            {
                if (mCategorieInteressati != value)
                {
                    RaiseNotifyPropertyChanging("CategorieInteressati");
                    mCategorieInteressati = value;
                    RaiseNotifyPropertyChanged("CategorieInteressati");
                }
            }
        }
        
        /// <summary>
        /// CategorieDati is typed as the TipoCategorieDati enum and not as a string, so it starts
        /// at the enum's zero value.
        /// </summary>
        [DataMember]
        [Column(Name = "CategorieDati")]
        public TipoCategorieDati CategorieDati
        {
            get { return mCategorieDati; }
            set
            {
                if (mCategorieDati != value)
                {
                    RaiseNotifyPropertyChanging("CategorieDati");
                    mCategorieDati = value;
                    RaiseNotifyPropertyChanged("CategorieDati");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Destinatari")]
        public string Destinatari
        {
            get { return mDestinatari; }
            set
            {
                if (mDestinatari != value)
                {
                    RaiseNotifyPropertyChanging("Destinatari");
                    mDestinatari = value;
                    RaiseNotifyPropertyChanged("Destinatari");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "MisureSicurezza")]
        public string MisureSicurezza
        {
            get { return mMisureSicurezza; }
            set
            {
                if (mMisureSicurezza != value)
                {
                    RaiseNotifyPropertyChanging("MisureSicurezza");
                    mMisureSicurezza = value;
                    RaiseNotifyPropertyChanged("MisureSicurezza");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "TerminiTrattamento")]
        public string TerminiTrattamento
        {
            get { return mTerminiTrattamento; }
            set
            {
                if (mTerminiTrattamento != value)
                {
                    RaiseNotifyPropertyChanging("TerminiTrattamento");
                    mTerminiTrattamento = value;
                    RaiseNotifyPropertyChanged("TerminiTrattamento");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "BaseGiuridica")]
        public string BaseGiuridica
        {
            get { return mBaseGiuridica; }
            set
            {
                if (mBaseGiuridica != value)
                {
                    RaiseNotifyPropertyChanging("BaseGiuridica");
                    mBaseGiuridica = value;
                    RaiseNotifyPropertyChanged("BaseGiuridica");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "TrasferimentoDati")]
        public string TrasferimentoDati
        {
            get { return mTrasferimentoDati; }
            set
            {
                if (mTrasferimentoDati != value)
                {
                    RaiseNotifyPropertyChanging("TrasferimentoDati");
                    mTrasferimentoDati = value;
                    RaiseNotifyPropertyChanged("TrasferimentoDati");
                }
            }
        }
        
        /// <summary>
        /// DataAggiornamento is marked NoTemplate and has a DynamicDate attribute whose default is
        /// AppDate.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [Column(Name = "DataAggiornamento")]
        public DateTime DataAggiornamento
        {
            get { return mDataAggiornamento; }
            set
            {
                // DateTime inequality compares ticks only, so two dates that differ only in
                // DateTimeKind are treated as equal and raise no notification.
                if (mDataAggiornamento != value)
                {
                    RaiseNotifyPropertyChanging("DataAggiornamento");
                    mDataAggiornamento = value;
                    RaiseNotifyPropertyChanged("DataAggiornamento");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return mNote; }
            set
            {
                if (mNote != value)
                {
                    RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    RaiseNotifyPropertyChanged("Note");
                }
            }
        }
        
        /// <summary>
        /// The row collection is an auto-property with no backing field and no notification. It is
        /// null until something assigns it, and OnIsValid needs it to be set.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaAnagraficaRuoli> RigheAnagraficaRuoli { get; set; }
        #endregion

        #region <Methods>
        /// <summary>
        /// Validation adds a message when the row collection is empty. A register entry with no
        /// rows therefore collects the message "Inserire almeno una riga", tagged with -1. Rows are
        /// not checked one by one here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Count is read directly, so a null collection throws a NullReferenceException here
            // instead of producing a message.
            if (this.RigheAnagraficaRuoli.Count == 0)
            {
                messageList.Add(new EstroAF.MessageItem("Inserire almeno una riga", -1));
            }
        }

        /// <summary>
        /// Copies the six descriptive fields from a RigaAnagraficaRuoliResult onto an existing row.
        /// It leaves IdTrattamento, IdRiga, NrRiga and IdAnagrafica untouched, so the row keeps its
        /// place and links. Each assignment goes through the row's setter, so only fields whose
        /// values differ raise notifications. A null riga or rigaResult throws on the first line.
        /// </summary>
        public void SetRigaTrattamento(RigaAnagraficaRuoli riga, RigaAnagraficaRuoliResult rigaResult)
        {
            riga.Denominazione = rigaResult.Denominazione;
            riga.Email = rigaResult.Email;
            riga.Indirizzo = rigaResult.Indirizzo;
            riga.Note = rigaResult.Note;
            riga.Telefono = rigaResult.Telefono;
            riga.Tipologia = rigaResult.Tipologia;
        }
        #endregion
    }
}
