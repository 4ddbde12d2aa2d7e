/*
 * Represents one updatable row tying a bollato to an IVA sezionale, with the print state of each
 * register kind: for acquisti, vendite and corrispettivi a printed flag, a row count and a page
 * count, and for the IvaMargGlob acquisti and vendite parts a printed flag and a page count only.
 * Column attributes bind each property to its stored column and the data-member attributes make
 * every property serializable. Every setter follows one pattern: return early on an equal value,
 * raise the changing notice, write the field, then raise the changed notice.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaSezionale : AbstractUpdatableEntity    
    {
        /// <summary>
        /// Backing fields hold 0, false or null on a new row until the mapper or a caller sets
        /// them.
        /// </summary>
        private int mIdBollato;
        private string mSezionaleIva;
        private bool mAcquistiStampati;
        private int mNrRigheAcquisti;
        private bool mVenditeStampate;
        private int mNrRigheVendite;
        private bool mCorrispettiviStampati;
        private int mNrRigheCorrispettivi;
        private int mAcqNrPagine;
        private int mVenNrPagine;
        private int mCorrNrPagine;
        private bool mIvaMargGlobAcqStampato;
        private bool mIvaMargGlobVenStampato;
        private int mIvaMargGlobAcqNrPagine;
        private int mIvaMargGlobVenNrPagine;

        /// <summary>
        /// The column name differs from the property only in case; notifications in this class
        /// always carry the property name, never the column name.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "IDBollato")]
        public int IdBollato
        {
            get { return mIdBollato; }
            set
            {
                // Equal values skip both notifications, so reassigning a stored value is a no-op.
                if (mIdBollato != value)
                {
                    // Raised before the write, so changing handlers see the previous bollato id.
                    RaiseNotifyPropertyChanging("IdBollato");
                    this.mIdBollato = value;
                    RaiseNotifyPropertyChanged("IdBollato"); 
                }
            }
        }


        [DataMemberAttribute]
        [ColumnAttribute(Name = "SezionaleIVA")]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                // String != compares contents, so the same text in a new string instance is
                // ignored, while switching between null and an empty string counts as a change.
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    this.mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva"); 
                }
            }
        }


        /// <summary>
        /// The column is AcqStampati while notifications carry AcquistiStampati, so the stored name
        /// and the bound name differ for the same value.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "AcqStampati")]
        public bool AcquistiStampati
        {
            get { return mAcquistiStampati; }
            set
            {
                if (mAcquistiStampati != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiStampati");
                    this.mAcquistiStampati = value;
                    RaiseNotifyPropertyChanged("AcquistiStampati"); 
                }
            }
        }


        /// <summary>
        /// Row count for acquisti, stored in AcqNrRighe; the setter has no range check, so any int,
        /// negative included, is stored as given.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "AcqNrRighe")]
        public int NrRigheAcquisti
        {
            get { return mNrRigheAcquisti; }
            set
            {
                if (mNrRigheAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("NrRigheAcquisti");
                    this.mNrRigheAcquisti = value;
                    RaiseNotifyPropertyChanged("NrRigheAcquisti"); 
                }
            }
        }


        /// <summary>
        /// The vendite flag is stored in VenStampati but notified as VenditeStampate.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "VenStampati")]
        public bool VenditeStampate
        {
            get { return mVenditeStampate; }
            set
            {
                if (mVenditeStampate != value)
                {
                    RaiseNotifyPropertyChanging("VenditeStampate");
                    this.mVenditeStampate = value;
                    RaiseNotifyPropertyChanged("VenditeStampate"); 
                }
            }
        }


        /// <summary>
        /// Row count for vendite, stored in VenNrRighe and notified as NrRigheVendite.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "VenNrRighe")]
        public int NrRigheVendite
        {
            get { return mNrRigheVendite; }
            set
            {
                if (mNrRigheVendite != value)
                {
                    RaiseNotifyPropertyChanging("NrRigheVendite");
                    this.mNrRigheVendite = value;
                    RaiseNotifyPropertyChanged("NrRigheVendite"); 
                }
            }
        }


        /// <summary>
        /// The corrispettivi flag is stored in CorrStampati and notified as CorrispettiviStampati.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "CorrStampati")]
        public bool CorrispettiviStampati
        {
            get { return mCorrispettiviStampati; }
            set
            {
                if (mCorrispettiviStampati != value)
                {
                    RaiseNotifyPropertyChanging("CorrispettiviStampati");
                    this.mCorrispettiviStampati = value;
                    RaiseNotifyPropertyChanged("CorrispettiviStampati"); 
                }
            }
        }


        /// <summary>
        /// Row count for corrispettivi, stored in CorrNrRighe.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "CorrNrRighe")]
        public int NrRigheCorrispettivi
        {
            get { return mNrRigheCorrispettivi; }
            set
            {
                if (mNrRigheCorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging("NrRigheCorrispettivi");
                    this.mNrRigheCorrispettivi = value;
                    RaiseNotifyPropertyChanged("NrRigheCorrispettivi"); 
                }
            }
        }


        /// <summary>
        /// From here on the property, the column and the notification share one name, AcqNrPagine
        /// being the first.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "AcqNrPagine")]
        public int AcqNrPagine
        {
            get { return mAcqNrPagine; }
            set
            {
                if (mAcqNrPagine != value)
                {
                    RaiseNotifyPropertyChanging("AcqNrPagine");
                    this.mAcqNrPagine = value;
                    RaiseNotifyPropertyChanged("AcqNrPagine"); 
                }
            }
        }


        /// <summary>
        /// Page count for vendite; like the others it accepts any int without checks.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "VenNrPagine")]
        public int VenNrPagine
        {
            get { return mVenNrPagine; }
            set
            {
                if (mVenNrPagine != value)
                {
                    RaiseNotifyPropertyChanging("VenNrPagine");
                    this.mVenNrPagine = value;
                    RaiseNotifyPropertyChanged("VenNrPagine"); 
                }
            }
        }


        /// <summary>
        /// Page count for corrispettivi, the last of the three register kinds that also keep a row
        /// count.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "CorrNrPagine")]
        public int CorrNrPagine
        {
            get { return mCorrNrPagine; }
            set
            {
                if (mCorrNrPagine != value)
                {
                    RaiseNotifyPropertyChanging("CorrNrPagine");
                    this.mCorrNrPagine = value;
                    RaiseNotifyPropertyChanged("CorrNrPagine"); 
                }
            }
        }

        /// <summary>
        /// The IvaMargGlob part keeps only a printed flag and a page count per side, with no row
        /// count, unlike the three register kinds above.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "IvaMargGlobAcqStampato")]
        public bool IvaMargGlobAcqStampato
        {
            get { return mIvaMargGlobAcqStampato; }
            set
            {
                if (mIvaMargGlobAcqStampato != value)
                {
                    RaiseNotifyPropertyChanging("IvaMargGlobAcqStampato");
                    this.mIvaMargGlobAcqStampato = value;
                    RaiseNotifyPropertyChanged("IvaMargGlobAcqStampato");
                }
            }
        }


        /// <summary>
        /// Printed flag for the IvaMargGlob vendite side, independent of the plain VenditeStampate
        /// flag.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "IvaMargGlobVenStampato")]
        public bool IvaMargGlobVenStampato
        {
            get { return mIvaMargGlobVenStampato; }
            set
            {
                if (mIvaMargGlobVenStampato != value)
                {
                    RaiseNotifyPropertyChanging("IvaMargGlobVenStampato");
                    this.mIvaMargGlobVenStampato = value;
                    RaiseNotifyPropertyChanged("IvaMargGlobVenStampato");
                }
            }
        }


        /// <summary>
        /// Page count for the IvaMargGlob acquisti side, separate from AcqNrPagine.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "IvaMargGlobAcqNrPagine")]
        public int IvaMargGlobAcqNrPagine
        {
            get { return mIvaMargGlobAcqNrPagine; }
            set
            {
                if (mIvaMargGlobAcqNrPagine != value)
                {
                    RaiseNotifyPropertyChanging("IvaMargGlobAcqNrPagine");
                    this.mIvaMargGlobAcqNrPagine = value;
                    RaiseNotifyPropertyChanged("IvaMargGlobAcqNrPagine");
                }
            }
        }


        [DataMemberAttribute]
        [ColumnAttribute(Name = "IvaMargGlobVenNrPagine")]
        public int IvaMargGlobVenNrPagine
        {
            get { return mIvaMargGlobVenNrPagine; }
            set
            {
                // Same compare-then-notify order as every other setter: an unchanged page count
                // raises nothing, a new one raises changing, is written, then raises changed.
                if (mIvaMargGlobVenNrPagine != value)
                {
                    RaiseNotifyPropertyChanging("IvaMargGlobVenNrPagine");
                    this.mIvaMargGlobVenNrPagine = value;
                    RaiseNotifyPropertyChanged("IvaMargGlobVenNrPagine");
                }
            }
        }
    }
}
