/*
 * Holds one validity period of a price list as an abstract base. It carries the IdListino and
 * IdValidita keys and a MaxIdRigaProdotti counter beside the dates, row number and state. Unlike
 * RigaProdottoListino, no DataMember here sets a Name, so each property name is its wire name, and
 * renaming a property changes that contract. Every setter calls RaiseNotifyPropertyChanging before
 * the store and RaiseNotifyPropertyChanged after it.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    /// <summary>
    /// Base for one validity period of a list: start and end dates, the row number and the
    /// temp-table operation state. Each mapped setter notifies only when the value actually
    /// changes.
    /// </summary>
    public abstract class RigaValiditaListino : AbstractTempTableItem
    {
        /// <summary>
        /// A new period starts at 0 for the integers, DateTime.MinValue for both dates and the
        /// default enum value for the state.
        /// </summary>
        private int mIdListino;
        private int mIdValidita;
        private Int32 mNrRiga;
        private DateTime mDataInizioValidita;
        private DateTime mDataFineValidita;
        private int mMaxIdRigaProdotti;
        private Pellarex.EstroAF.TempTableColumnState mStatoOperazione;

        [DataMember]
        [Column(Name = "IdListino")]
        public int IdListino
        {
            get { return mIdListino; }
            set
            {
                if (mIdListino != (int)value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = (int)value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdValidita")]
        public int IdValidita
        {
            get { return mIdValidita; }
            set
            {
                // This comparison has no cast, unlike its neighbours; the behaviour is the same
                // because value is already int.
                if (mIdValidita != value)
                {
                    RaiseNotifyPropertyChanging("IdValidita");
                    mIdValidita = value;
                    RaiseNotifyPropertyChanged("IdValidita");
                }
            }
        }
        [DataMember]
        [Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != (Int32)value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = (Int32)value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// The start and end dates are stored independently and are never compared with each other
        /// in this class, so an end date before the start date is accepted here.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita
        {
            get { return mDataInizioValidita; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. A value that differs
                // only in Kind raises no notification and is not stored.
                if (mDataInizioValidita != (DateTime)value)
                {
                    RaiseNotifyPropertyChanging("DataInizioValidita");
                    mDataInizioValidita = (DateTime)value;
                    RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataFineValidita")]
        public DateTime DataFineValidita
        {
            get { return mDataFineValidita; }
            set
            {
                // A new period holds DateTime.MinValue, so assigning MinValue as the end date
                // makes no notify call.
                if (mDataFineValidita != (DateTime)value)
                {
                    RaiseNotifyPropertyChanging("DataFineValidita");
                    mDataFineValidita = (DateTime)value;
                    RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }
        [DataMember]
        [Column(Name = "MaxIdRigaProdotti")]
        public int MaxIdRigaProdotti
        {
            get { return mMaxIdRigaProdotti; }
            set
            {
                // Nothing in this class derives this value. It is stored as assigned, and
                // assigning 0 to a new period makes no notify call.
                if (mMaxIdRigaProdotti != value)
                {
                    RaiseNotifyPropertyChanging("MaxIdRigaProdotti");
                    mMaxIdRigaProdotti = value;
                    RaiseNotifyPropertyChanged("MaxIdRigaProdotti");
                }
            }
        }
        /// <summary>
        /// Tracks the row's state in the temporary table and mirrors the same column on product
        /// rows.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoOperazione")]
        public Pellarex.EstroAF.TempTableColumnState StatoOperazione
        {
            get { return mStatoOperazione; }
            set
            {
                // The notify order matches the other setters, so a handler of the changing call
                // still reads the old state through the getter.
                if (mStatoOperazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoOperazione");
                    mStatoOperazione = value;
                    RaiseNotifyPropertyChanged("StatoOperazione");
                }
            }
        }
    }

}
