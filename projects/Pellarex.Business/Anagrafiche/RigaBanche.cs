/*
 * Holds one bank-account row of an anagrafica record as a data-contract entity whose properties
 * map to named columns. Each property wraps a private field. Its setter compares the incoming
 * value with the stored one and, only when they differ, raises the inherited changing
 * notification, stores the value, then raises the changed notification, always passing the
 * property name. No property reads or updates another, so the IBAN pieces, ABI, CAB, account
 * number and country fields are kept consistent only by whoever fills them.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The data contract namespace is part of the serialized identity, so peers exchanging this
    /// type must use the same value, and changing it breaks their compatibility.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaBanche : AbstractUpdatableEntity
    {
        #region Private Members

        /// <summary>
        /// The full IBAN is stored apart from its country code, check digits, CIN, ABI, CAB and
        /// account number fields below, and nothing here splits it into them or rebuilds it from
        /// them.
        /// </summary>
        private string mIban;
        /// <summary>
        /// A plain flag on this row only; nothing in this class clears it on other rows, so more
        /// than one row can end up marked as default.
        /// </summary>
        private bool mBancaDefault;
        private string mAbi;
        private string mAgenzia;
        private string mCab;
        private string mCap;
        private string mCheckDigitIBAN;
        private string mCircuitoBancario;
        private string mCitta;
        private string mCodiceCIN;
        private string mCodicePaeseIBAN;
        private string mNazione;
        private string mDescrizioneNazione;
        private string mDescrizione;
        /// <summary>
        /// Both ids stay 0 until set, since the empty constructor initializes nothing.
        /// </summary>
        private Int32 mIdAnagrafica;
        private Int32 mIdBanca;
        private string mIndirizzo;
        private string mNumeroCc;
        private string mProvincia;
        private string mCodiceSwift;

        #endregion

        #region Constructor

        public RigaBanche()
        {

        }

        #endregion
        #region Public Properties

        [DataMember]
        [Column(Name = "Iban")]
        public string Iban
        {
            get { return mIban; }
            // String != compares contents, so assigning an equal string raises nothing, while null
            // and "" count as different and assigning "" over null raises both notifications.
            set
            {
                if (mIban != value)
                {
                    // Changing is raised while the old value is still in the field and changed
                    // only after the store, so listeners can read the before and after values;
                    // keep this order if the setter is edited.
                    RaiseNotifyPropertyChanging("Iban");
                    mIban = value;
                    RaiseNotifyPropertyChanged("Iban");
                }
            }
        }

        [DataMember]
        [Column(Name = "BancaDefault")]
        public bool BancaDefault
        {
            get { return mBancaDefault; }
            set
            {
                if (mBancaDefault != value)
                {
                    RaiseNotifyPropertyChanging("BancaDefault");
                    mBancaDefault = value;
                    RaiseNotifyPropertyChanged("BancaDefault");
                }
            }
        }

        [DataMember]
        [Column(Name = "Abi")]
        [StringLen(5)]
        public string Abi
        {
            get { return mAbi; }
            set
            {
                if (mAbi != value)
                {
                    RaiseNotifyPropertyChanging("Abi");
                    mAbi = value;
                    RaiseNotifyPropertyChanged("Abi");
                }
            }
        }

        [DataMember]
        [Column(Name = "Agenzia")]
        public string Agenzia
        {
            get { return mAgenzia; }
            set
            {
                if (mAgenzia != value)
                {
                    RaiseNotifyPropertyChanging("Agenzia");
                    mAgenzia = value;
                    RaiseNotifyPropertyChanged("Agenzia");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cab")]
        [StringLen(5)]
        public string Cab
        {
            get { return mCab; }
            set
            {
                if (mCab != value)
                {
                    RaiseNotifyPropertyChanging("Cab");
                    mCab = value;
                    RaiseNotifyPropertyChanged("Cab");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cap")]
        public string Cap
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

        [DataMember]
        [Column(Name = "CheckDigitIBAN")]
        [StringLen(2)]
        public string CheckDigitIBAN
        {
            get { return mCheckDigitIBAN; }
            set
            {
                if (mCheckDigitIBAN != value)
                {
                    RaiseNotifyPropertyChanging("CheckDigitIBAN");
                    mCheckDigitIBAN = value;
                    RaiseNotifyPropertyChanged("CheckDigitIBAN");
                }
            }
        }

        [DataMember]
        [Column(Name = "CircuitoBancario")]
        public string CircuitoBancario
        {
            get { return mCircuitoBancario; }
            set
            {
                if (mCircuitoBancario != value)
                {
                    RaiseNotifyPropertyChanging("CircuitoBancario");
                    mCircuitoBancario = value;
                    RaiseNotifyPropertyChanged("CircuitoBancario");
                }
            }
        }

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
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

        [DataMember]
        [Column(Name = "CodiceCIN")]
        [StringLen(1)]
        public string CodiceCIN
        {
            get { return mCodiceCIN; }
            set
            {
                if (mCodiceCIN != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCIN");
                    mCodiceCIN = value;
                    RaiseNotifyPropertyChanged("CodiceCIN");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodicePaeseIBAN")]
        [StringLen(2)]
        public string CodicePaeseIBAN
        {
            get { return mCodicePaeseIBAN; }
            set
            {
                if (mCodicePaeseIBAN != value)
                {
                    RaiseNotifyPropertyChanging("CodicePaeseIBAN");
                    mCodicePaeseIBAN = value;
                    RaiseNotifyPropertyChanged("CodicePaeseIBAN");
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
                    RaiseNotifyPropertyChanging("Nazione");
                    mNazione = value;
                    RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }

        /// <summary>
        /// Stored independently of Nazione: setting Nazione leaves this description as it was until
        /// it is set explicitly.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneNazione")]
        public string DescrizioneNazione
        {
            get { return mDescrizioneNazione; }
            set
            {
                if (mDescrizioneNazione != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneNazione");
                    mDescrizioneNazione = value;
                    RaiseNotifyPropertyChanged("DescrizioneNazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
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
        /// Int32 comparison: assigning the same id again raises nothing, so setting 0 on a new row
        /// also raises nothing, because 0 is already the default.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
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

        [DataMember]
        [Column(Name = "IdBanca")]
        public Int32 IdBanca
        {
            get { return mIdBanca; }
            set
            {
                if (mIdBanca != value)
                {
                    RaiseNotifyPropertyChanging("IdBanca");
                    mIdBanca = value;
                    RaiseNotifyPropertyChanged("IdBanca");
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
        [Column(Name = "NumeroCc")]
        [StringLen(15)]
        public string NumeroCc
        {
            get { return mNumeroCc; }
            set
            {
                if (mNumeroCc != value)
                {
                    RaiseNotifyPropertyChanging("NumeroCc");
                    mNumeroCc = value;
                    RaiseNotifyPropertyChanged("NumeroCc");
                }
            }
        }

        [DataMember]
        [Column(Name = "Provincia")]
        [StringLen(3)]
        public string Provincia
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

        [DataMember]
        [Column(Name = "CodiceSwift")]
        [StringLen(11)]
        public string CodiceSwift
        {
            get { return mCodiceSwift; }
            set
            {
                if (mCodiceSwift != value)
                {
                    RaiseNotifyPropertyChanging("CodiceSwift");
                    mCodiceSwift = value;
                    RaiseNotifyPropertyChanged("CodiceSwift");
                }
            }
        }

        #endregion
    }
}
