/*
 * Stores one row of a temporary table of items with priority, document, row, dates, quantities,
 * article, unit, customer and deposit. Each property is serialized through DataMember and bound to
 * a column through its Column attribute. Every setter compares the new value with the stored one
 * and, only when they differ, raises PropertyChanging, stores it and raises PropertyChanged. The
 * class holds values only: nothing here computes one field from another or checks the quantities
 * against each other.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Common;

namespace Pellarex.Vendite
{
    /// <summary>
    /// The contract namespace sets the XML namespace of serialized instances, so changing it breaks
    /// exchange with peers that still expect the old one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpegniCliente : AbstractTempTableItem
    {
        /// <summary>
        /// Priorita and NrRiga are Int16, so an int must be cast explicitly, and in an unchecked
        /// context 40000 becomes -25536.
        /// </summary>
        private Int16 mPriorita;

        private Int16 mNrRiga;

        /// <summary>
        /// Integer identifiers of the document and its row; they start at 0 until assigned.
        /// </summary>
        private int mIdDoc;

        private int mIdRiga;

        /// <summary>
        /// The four dates start at DateTime.MinValue until assigned.
        /// </summary>
        private DateTime mDataPresConsegnaConfermata;

        private DateTime mDataPresConsegnaRichiesta;

        private DateTime mDataDocumento;

        private DateTime mDataRegistrazione;

        /// <summary>
        /// Three independent decimals: QtaBase is stored as given here and is not derived from Qta.
        /// </summary>
        private decimal mQtaAssegnata;

        private decimal mQta;

        private decimal mQtaBase;

        /// <summary>
        /// String fields stay null until a value is assigned.
        /// </summary>
        private string mNumeroDocumento;

        private string mCodArt;

        private string mDescrizione;

        private string mCodUnMis;

        private string mCliente;

        private string mCodDep;

        /// <summary>
        /// The Column name is a separate string, so renaming the property does not rename the
        /// column it maps to.
        /// </summary>
        [DataMember]
        [Column(Name = "Priorita")]
        public Int16 Priorita
        {
            get { return mPriorita; }
            set
            {
                // Equal values raise no events, so assigning 3 over 3 is silent.
                if (mPriorita != value)
                {
                    // Raised before the store, so handlers see the old priority.
                    RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    // Raised after the store, so handlers see the new priority.
                    RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public Int16 NrRiga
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

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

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
        [Column(Name = "DataPresConsegnaConfermata")]
        public DateTime DataPresConsegnaConfermata
        {
            get { return mDataPresConsegnaConfermata; }
            set
            {
                // DateTime inequality compares ticks only, so a date that differs only in Kind is
                // treated as unchanged.
                if (mDataPresConsegnaConfermata != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsegnaConfermata");
                    mDataPresConsegnaConfermata = value;
                    RaiseNotifyPropertyChanged("DataPresConsegnaConfermata");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataPresConsegnaRichiesta")]
        public DateTime DataPresConsegnaRichiesta
        {
            get { return mDataPresConsegnaRichiesta; }
            set
            {
                if (mDataPresConsegnaRichiesta != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsegnaRichiesta");
                    mDataPresConsegnaRichiesta = value;
                    RaiseNotifyPropertyChanged("DataPresConsegnaRichiesta");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaAssegnata")]
        public decimal QtaAssegnata
        {
            get { return mQtaAssegnata; }
            set
            {
                // Decimal equality ignores scale, so replacing 1.0m with 1.00m raises nothing and
                // keeps the old representation.
                if (mQtaAssegnata != value)
                {
                    RaiseNotifyPropertyChanging("QtaAssegnata");
                    mQtaAssegnata = value;
                    RaiseNotifyPropertyChanged("QtaAssegnata");
                }
            }
        }

        [DataMember]
        [Column(Name = "Qta")]
        public decimal Qta
        {
            get { return mQta; }
            set
            {
                // Same scale-insensitive check as QtaAssegnata: 2.50m over 2.5m is not a change.
                if (mQta != value)
                {
                    RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaBase")]
        public decimal QtaBase
        {
            get { return mQtaBase; }
            set
            {
                if (mQtaBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaBase");
                    mQtaBase = value;
                    RaiseNotifyPropertyChanged("QtaBase");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                // String inequality compares by value, so an equal string from another source does
                // not notify.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodArt")]
        public string CodArt
        {
            get { return mCodArt; }
            set
            {
                if (mCodArt != value)
                {
                    RaiseNotifyPropertyChanging("CodArt");
                    mCodArt = value;
                    RaiseNotifyPropertyChanged("CodArt");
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

        [DataMember]
        [Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get { return mCodUnMis; }
            set
            {
                if (mCodUnMis != value)
                {
                    RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cliente")]
        public string Cliente
        {
            get { return mCliente; }
            set
            {
                // Going from null to an empty string counts as a change and raises both events.
                if (mCliente != value)
                {
                    RaiseNotifyPropertyChanging("Cliente");
                    mCliente = value;
                    RaiseNotifyPropertyChanged("Cliente");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodDep")]
        public string CodDep
        {
            get { return mCodDep; }
            set
            {
                if (mCodDep != value)
                {
                    RaiseNotifyPropertyChanging("CodDep");
                    mCodDep = value;
                    RaiseNotifyPropertyChanged("CodDep");
                }
            }
        }
    }
}
