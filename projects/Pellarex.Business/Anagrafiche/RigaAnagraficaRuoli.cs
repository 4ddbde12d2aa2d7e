/*
 * Describes one row attached to a processing register entry: a party with its denomination, type,
 * address, phone, email and notes. The row is identified by IdTrattamento, IdRiga, NrRiga and
 * IdAnagrafica. The register entry holds these rows in its RigheAnagraficaRuoli collection and
 * fills the descriptive fields through SetRigaTrattamento. Every property stores its value in a
 * private field and raises change notifications only when the value differs. The class is sealed.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaAnagraficaRuoli : AbstractUpdatableEntity
    {
        #region <Fields>

        /// <summary>
        /// These backing fields are written only through the setters. The four int fields start at
        /// 0 until a row is loaded or assigned.
        /// </summary>
        private int mIdTrattamento;
        private int mIdRiga;
        private int mNrRiga;
        private int mIdAnagrafica;
        private string mDenominazione;
        private string mTipologia;
        private string mIndirizzo;
        private string mTelefono;
        private string mEmail;
        private string mNote;

        #endregion</Fields>

        #region <Properties>
        /// <summary>
        /// IdTrattamento uses the same column name as the register entry's identifier and is the
        /// value that links the row to its entry.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTrattamento")]
        public int IdTrattamento
        {
            get { return mIdTrattamento; }
            set
            {
                // The setter, like every setter here, raises Changing, writes the field, then
                // raises Changed. It does nothing when the new value equals the current one, so
                // re-assigning the same id raises no notification.
                if (mIdTrattamento != value)
                {
                    RaiseNotifyPropertyChanging("IdTrattamento");
                    mIdTrattamento = value;
                    RaiseNotifyPropertyChanged("IdTrattamento");
                }
            }
        }

        /// <summary>
        /// IdRiga and NrRiga are two separate columns. SetRigaTrattamento changes neither of them.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        
        /// <summary>
        /// IdAnagrafica is an int column kept apart from the descriptive fields that
        /// SetRigaTrattamento copies.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        
        /// <summary>
        /// Denominazione is the first of the six fields that SetRigaTrattamento overwrites from a
        /// result object. The others are Tipologia, Indirizzo, Telefono, Email and Note.
        /// </summary>
        [DataMember]
        [Column(Name = "Denominazione")]
        public string Denominazione
        {
            get { return mDenominazione; }
            set
            {
                // String != compares contents, so copying an identical value from a result object
                // raises no notification.
                if (mDenominazione != value)
                {
                    RaiseNotifyPropertyChanging("Denominazione");
                    mDenominazione = value;
                    RaiseNotifyPropertyChanged("Denominazione");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Tipologia")]
        public string Tipologia
        {
            get { return mTipologia; }
            set
            {
                if (mTipologia != value)
                {
                    RaiseNotifyPropertyChanging("Tipologia");
                    mTipologia = value;
                    RaiseNotifyPropertyChanged("Tipologia");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return mIndirizzo; }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get { return mTelefono; }
            set
            {
                if (mTelefono != value)
                {
                    RaiseNotifyPropertyChanging("Telefono");
                    mTelefono = value;
                    RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }
        
        /// <summary>
        /// Email is a plain string, and nothing here checks its format.
        /// </summary>
        [DataMember]
        [Column(Name = "Email")]
        public string Email
        {
            get { return mEmail; }
            set
            {
                if (mEmail != value)
                {
                    RaiseNotifyPropertyChanging("Email");
                    mEmail = value;
                    RaiseNotifyPropertyChanged("Email");
                }
            }
        }
        
        /// <summary>
        /// This Note belongs to the row and is separate from the register entry's own Note
        /// property.
        /// </summary>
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
        #endregion
    }
}
