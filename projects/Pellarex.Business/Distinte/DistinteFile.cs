/*
 * Holds one flat row of values (ids, short codes, amounts, dates, names and bank codes) as a
 * temp-table item, with each public property exposed as a data-contract member and mapped to a
 * named column. Every property is backed by a private field and follows one setter pattern:
 * compare the incoming value with the stored one, and only when they differ raise the changing
 * notification, assign, then raise the changed notification. No property derives its value from
 * another or checks its input, so callers must keep related values consistent themselves.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    /// <summary>
    /// The DataContract namespace is part of the serialized contract, so data must carry this same
    /// namespace to be read back into this type; changing it changes the contract.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class DistinteFile : AbstractTempTableItem
    {
        #region Campi temporanei valido durante istanza logica
        /// <summary>
        /// Fields start at their CLR defaults (zero for numbers, DateTime.MinValue for dates, null
        /// for strings) until a setter assigns them, and the getters return those defaults as they
        /// are.
        /// </summary>
        private short mNrRata;
        private short mStatoEffetti;
        private short mTipoRata;
        private short mIdTipologiaPagamento;
        private Int32 mIdScadenza;
        private Int32 mIdDistinta;
        private Int32 mIdAnagrafica;
        private int mIdBancaCliente;
        private int mIdBancaDitta;
        private decimal mDareVB;
        private decimal mAvereVB;
        private decimal mSaldoVB;
        private DateTime mDataScadenza;
        private DateTime mDataDoc;
        private string mRagioneSociale;
        private string mPartita;
        private string mCodiceCup;
        private string mCodiceCig;
        private string mAnnotazioni;
        private string mNumeroDocumento;
        private string mBancaDitta;
        private string mBancaCliente;
        private string mCircuitoBancario;
        private string mAbi;
        private string mCab;
        #endregion

        #region Proprietà 

        /// <summary>
        /// Campi temporanei valido durante istanza logica
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public short NrRata
        {
            get { return mNrRata; }
            // Deserialization writes DataMember properties through their setters, so a value read
            // back that differs from the field's default raises the same notifications as a normal
            // assignment.
            set
            {
                // The equality check makes repeated assignment silent: setting NrRata to 3 twice
                // raises one changing/changed pair, on the first call only.
                if (mNrRata != value)
                {
                    // Changing is raised before the field is written, so a listener still reads
                    // the old value; changed is raised after, when the getter already returns the
                    // new one.
                    RaiseNotifyPropertyChanging("NrRata");
                    mNrRata = value;
                    RaiseNotifyPropertyChanged("NrRata");
                }
            }
        }

        [DataMember]
        [Column(Name = "StatoEffetti")]
        public short StatoEffetti
        {
            get { return mStatoEffetti; }
            set
            {
                if (mStatoEffetti != value)
                {
                    RaiseNotifyPropertyChanging("StatoEffetti");
                    mStatoEffetti = value;
                    RaiseNotifyPropertyChanged("StatoEffetti");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRata")]
        public short TipoRata
        {
            get { return mTipoRata; }
            set
            {
                if (mTipoRata != value)
                {
                    RaiseNotifyPropertyChanging("TipoRata");
                    mTipoRata = value;
                    RaiseNotifyPropertyChanged("TipoRata");
                }
            }
        }

        /// <summary>
        /// Stored as short, like NrRata, StatoEffetti and TipoRata, so values coming from int
        /// sources need an explicit cast and must fit in -32768 to 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public short IdTipologiaPagamento
        {
            get { return mIdTipologiaPagamento; }
            set
            {
                if (mIdTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("IdTipologiaPagamento");
                    mIdTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("IdTipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// Int32 and int are the same type, so IdScadenza, IdDistinta and IdAnagrafica behave
        /// exactly like the int-typed bank ids below.
        /// </summary>
        [DataMember]
        [Column(Name = "IdScadenza")]
        public Int32 IdScadenza
        {
            get { return mIdScadenza; }
            set
            {
                if (mIdScadenza != value)
                {
                    RaiseNotifyPropertyChanging("IdScadenza");
                    mIdScadenza = value;
                    RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDistinta")]
        public Int32 IdDistinta
        {
            get { return mIdDistinta; }
            set
            {
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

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

        /// <summary>
        /// The numeric bank id and the bank name in BancaCliente are independent properties;
        /// setting one never updates the other, so both must be assigned when the bank changes.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBancaCliente")]
        public int IdBancaCliente
        {
            get { return mIdBancaCliente; }
            set
            {
                if (mIdBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("IdBancaCliente");
                    mIdBancaCliente = value;
                    RaiseNotifyPropertyChanged("IdBancaCliente");
                }
            }
        }


        /// <summary>
        /// As with the customer bank, IdBancaDitta and BancaDitta are kept apart and neither setter
        /// touches the other.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBancaDitta")]
        public int IdBancaDitta
        {
            get { return mIdBancaDitta; }
            set
            {
                if (mIdBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("IdBancaDitta");
                    mIdBancaDitta = value;
                    RaiseNotifyPropertyChanged("IdBancaDitta");
                }
            }
        }

        /// <summary>
        /// Decimal inequality compares numeric value, not scale: with 1.0 stored, assigning 1.00
        /// counts as equal, raises nothing and keeps 1.0 with its original scale.
        /// </summary>
        [DataMember]
        [Column(Name = "DareVB")]
        public decimal DareVB
        {
            get { return mDareVB; }
            set
            {
                if (mDareVB != value)
                {
                    RaiseNotifyPropertyChanging("DareVB");
                    mDareVB = value;
                    RaiseNotifyPropertyChanged("DareVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "AvereVB")]
        public decimal AvereVB
        {
            get { return mAvereVB; }
            set
            {
                if (mAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("AvereVB");
                    mAvereVB = value;
                    RaiseNotifyPropertyChanged("AvereVB");
                }
            }
        }

        /// <summary>
        /// SaldoVB is stored on its own; setting DareVB or AvereVB never recomputes it, so a writer
        /// that changes either amount must also set the balance.
        /// </summary>
        [DataMember]
        [Column(Name = "SaldoVB")]
        public decimal SaldoVB
        {
            get { return mSaldoVB; }
            set
            {
                if (mSaldoVB != value)
                {
                    RaiseNotifyPropertyChanging("SaldoVB");
                    mSaldoVB = value;
                    RaiseNotifyPropertyChanged("SaldoVB");
                }
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only and ignores Kind, so assigning the same instant
        /// with a different Kind counts as no change and the old Kind is kept.
        /// </summary>
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return mDataScadenza; }
            set
            {
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        /// <summary>
        /// Unassigned, DataDoc and DataScadenza read DateTime.MinValue rather than null, since
        /// DateTime is a value type.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDoc
        {
            get { return mDataDoc; }
            set
            {
                if (mDataDoc != value)
                {
                    RaiseNotifyPropertyChanging("DataDoc");
                    mDataDoc = value;
                    RaiseNotifyPropertyChanged("DataDoc");
                }
            }
        }


        /// <summary>
        /// String inequality compares contents, so a new instance with equal text is no change;
        /// null and the empty string are different, so moving between them raises both
        /// notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodiceCup")]
        public string CodiceCup
        {
            get { return mCodiceCup; }
            set
            {
                if (mCodiceCup != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCup");
                    mCodiceCup = value;
                    RaiseNotifyPropertyChanged("CodiceCup");
                }
            }
        }


        [DataMember]
        [Column(Name = "CodiceCig")]
        public string CodiceCig
        {
            get { return mCodiceCig; }
            set
            {
                if (mCodiceCig != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCig");
                    mCodiceCig = value;
                    RaiseNotifyPropertyChanged("CodiceCig");
                }
            }
        }

        [DataMember]
        [Column(Name = "Annotazioni")]
        public string Annotazioni
        {
            get { return mAnnotazioni; }
            set
            {
                if (mAnnotazioni != value)
                {
                    RaiseNotifyPropertyChanging("Annotazioni");
                    mAnnotazioni = value;
                    RaiseNotifyPropertyChanged("Annotazioni");
                }
            }
        }


        /// <summary>
        /// Kept as a string, so leading zeros and non-digit characters survive: "0042" and "42" are
        /// different values here.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }


        [DataMember]
        [Column(Name = "BancaDitta")]
        public string BancaDitta
        {
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }


        [DataMember]
        [Column(Name = "BancaCliente")]
        public string BancaCliente
        {
            get { return mBancaCliente; }
            set
            {
                if (mBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("BancaCliente");
                    mBancaCliente = value;
                    RaiseNotifyPropertyChanged("BancaCliente");
                }
            }
        }

        /// <summary>
        /// The setter stores the text as given, with no trimming, case change or validation.
        /// </summary>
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

        /// <summary>
        /// Abi and Cab are strings, so any leading zeros in the codes are kept; the setters pad,
        /// trim and length-check nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "Abi")]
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
        [Column(Name = "Cab")]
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
        #endregion

        #region Costruttori 
        #endregion

    }
}
