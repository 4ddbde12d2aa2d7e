/*
 * Extends the budget row with a second set of twelve monthly amounts named with a Prev suffix and
 * a TotalePrev. It also adds IdPrimaNota, TipoDocumentoPrimaNota, TipoRegIva and three bool flags.
 * Every property keeps the base pattern: an unchanged value is ignored, otherwise Changing is
 * raised, the field stored, then Changed raised. The SetTotale override is the one place the two
 * month sets meet: it lets the base compute Totale from the plain months, then sums the Prev
 * months into TotalePrev, so one call refreshes both totals.
 */
using Pellarex.Enum;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Contabilita
{
    /// <summary>
    /// Concrete subclass. Code that holds an instance as RigaBudgetEconomico still refreshes both
    /// totals with SetTotale, because the call dispatches to the override.
    /// </summary>
    public class RigaBudgetEconomicoConsuntivo : RigaBudgetEconomico
    {
        #region Properties

        private int mIdPrimaNota;
        private TipologiaDocumento mTipoDocumentoPrimaNota;
        private TipoRegistro mTipoRegIva;
        /// <summary>
        /// mTotalePrev is stored, not derived, and can disagree with the Prev months until
        /// SetTotale runs.
        /// </summary>
        private decimal mTotalePrev;
        /// <summary>
        /// The Prev month fields mirror the base month fields one for one and start at 0. The
        /// inherited SommaMesi and MesiVuoti read only the base months, never these.
        /// </summary>
        private decimal mGennaioPrev;
        private decimal mFebbraioPrev;
        private decimal mMarzoPrev;
        private decimal mAprilePrev;
        private decimal mMaggioPrev;
        private decimal mGiugnoPrev;
        private decimal mLuglioPrev;
        private decimal mAgostoPrev;
        private decimal mSettembrePrev;
        private decimal mOttobrePrev;
        private decimal mNovembrePrev;
        private decimal mDicembrePrev;

        /// <summary>
        /// Plain int that starts at 0. The setter accepts any value, including 0 and negatives.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get
            {
                return mIdPrimaNota;
            }
            set
            {
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        /// <summary>
        /// Enum properties start at their zero value and raise events only when the underlying
        /// value actually changes.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumentoPrimaNota")]
        public TipologiaDocumento TipoDocumentoPrimaNota
        {
            get
            {
                return mTipoDocumentoPrimaNota;
            }
            set
            {
                if (mTipoDocumentoPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoPrimaNota");
                    mTipoDocumentoPrimaNota = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoPrimaNota");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegIva
        {
            get
            {
                return mTipoRegIva;
            }
            set
            {
                if (mTipoRegIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegIva");
                    mTipoRegIva = value;
                    RaiseNotifyPropertyChanged("TipoRegIva");
                }
            }
        }
        /// <summary>
        /// Like Totale, a direct assignment is accepted without any check against the Prev months,
        /// and the next SetTotale call overwrites it.
        /// </summary>
        [DataMember]
        [Column(Name = "TotalePrev")]
        public decimal TotalePrev
        {
            get
            {
                return mTotalePrev;
            }
            set
            {
                if (mTotalePrev != value)
                {
                    RaiseNotifyPropertyChanging("TotalePrev");
                    mTotalePrev = value;
                    RaiseNotifyPropertyChanged("TotalePrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "GennaioPrev")]
        public decimal GennaioPrev
        {
            get
            {
                return mGennaioPrev;
            }
            set
            {
                // Decimal equality ignores scale, so assigning 5.00 over 5.0 raises no events and
                // keeps the stored scale, just as in the base month setters.
                if (mGennaioPrev != value)
                {
                    RaiseNotifyPropertyChanging("GennaioPrev");
                    mGennaioPrev = value;
                    RaiseNotifyPropertyChanged("GennaioPrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "FebbraioPrev")]
        public decimal FebbraioPrev
        {
            get
            {
                return mFebbraioPrev;
            }
            set
            {
                if (mFebbraioPrev != value)
                {
                    RaiseNotifyPropertyChanging("FebbraioPrev");
                    mFebbraioPrev = value;
                    RaiseNotifyPropertyChanged("FebbraioPrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "MarzoPrev")]
        public decimal MarzoPrev
        {
            get
            {
                return mMarzoPrev;
            }
            set
            {
                if (mMarzoPrev != value)
                {
                    RaiseNotifyPropertyChanging("MarzoPrev");
                    mMarzoPrev = value;
                    RaiseNotifyPropertyChanged("MarzoPrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "AprilePrev")]
        public decimal AprilePrev
        {
            get
            {
                return mAprilePrev;
            }
            set
            {
                if (mAprilePrev != value)
                {
                    RaiseNotifyPropertyChanging("AprilePrev");
                    mAprilePrev = value;
                    RaiseNotifyPropertyChanged("AprilePrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "MaggioPrev")]
        public decimal MaggioPrev
        {
            get
            {
                return mMaggioPrev;
            }
            set
            {
                if (mMaggioPrev != value)
                {
                    RaiseNotifyPropertyChanging("MaggioPrev");
                    mMaggioPrev = value;
                    RaiseNotifyPropertyChanged("MaggioPrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "GiugnoPrev")]
        public decimal GiugnoPrev
        {
            get
            {
                return mGiugnoPrev;
            }
            set
            {
                if (mGiugnoPrev != value)
                {
                    RaiseNotifyPropertyChanging("GiugnoPrev");
                    mGiugnoPrev = value;
                    RaiseNotifyPropertyChanged("GiugnoPrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "LuglioPrev")]
        public decimal LuglioPrev
        {
            get
            {
                return mLuglioPrev;
            }
            set
            {
                if (mLuglioPrev != value)
                {
                    RaiseNotifyPropertyChanging("LuglioPrev");
                    mLuglioPrev = value;
                    RaiseNotifyPropertyChanged("LuglioPrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "AgostoPrev")]
        public decimal AgostoPrev
        {
            get
            {
                return mAgostoPrev;
            }
            set
            {
                if (mAgostoPrev != value)
                {
                    RaiseNotifyPropertyChanging("AgostoPrev");
                    mAgostoPrev = value;
                    RaiseNotifyPropertyChanged("AgostoPrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "SettembrePrev")]
        public decimal SettembrePrev
        {
            get
            {
                return mSettembrePrev;
            }
            set
            {
                if (mSettembrePrev != value)
                {
                    RaiseNotifyPropertyChanging("SettembrePrev");
                    mSettembrePrev = value;
                    RaiseNotifyPropertyChanged("SettembrePrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "OttobrePrev")]
        public decimal OttobrePrev
        {
            get
            {
                return mOttobrePrev;
            }
            set
            {
                if (mOttobrePrev != value)
                {
                    RaiseNotifyPropertyChanging("OttobrePrev");
                    mOttobrePrev = value;
                    RaiseNotifyPropertyChanged("OttobrePrev");
                }
            }
        }

        [DataMember]
        [Column(Name = "NovembrePrev")]
        public decimal NovembrePrev
        {
            get
            {
                return mNovembrePrev;
            }
            set
            {
                if (mNovembrePrev != value)
                {
                    RaiseNotifyPropertyChanging("NovembrePrev");
                    mNovembrePrev = value;
                    RaiseNotifyPropertyChanged("NovembrePrev");
                }
            }
        }

        /// <summary>
        /// Last Prev month. SetTotale lists each Prev month by name, so a new Prev amount has to be
        /// added to that sum as well.
        /// </summary>
        [DataMember]
        [Column(Name = "DicembrePrev")]
        public decimal DicembrePrev
        {
            get
            {
                return mDicembrePrev;
            }
            set
            {
                if (mDicembrePrev != value)
                {
                    RaiseNotifyPropertyChanging("DicembrePrev");
                    mDicembrePrev = value;
                    RaiseNotifyPropertyChanged("DicembrePrev");
                }
            }
        }

        /// <summary>
        /// Riepilogo is tied to the column RigaRiepilogo, so its change events carry a different
        /// name from that column.
        /// </summary>
        private bool mRiepilogo;
        [DataMember]
        [Column(Name = "RigaRiepilogo")]
        public bool Riepilogo
        {
            get
            {
                return mRiepilogo;
            }
            set
            {
                if (mRiepilogo != value)
                {
                    RaiseNotifyPropertyChanging("Riepilogo");
                    mRiepilogo = value;
                    RaiseNotifyPropertyChanged("Riepilogo");
                }
            }
        }

        #endregion

        /// <summary>
        /// Bool flags start at false, and the setter raises events only on an actual flip.
        /// </summary>
        private bool mRegistrazioneProvvisoria;
        [DataMember]
        [Column(Name = "RegistrazioneProvvisoria")]
        public bool RegistrazioneProvvisoria
        {
            get
            {
                return mRegistrazioneProvvisoria;
            }
            set
            {
                if (mRegistrazioneProvvisoria != value)
                {
                    RaiseNotifyPropertyChanging("RegistrazioneProvvisoria");
                    mRegistrazioneProvvisoria = value;
                    RaiseNotifyPropertyChanged("RegistrazioneProvvisoria");
                }
            }
        }
        
        /// <summary>
        /// Kept apart from RegistrazioneProvvisoria: nothing in this class derives one flag from
        /// the other, and each changes only by assignment.
        /// </summary>
        private bool mContieneProvvisorie;
        [DataMember]
        [Column(Name = "ContieneProvvisorie")]
        public bool ContieneProvvisorie
        {
            get
            {
                return mContieneProvvisorie;
            }
            set
            {
                if (mContieneProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("ContieneProvvisorie");
                    mContieneProvvisorie = value;
                    RaiseNotifyPropertyChanged("ContieneProvvisorie");
                }
            }
        }

        /// <summary>
        /// Calls base first so Totale is refreshed through its setter, then assigns TotalePrev
        /// through its own setter, so each total raises events only if it changed. Example: Gennaio
        /// 10, Febbraio 20, GennaioPrev 15, FebbraioPrev 5, all others 0, give Totale 30 and
        /// TotalePrev 20. Dropping the base call would leave Totale stale.
        /// </summary>
        public override void SetTotale()
        {
            base.SetTotale();
            // The Prev sum is written out inline. If it overflows the decimal range,
            // OverflowException is thrown after Totale has already been updated, so the two totals
            // can end up out of step.
            TotalePrev = GennaioPrev + FebbraioPrev + MarzoPrev + AprilePrev +
                         MaggioPrev + GiugnoPrev + LuglioPrev + AgostoPrev +
                         SettembrePrev + OttobrePrev + NovembrePrev + DicembrePrev;
        }
    }
}
