/*
 * Carries the editable master data of one anagrafica record together with a snapshot of the values
 * it started from, so a modal form can show both and tell whether anything was edited. Each of the
 * eight edited fields (RagioneSociale, PartitaIva, CodiceFiscale, Indirizzo, Cap, Localita,
 * Provincia, Pec) has a matching Old property, and CheckCampoCambiato compares the pairs. Every
 * setter raises the changing and changed notifications only when the new value differs, so
 * reassigning the same value refreshes nothing. Messaggio, Success, IdAnagrafica, TipoAnagrafica,
 * StatoAttivita and LabelStatoAttivita are extra state with no logic of their own here.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
using System.Windows;

namespace Pellarex.Common
{
    /// <summary>
    /// Every property below is a [DataMember], the Old snapshot included, so both the current
    /// values and their baselines travel with the entity when it is serialized; a change check made
    /// after deserialization only works if the sender filled both sides.
    /// </summary>
    public class AggiornaAnagraficaDigitalHubEntity : AbstractModalEntity
    {
        /// <summary>
        /// Current value of each field; the paired field with the Old suffix holds the baseline
        /// that CheckCampoCambiato compares it against.
        /// </summary>
        private string mRagioneSociale;
        private string mRagioneSocialeOld;
        private string mPartitaIva;
        private string mPartitaIvaOld;
        private string mCodiceFiscale;
        private string mCodiceFiscaleOld;
        private string mIndirizzo;
        private string mIndirizzoOld;
        private string mCap;
        private string mCapOld;
        private string mLocalita;
        private string mLocalitaOld;
        /// <summary>
        /// Declared as String rather than string; both name the same System.String type, so
        /// Provincia compares exactly like the other fields.
        /// </summary>
        private String mProvincia;
        private String mProvinciaOld;
        private string mPec;
        private string mPecOld;
        private string mMessaggio;
        private bool mSuccess;
        private bool mCampoCambiato; //questo mi serve per capire se è stato modificato almeno un campo oppure no.
        private int mIdAnagrafica;
        private TipoAnagrafica mTipoAnagrafica;
        private string mStatoAttivita;
        private TextItem mLabelStatoAttivita;
        /// <summary>
        /// Adds no messages to messageList; nothing in this method checks the StringLen limits or
        /// the Old values.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #region DataMember
        /// <summary>
        /// StringLen limits sit only on the edited values (80 here, then 11, 16, 60, 10, 60, 3 and
        /// 60 further down); none of the Old counterparts carries one.
        /// </summary>
        [DataMember]
        [StringLen(80)]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                // string != compares contents, so setting "Rossi" over "Rossi" raises neither
                // notification. Changing is raised before the field is written and Changed after,
                // so a listener on Changing still reads the old value.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSociale));
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSociale));
                }
            }
        }

        /// <summary>
        /// Baseline for RagioneSociale; if it is left null while RagioneSociale holds the loaded
        /// name, CheckCampoCambiato reports a change even though the user edited nothing.
        /// </summary>
        [DataMember]
        public string RagioneSocialeOld
        {
            get
            {
                return mRagioneSocialeOld;
            }
            set
            {
                if (mRagioneSocialeOld != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSocialeOld));
                    mRagioneSocialeOld = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSocialeOld));
                }
            }
        }

        [DataMember]
        [StringLen(11)]
        public string PartitaIva
        {
            get
            {
                return mPartitaIva;
            }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PartitaIva));
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged(nameof(PartitaIva));
                }
            }
        }

        [DataMember]
        public string PartitaIvaOld
        {
            get
            {
                return mPartitaIvaOld;
            }
            set
            {
                if (mPartitaIvaOld != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PartitaIvaOld));
                    mPartitaIvaOld = value;
                    RaiseNotifyPropertyChanged(nameof(PartitaIvaOld));
                }
            }
        }

        [DataMember]
        [StringLen(16)]
        public string CodiceFiscale
        {
            get
            {
                return mCodiceFiscale;
            }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceFiscale));
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceFiscale));
                }
            }
        }

        [DataMember]
        public string CodiceFiscaleOld
        {
            get
            {
                return mCodiceFiscaleOld;
            }
            set
            {
                if (mCodiceFiscaleOld != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceFiscaleOld));
                    mCodiceFiscaleOld = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceFiscaleOld));
                }
            }
        }

        [DataMember]
        [StringLen(60)]
        public string Indirizzo
        {
            get
            {
                return mIndirizzo;
            }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Indirizzo));
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged(nameof(Indirizzo));
                }
            }
        }

        [DataMember]
        public string IndirizzoOld
        {
            get
            {
                return mIndirizzoOld;
            }
            set
            {
                if (mIndirizzoOld != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IndirizzoOld));
                    mIndirizzoOld = value;
                    RaiseNotifyPropertyChanged(nameof(IndirizzoOld));
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        public string Cap
        {
            get
            {
                return mCap;
            }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Cap));
                    mCap = value;
                    RaiseNotifyPropertyChanged(nameof(Cap));
                }
            }
        }

        [DataMember]
        public string CapOld
        {
            get
            {
                return mCapOld;
            }
            set
            {
                if (mCapOld != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CapOld));
                    mCapOld = value;
                    RaiseNotifyPropertyChanged(nameof(CapOld));
                }
            }
        }

        [DataMember]
        [StringLen(60)]
        public string Localita
        {
            get
            {
                return mLocalita;
            }
            set
            {
                if (mLocalita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Localita));
                    mLocalita = value;
                    RaiseNotifyPropertyChanged(nameof(Localita));
                }
            }
        }

        [DataMember]
        public string LocalitaOld
        {
            get
            {
                return mLocalitaOld;
            }
            set
            {
                if (mLocalitaOld != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LocalitaOld));
                    mLocalitaOld = value;
                    RaiseNotifyPropertyChanged(nameof(LocalitaOld));
                }
            }
        }

        /// <summary>
        /// Three characters is the tightest limit in the entity.
        /// </summary>
        [DataMember]
        [StringLen(3)]
        public String Provincia
        {
            get
            {
                return mProvincia;
            }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Provincia));
                    mProvincia = value;
                    RaiseNotifyPropertyChanged(nameof(Provincia));
                }
            }
        }

        [DataMember]
        public String ProvinciaOld
        {
            get
            {
                return mProvinciaOld;
            }
            set
            {
                if (mProvinciaOld != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ProvinciaOld));
                    mProvinciaOld = value;
                    RaiseNotifyPropertyChanged(nameof(ProvinciaOld));
                }
            }
        }

        [DataMember]
        [StringLen(60)]
        public string Pec
        {
            get
            {
                return mPec;
            }
            set
            {
                if (mPec != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Pec));
                    mPec = value;
                    RaiseNotifyPropertyChanged(nameof(Pec));
                }
            }
        }

        [DataMember]
        public string PecOld
        {
            get
            {
                return mPecOld;
            }
            set
            {
                if (mPecOld != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PecOld));
                    mPecOld = value;
                    RaiseNotifyPropertyChanged(nameof(PecOld));
                }
            }
        }

        /// <summary>
        /// Has no Old counterpart and is not part of CheckCampoCambiato, like Success,
        /// IdAnagrafica, TipoAnagrafica and the two StatoAttivita members.
        /// </summary>
        [DataMember]
        public string Messaggio
        {
            get
            {
                return mMessaggio;
            }
            set
            {
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Messaggio));
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged(nameof(Messaggio));
                }
            }
        }

        [DataMember]
        public bool Success
        {
            get
            {
                return mSuccess;
            }
            set
            {
                if (mSuccess != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Success));
                    mSuccess = value;
                    RaiseNotifyPropertyChanged(nameof(Success));
                }
            }
        }

        /// <summary>
        /// Kept apart from CheckCampoCambiato: that method neither reads nor writes this flag, so
        /// it only reflects the edits if some caller assigns the method's result here.
        /// </summary>
        [DataMember]
        public bool CampoCambiato 
        {
            get
            {
                return mCampoCambiato;
            }
            set
            {
                if (mCampoCambiato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CampoCambiato));
                    mCampoCambiato = value;
                    RaiseNotifyPropertyChanged(nameof(CampoCambiato));
                }
            }
        }

        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }


        /// <summary>
        /// Enum values compare by value, so assigning the same member again raises nothing.
        /// </summary>
        [DataMember]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAnagrafica));
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(TipoAnagrafica));
                }
            }
        }


        [DataMember]
        public string StatoAttivita
        {
            get
            {
                return mStatoAttivita;
            }
            set
            {
                if (mStatoAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StatoAttivita));
                    mStatoAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(StatoAttivita));
                }
            }
        }

        /// <summary>
        /// The guard uses TextItem's != operator; unless that type overloads it, this is a
        /// reference check, so a different instance with equal content still raises both
        /// notifications.
        /// </summary>
        [DataMember]
        public TextItem LabelStatoAttivita
        {
            get
            {
                return mLabelStatoAttivita;
            }
            set
            {
                if (mLabelStatoAttivita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LabelStatoAttivita));
                    mLabelStatoAttivita = value;
                    RaiseNotifyPropertyChanged(nameof(LabelStatoAttivita));
                }
            }
        }
        #endregion


        /// <summary>
        /// Returns true as soon as any of the eight pairs differs, using string != (ordinal,
        /// case-sensitive, null-aware). Example: RagioneSociale "Rossi" against RagioneSocialeOld
        /// "Rossi" is equal, but Cap "00100" against CapOld null differs, so the result is true.
        /// Null against "" also counts as a change, as does "roma" against "Roma". When every pair
        /// is equal, including both null, it returns false.
        /// </summary>
        public bool CheckCampoCambiato()
        {
            return (this.RagioneSociale != this.RagioneSocialeOld
                    || this.Cap != this.CapOld
                    || this.Provincia != this.ProvinciaOld
                    || this.PartitaIva != this.PartitaIvaOld
                    || this.CodiceFiscale != this.CodiceFiscaleOld
                    || this.Indirizzo != this.IndirizzoOld
                    || this.Localita != this.LocalitaOld
                    || this.Pec != this.PecOld
                    );
        }

    }
}
