/*
 * Holds, for one Anno and Mese, the printing state of the LibroGiornale, GiornaleMagazzino, INTRA
 * and Iva registers. That state covers last numbers and page counts, the Dare and Avere totals, a
 * set of Stampato flags, and the ScrittureContabiliBloccate flag. Every column-backed property
 * uses the same setter: compare with the field, and only on a real change raise the changing
 * notification, assign, then raise the changed notification. RigheSezionaliIva is the one
 * collection and the one property outside that pattern. OnIsValid adds no rules, so this class
 * accepts any combination of values.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi {
    /// <summary>
    /// Serialized members take the property name, and each Column string is separate from it; for
    /// example, UltimoNumeroLibroGiornale maps to GiorContNrRighe. Renaming either side does not
    /// rename the other.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoStampeBollatiEntity : AbstractCardEntity {
        #region Private Variables
        /// <summary>
        /// Backing fields, assigned only through the matching setters so that every change is
        /// paired with its notifications.
        /// </summary>
        private int mIdBollato;
        private short mAnno;
        private short mMese;
        private int mUltimoNumeroLibroGiornale;
        private decimal mTotaleDareLibroGiornale;
        private decimal mTotaleAvereLibroGiornale;
        private bool mLibroGiornaleStampato;
        private int mUltimoNumeroGiornaleMagazzino;
        private bool mGiornaleMagazzinoStampato;
        private bool mIntraCessioniStampato;
        private bool mIntraAcquistiStampato;
        private bool mRiepilogoRegistriIvaStampato;
        private int mLibroGiornaleNrPagine;
        private bool mRegistroIvaAlMargineStampato;
        private bool mRegistroIvaAlMargineAcquistiGlobale;
        private bool mRegistroIvaAlMargineVenditeGlobale;
        private int mRiepilogoRegistriNrPagine;
        private bool mScrittureContabiliBloccate;
        #endregion

        #region Public Properties
        /// <summary>
        /// Stored as given; the setter accepts zero and negative values like any other.
        /// </summary>
        [DataMember, Column(Name = "IDBollato")]
        public Int32 IdBollato {
            get { return mIdBollato; }
            set {
                if (mIdBollato != value) {
                    RaiseNotifyPropertyChanging("IdBollato"); mIdBollato = value; RaiseNotifyPropertyChanged("IdBollato");
                }
            }
        }

        /// <summary>
        /// Anno and Mese are Int16 with no range check. A Mese of 0 or 13 is stored and notified
        /// like any other value, so callers must supply a valid period.
        /// </summary>
        [DataMember, Column(Name = "Anno")]
        public Int16 Anno {
            get { return mAnno; }
            set {
                if (mAnno != value) {
                    RaiseNotifyPropertyChanging("Anno"); mAnno = value; RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember, Column(Name = "Mese")]
        public Int16 Mese {
            get { return mMese; }
            set {
                if (mMese != value) {
                    RaiseNotifyPropertyChanging("Mese"); mMese = value; RaiseNotifyPropertyChanged("Mese");
                }
            }
        }

        /// <summary>
        /// Stored as given. It is never incremented here, nor compared with LibroGiornaleNrPagine,
        /// so advancing it after a print is left to the caller.
        /// </summary>
        [DataMember, Column(Name = "GiorContNrRighe")]
        public Int32 UltimoNumeroLibroGiornale {
            get { return mUltimoNumeroLibroGiornale; }
            set {
                if (mUltimoNumeroLibroGiornale != value) {
                    RaiseNotifyPropertyChanging("UltimoNumeroLibroGiornale"); mUltimoNumeroLibroGiornale = value; RaiseNotifyPropertyChanged("UltimoNumeroLibroGiornale");
                }
            }
        }

        /// <summary>
        /// Dare and Avere totals are stored separately, and nothing here checks that they match.
        /// Decimal inequality ignores scale, so replacing 100.0m with 100.00m raises no
        /// notification and keeps the old scale.
        /// </summary>
        [DataMember, Column(Name = "GiorContTotaleDare")]
        public decimal TotaleDareLibroGiornale {
            get { return mTotaleDareLibroGiornale; }
            set {
                if (mTotaleDareLibroGiornale != value) {
                    RaiseNotifyPropertyChanging("TotaleDareLibroGiornale"); mTotaleDareLibroGiornale = value; RaiseNotifyPropertyChanged("TotaleDareLibroGiornale");
                }
            }
        }

        [DataMember, Column(Name = "GiorContTotaleAvere")]
        public decimal TotaleAvereLibroGiornale {
            get { return mTotaleAvereLibroGiornale; }
            set {
                if (mTotaleAvereLibroGiornale != value) {
                    RaiseNotifyPropertyChanging("TotaleAvereLibroGiornale"); mTotaleAvereLibroGiornale = value; RaiseNotifyPropertyChanged("TotaleAvereLibroGiornale");
                }
            }
        }

        /// <summary>
        /// Each Stampato flag is independent: setting one does not set, clear or check any other
        /// flag or counter.
        /// </summary>
        [DataMember, Column(Name = "GiorContStampato")]
        public bool LibroGiornaleStampato {
            get { return mLibroGiornaleStampato; }
            set {
                if (mLibroGiornaleStampato != value) {
                    RaiseNotifyPropertyChanging("LibroGiornaleStampato"); mLibroGiornaleStampato = value; RaiseNotifyPropertyChanged("LibroGiornaleStampato");
                }
            }
        }

        [DataMember, Column(Name = "GiorMagNrRighe")]
        public Int32 UltimoNumeroGiornaleMagazzino {
            get { return mUltimoNumeroGiornaleMagazzino; }
            set {
                if (mUltimoNumeroGiornaleMagazzino != value) {
                    RaiseNotifyPropertyChanging("UltimoNumeroGiornaleMagazzino"); mUltimoNumeroGiornaleMagazzino = value; RaiseNotifyPropertyChanged("UltimoNumeroGiornaleMagazzino");
                }
            }
        }

        [DataMember, Column(Name = "GiorMagStampato")]
        public bool GiornaleMagazzinoStampato {
            get { return mGiornaleMagazzinoStampato; }
            set {
                if (mGiornaleMagazzinoStampato != value) {
                    RaiseNotifyPropertyChanging("GiornaleMagazzinoStampato"); mGiornaleMagazzinoStampato = value; RaiseNotifyPropertyChanged("GiornaleMagazzinoStampato");
                }
            }
        }

        [DataMember, Column(Name = "INTRACessioniStampato")]
        public bool IntraCessioniStampato {
            get { return mIntraCessioniStampato; }
            set {
                if (mIntraCessioniStampato != value) {
                    RaiseNotifyPropertyChanging("IntraCessioniStampato"); mIntraCessioniStampato = value; RaiseNotifyPropertyChanged("IntraCessioniStampato");
                }
            }
        }

        [DataMember, Column(Name = "INTRAAcquistiStampato")]
        public bool IntraAcquistiStampato {
            get { return mIntraAcquistiStampato; }
            set {
                if (mIntraAcquistiStampato != value) {
                    RaiseNotifyPropertyChanging("IntraAcquistiStampato"); mIntraAcquistiStampato = value; RaiseNotifyPropertyChanged("IntraAcquistiStampato");
                }
            }
        }

        [DataMember, Column(Name = "RiepilogoStampato")]
        public bool RiepilogoRegistriIvaStampato {
            get { return mRiepilogoRegistriIvaStampato; }
            set {
                if (mRiepilogoRegistriIvaStampato != value) {
                    RaiseNotifyPropertyChanging("RiepilogoRegistriIvaStampato"); mRiepilogoRegistriIvaStampato = value; RaiseNotifyPropertyChanged("RiepilogoRegistriIvaStampato");
                }
            }
        }

        /// <summary>
        /// Page count kept apart from the line counter above; both are plain Int32 values with no
        /// lower bound.
        /// </summary>
        [DataMember, Column(Name = "GiorContNrPagine")]
        public Int32 LibroGiornaleNrPagine {
            get { return mLibroGiornaleNrPagine; }
            set {
                if (mLibroGiornaleNrPagine != value) {
                    RaiseNotifyPropertyChanging("LibroGiornaleNrPagine"); mLibroGiornaleNrPagine = value; RaiseNotifyPropertyChanged("LibroGiornaleNrPagine");
                }
            }
        }

        [DataMember, Column(Name = "RegIvaMargStampato")]
        public bool RegistroIvaAlMargineStampato {
            get { return mRegistroIvaAlMargineStampato; }
            set {
                if (mRegistroIvaAlMargineStampato != value) {
                    RaiseNotifyPropertyChanging("RegistroIvaAlMargineStampato"); mRegistroIvaAlMargineStampato = value; RaiseNotifyPropertyChanged("RegistroIvaAlMargineStampato");
                }
            }
        }

        /// <summary>
        /// The two Globale flags and RegistroIvaAlMargineStampato are set independently; nothing
        /// here ties the Globale choices to whether the register was printed.
        /// </summary>
        [DataMember, Column(Name = "RegIvaAlMargAcqGlobale")]
        public bool RegistroIvaAlMargineAcquistiGlobale {
            get { return mRegistroIvaAlMargineAcquistiGlobale; }
            set {
                if (mRegistroIvaAlMargineAcquistiGlobale != value) {
                    RaiseNotifyPropertyChanging("RegistroIvaAlMargineAcquistiGlobale"); mRegistroIvaAlMargineAcquistiGlobale = value; RaiseNotifyPropertyChanged("RegistroIvaAlMargineAcquistiGlobale");
                }
            }
        }

        [DataMember, Column(Name = "RegIvaAlMargVenGlobale")]
        public bool RegistroIvaAlMargineVenditeGlobale {
            get { return mRegistroIvaAlMargineVenditeGlobale; }
            set {
                if (mRegistroIvaAlMargineVenditeGlobale != value) {
                    RaiseNotifyPropertyChanging("RegistroIvaAlMargineVenditeGlobale"); mRegistroIvaAlMargineVenditeGlobale = value; RaiseNotifyPropertyChanged("RegistroIvaAlMargineVenditeGlobale");
                }
            }
        }

        [DataMember, Column(Name = "RiepilogoNrPagine")]
        public Int32 RiepilogoRegistriNrPagine {
            get { return mRiepilogoRegistriNrPagine; }
            set {
                if (mRiepilogoRegistriNrPagine != value) {
                    RaiseNotifyPropertyChanging("RiepilogoRegistriNrPagine"); mRiepilogoRegistriNrPagine = value; RaiseNotifyPropertyChanged("RiepilogoRegistriNrPagine");
                }
            }
        }

        /// <summary>
        /// A plain stored flag. No setter in this class reads it, so it does not stop changes to
        /// any other property of this entity.
        /// </summary>
        [DataMember, Column(Name = "ScrittureContabiliBloccate")]
        public bool ScrittureContabiliBloccate {
            get { return mScrittureContabiliBloccate; }
            set {
                if (mScrittureContabiliBloccate != value) {
                    RaiseNotifyPropertyChanging("ScrittureContabiliBloccate"); mScrittureContabiliBloccate = value; RaiseNotifyPropertyChanged("ScrittureContabiliBloccate");
                }
            }
        }

        /// <summary>
        /// Auto-property with no backing field, no notifications and no Column name, so replacing
        /// the collection raises no property change. It is still serialized as a data member like
        /// the rest.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaSezionale> RigheSezionaliIva { get; set; }

        #endregion

      

        /// <summary>
        /// Empty override: this class adds no message to messageList, so an out-of-range Mese,
        /// unequal totals or negative counters all pass its validation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) { }
    }
}
