/*
 * Describes one deposit as a serializable entity derived from AbstractCardEntity that raises
 * change notifications. It holds address text, flags for locations, lots and serial numbers, a
 * coordinate count and two enum classifications. Each setter writes its private field only when
 * the value changes, with the write placed between the changing and the changed notifications.
 * OnIsValid ties several properties together: Fiscale constrains Magazzino and Tipologia, and
 * GestisceUbicazioni makes NumeroCoordinate mandatory. The checks read only current property
 * values, so they reflect whatever was last assigned.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class DepositiEntity : AbstractCardEntity
    {
        #region Private Variables
        /// <summary>
        /// Turning this flag on makes a zero NumeroCoordinate fail validation.
        /// </summary>
        private Boolean mGestisceUbicazioni;
        private Boolean mUbicazioniFacoltative;
        private String mCap;
        private String mCitta;
        private String mDeposito;
        private String mMagazzino;
        private String mNazione;
        private String mDescrizione;
        private Boolean mFiscale;
        private String mIndirizzo;
        private Boolean mGestisceLotti;
        private Boolean mGestisceMatricole;
        /// <summary>
        /// Starts at 0, so a new instance with GestisceUbicazioni set to true fails validation
        /// until a count is assigned.
        /// </summary>
        private Int16 mNumeroCoordinate;
        private Boolean mPredefinito;
        private String mProvincia;
        /// <summary>
        /// Two validation rules read this value. Its initial value is the zero value of
        /// TipoDeposito.
        /// </summary>
        private TipoDeposito mTipologia;
        private Boolean mNoCanc;
        private TipoDepositoQualita mTipologiaDepositoQualita;
        #endregion Private Variables
        #region Methods

        /// <summary>
        /// Runs four independent rules, and each appends at most one message, so one call can
        /// report several problems. For example, Fiscale true, Magazzino " ", Tipologia ContoTerzi
        /// and GestisceUbicazioni false give two messages: one tagged Magazzino and one tagged
        /// TipoDeposito.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

            // A blank or whitespace Magazzino counts as missing, just like null. A deposit with
            // Fiscale false skips this rule entirely.
            if (this.Fiscale && String.IsNullOrWhiteSpace(this.Magazzino))
                messageList.Add(new MessageItem("Il deposito è stato definito fiscale, è necessario inserire il magazzino di appartenenza", -1, "Magazzino"));

            // This message and the next one are tagged with the string TipoDeposito, while the
            // value they check lives in the property Tipologia. Code that maps messages back to
            // fields must match that tag.
            if (this.Fiscale && this.Tipologia == TipoDeposito.ContoTerzi)
                messageList.Add(new MessageItem("Il deposito è stato definito fiscale, è necessario inserire un Tipo Deposito diverso da Conto Terzi", -1, "TipoDeposito"));
            
            // Applies whatever Fiscale holds. A fiscal deposit with Tipologia Nessuno gets only
            // this message from the two Tipologia rules, because Nessuno is not ContoTerzi.
            if (this.Tipologia == TipoDeposito.Nessuno)
                messageList.Add(new MessageItem("Inserire un Tipo Deposito diverso da nessuno", -1, "TipoDeposito"));

            // Only an exact zero fails here, so any other Int16 value, negative included, passes.
            // UbicazioniFacoltative is not read by any rule.
            if (this.GestisceUbicazioni && this.NumeroCoordinate == 0)
                messageList.Add(new MessageItem("Inserire il numero di coordinate", -1, "NumeroCoordinate"));

        }


        #endregion Methods

        [DataMember()]
        [ColumnAttribute(Name = "GestisceUbicazioni")]
        public Boolean GestisceUbicazioni
        {
            get { return mGestisceUbicazioni; }
            set
            {
                // Assigning the value already stored raises neither notification, so repeated
                // identical assignments produce no change events.
                if (mGestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("GestisceUbicazioni");
                    mGestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("GestisceUbicazioni");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "UbicazioniFacoltative")]
        public Boolean UbicazioniFacoltative
        {
            get { return mUbicazioniFacoltative; }
            set
            {
                if (mUbicazioniFacoltative != value)
                {
                    RaiseNotifyPropertyChanging("UbicazioniFacoltative");
                    mUbicazioniFacoltative = value;
                    RaiseNotifyPropertyChanged("UbicazioniFacoltative");
                }
            }
        }
        /// <summary>
        /// Cap, Citta, Indirizzo, Provincia and Nazione are free text, and no rule in OnIsValid
        /// checks them.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "Cap")]
        public String Cap
        {
            get { return mCap; }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging("Cap");
                    mCap = value;
                    RaiseNotifyPropertyChanged("Cap");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "Citta")]
        public String Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }
        /// <summary>
        /// The property Deposito is stored under the column name CodDep. No rule in OnIsValid
        /// checks it.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "CodDep")]
        public String Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// The column name is CodMag. OnIsValid makes this value mandatory only when Fiscale is
        /// true.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "CodMag")]
        public String Magazzino
        {
            get { return mMagazzino; }
            set
            {
                if (mMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("Magazzino");
                    mMagazzino = value;
                    RaiseNotifyPropertyChanged("Magazzino");
                }
            }
        }
        /// <summary>
        /// The column name CodNazione differs from the property name Nazione.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "CodNazione")]
        public String Nazione
        {
            get { return mNazione; }
            set
            {
                if (mNazione != value)
                {
                    RaiseNotifyPropertyChanging("Nazione");
                    mNazione = value;
                    RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }
        /// <summary>
        /// This is the only property in this class marked with RequiredAttribute. OnIsValid does
        /// not check it itself.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "Descrizione")]
        [RequiredAttribute(Title = "Descrizione")]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Drives two rules in OnIsValid: it makes Magazzino mandatory and rejects a Tipologia of
        /// ContoTerzi.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "Fiscale")]
        public Boolean Fiscale
        {
            get { return mFiscale; }
            set
            {
                if (mFiscale != value)
                {
                    RaiseNotifyPropertyChanging("Fiscale");
                    mFiscale = value;
                    RaiseNotifyPropertyChanged("Fiscale");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "Indirizzo")]
        public String Indirizzo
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
        /// <summary>
        /// The property name GestisceLotti differs from its column name, Lotto.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "Lotto")]
        public Boolean GestisceLotti
        {
            get { return mGestisceLotti; }
            set
            {
                if (mGestisceLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestisceLotti");
                    mGestisceLotti = value;
                    RaiseNotifyPropertyChanged("GestisceLotti");
                }
            }
        }
        /// <summary>
        /// The property name GestisceMatricole differs from its column name, Matricola.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "Matricola")]
        public Boolean GestisceMatricole
        {
            get { return mGestisceMatricole; }
            set
            {
                if (mGestisceMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestisceMatricole");
                    mGestisceMatricole = value;
                    RaiseNotifyPropertyChanged("GestisceMatricole");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "NumeroCoordinate")]
        public Int16 NumeroCoordinate
        {
            get { return mNumeroCoordinate; }
            set
            {
                // Int16 values compare numerically. Setting 0 on a new instance matches the
                // initial value and raises nothing.
                if (mNumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("NumeroCoordinate");
                    mNumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("NumeroCoordinate");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "Predefinito")]
        public Boolean Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "Provincia")]
        public String Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }
        /// <summary>
        /// The enum comparison in the setter uses the underlying value. OnIsValid reads this
        /// property in two rules.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "Tipologia")]
        public TipoDeposito Tipologia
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
        [DataMember()]
        [ColumnAttribute(Name = "NoCanc")]
        public Boolean NoCanc
        {
            get { return mNoCanc; }
            set
            {
                if (mNoCanc != value)
                {
                    RaiseNotifyPropertyChanging("NoCanc");
                    mNoCanc = value;
                    RaiseNotifyPropertyChanged("NoCanc");
                }
            }
        }

        /// <summary>
        /// This is a separate classification from Tipologia, typed by TipoDepositoQualita. No rule
        /// in OnIsValid reads it.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "TipologiaDepositoQualita")]
        public TipoDepositoQualita TipologiaDepositoQualita
        {
            get { return mTipologiaDepositoQualita; }
            set
            {
                if (mTipologiaDepositoQualita != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaDepositoQualita");
                    mTipologiaDepositoQualita = value;
                    RaiseNotifyPropertyChanged("TipologiaDepositoQualita");
                }
            }
        }
    }
}
