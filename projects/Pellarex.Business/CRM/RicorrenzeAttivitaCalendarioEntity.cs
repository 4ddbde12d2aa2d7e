/*
 * Stores a set of enum, integer, boolean and DateTime options as a DataContract entity derived
 * from AbstractModalEntity, with change notification on most properties. Each notifying setter
 * works the same way: it compares the incoming value with the backing field using != and, only
 * when they differ, raises the changing notification, stores the value, then raises the changed
 * notification. Listeners therefore see the old value during changing and the new value during
 * changed. RecurrenceInfo and StartDate at the end are auto-properties that notify nobody. No
 * member derives one option from another, and the OnIsValid override adds no messages, so any
 * combination of values passes this class's own validation.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RicorrenzeAttivitaCalendarioEntity : AbstractModalEntity
    {
        #region Property

        #region public TipoRicorrenza TipoRicorrenza

        /// <summary>
        /// Backing field for TipoRicorrenza; the setter below is the only code in this class that
        /// writes it, so notifications fire only when the value changes through the property.
        /// </summary>
        private TipoRicorrenza mTipoRicorrenza;
        [DataMember]
        public TipoRicorrenza TipoRicorrenza
        {
            get { return mTipoRicorrenza; }
            set
            {
                // Guards against no-op assignments. On a new instance, assigning the enum's zero
                // value raises no events, while any other value raises TipoRicorrenza changing, is
                // stored, and then raises TipoRicorrenza changed.
                if (mTipoRicorrenza != value)
                {
                    // The names passed to the notifications are string literals, so renaming a
                    // property without updating its literals makes listeners hear the old name.
                    RaiseNotifyPropertyChanging("TipoRicorrenza");
                    mTipoRicorrenza = value;
                    RaiseNotifyPropertyChanged("TipoRicorrenza");
                }
            } 
        }

        #endregion
        #region public TipoRicorrenzaGiornaliera TipoRicorrenzaGiornaliera

        /// <summary>
        /// Kept independently of TipoRicorrenza: changing one never resets the other or raises
        /// notifications for it.
        /// </summary>
        private TipoRicorrenzaGiornaliera mTipoRicorrenzaGiornaliera;
        [DataMember]
        public TipoRicorrenzaGiornaliera TipoRicorrenzaGiornaliera
        {
            get { return mTipoRicorrenzaGiornaliera; }
            set
            {
                if (mTipoRicorrenzaGiornaliera != value)
                {
                    RaiseNotifyPropertyChanging("TipoRicorrenzaGiornaliera");
                    mTipoRicorrenzaGiornaliera = value;
                    RaiseNotifyPropertyChanged("TipoRicorrenzaGiornaliera");
                }
            } 
        }

        #endregion

        #region public TipoRicorrenzaMensile TipoRicorrenzaMensile

        /// <summary>
        /// No setter in this class clears or adjusts another property, so switching
        /// TipoRicorrenzaMensile leaves OgniMese, NumeroGiornoMese and the related enums as they
        /// were.
        /// </summary>
        private TipoRicorrenzaMensile mTipoRicorrenzaMensile;
        [DataMember]
        public TipoRicorrenzaMensile TipoRicorrenzaMensile
        {
            get { return mTipoRicorrenzaMensile; }
            set
            {
                if (mTipoRicorrenzaMensile != value)
                {
                    RaiseNotifyPropertyChanging("TipoRicorrenzaMensile");
                    mTipoRicorrenzaMensile = value;
                    RaiseNotifyPropertyChanged("TipoRicorrenzaMensile");
                }
            } 
        }

        #endregion

        #region public TipoRicorrenzaMensile TipoRicorrenzaAnnuale

        /// <summary>
        /// Declared with the TipoRicorrenzaMensile enum type, the same type as the property above,
        /// but it is stored in its own field and notified under its own name.
        /// </summary>
        private TipoRicorrenzaMensile mTipoRicorrenzaAnnuale;
        [DataMember]
        public TipoRicorrenzaMensile TipoRicorrenzaAnnuale
        {
            get { return mTipoRicorrenzaAnnuale; }
            set
            {
                if (mTipoRicorrenzaAnnuale != value)
                {
                    RaiseNotifyPropertyChanging("TipoRicorrenzaAnnuale");
                    mTipoRicorrenzaAnnuale = value;
                    RaiseNotifyPropertyChanged("TipoRicorrenzaAnnuale");
                }
            } 
        }

        #endregion

        #region public RicorrenzaAnnualeMese MeseAnnuale

        /// <summary>
        /// Holds a RicorrenzaAnnualeMese value; MeseAnnualeSettimana below uses the same enum type
        /// with a separate field, so the two can hold different values.
        /// </summary>
        private RicorrenzaAnnualeMese mMeseAnnuale;
        [DataMember]
        public RicorrenzaAnnualeMese MeseAnnuale
        {
            get { return mMeseAnnuale; }
            set
            {
                if (mMeseAnnuale != value)
                {
                    RaiseNotifyPropertyChanging("MeseAnnuale");
                    mMeseAnnuale = value;
                    RaiseNotifyPropertyChanged("MeseAnnuale");
                }
            } 
        }

        #endregion

        #region public Int32 GiornoMeseAnnuale

        /// <summary>
        /// Accepts any Int32: 0, negative and very large values all pass through the setter and
        /// OnIsValid unchanged.
        /// </summary>
        private Int32 mGiornoMeseAnnuale;
        [DataMember]
        public Int32 GiornoMeseAnnuale
        {
            get { return mGiornoMeseAnnuale; }
            set
            {
                if (mGiornoMeseAnnuale != value)
                {
                    RaiseNotifyPropertyChanging("GiornoMeseAnnuale");
                    mGiornoMeseAnnuale = value;
                    RaiseNotifyPropertyChanged("GiornoMeseAnnuale");
                }
            } 
        }

        #endregion

        #region public RicorrenzaAnnualeMese MeseAnnualeSettimana

        /// <summary>
        /// Shares the enum type of MeseAnnuale, but is written, compared and notified on its own.
        /// </summary>
        private RicorrenzaAnnualeMese mMeseAnnualeSettimana;
        [DataMember]
        public RicorrenzaAnnualeMese MeseAnnualeSettimana
        {
            get { return mMeseAnnualeSettimana; }
            set
            {
                if (mMeseAnnualeSettimana != value)
                {
                    RaiseNotifyPropertyChanging("MeseAnnualeSettimana");
                    mMeseAnnualeSettimana = value;
                    RaiseNotifyPropertyChanged("MeseAnnualeSettimana");
                }
            } 
        }

        #endregion

        #region public int NumeroGiorni

        /// <summary>
        /// An int with no bounds. For example, setting NumeroGiorni to 3 on a new instance raises
        /// changing, stores 3 and raises changed; setting 3 again raises nothing.
        /// </summary>
        private int mNumeroGiorni;
        [DataMember]
        public int NumeroGiorni
        {
            get { return mNumeroGiorni; }
            set
            {
                if (mNumeroGiorni != value)
                {
                    RaiseNotifyPropertyChanging("NumeroGiorni");
                    mNumeroGiorni = value;
                    RaiseNotifyPropertyChanged("NumeroGiorni");
                }
            } 
        }

        #endregion

        #region public int NumeroSettimane

        /// <summary>
        /// The same guard applies here; zero and negative values are stored as given.
        /// </summary>
        private int mNumeroSettimane;
        [DataMember]
        public int NumeroSettimane
        {
            get { return mNumeroSettimane; }
            set
            {
                if (mNumeroSettimane != value)
                {
                    RaiseNotifyPropertyChanging("NumeroSettimane");
                    mNumeroSettimane = value;
                    RaiseNotifyPropertyChanged("NumeroSettimane");
                }
            } 
        }

        #endregion

        #region public bool GiornoSettimanaLunedi

        /// <summary>
        /// The seven GiornoSettimana flags, from here to GiornoSettimanaDomenica, are independent
        /// booleans that are all false on a new instance. Nothing requires at least one of them to
        /// be true or ties them to NumeroSettimane.
        /// </summary>
        private bool mGiornoSettimanaLunedi;
        [DataMember]
        public bool GiornoSettimanaLunedi
        {
            get { return mGiornoSettimanaLunedi; }
            set
            {
                // On a new instance, setting true raises both notifications once, setting true
                // again raises none, and setting false raises none because false is already the
                // stored value.
                if (mGiornoSettimanaLunedi != value)
                {
                    RaiseNotifyPropertyChanging("GiornoSettimanaLunedi");
                    mGiornoSettimanaLunedi = value;
                    RaiseNotifyPropertyChanged("GiornoSettimanaLunedi");
                }
            } 
        }

        #endregion
        #region public bool GiornoSettimanaMartedi

        /// <summary>
        /// Independent of the other six flags; setting it never changes or notifies them.
        /// </summary>
        private bool mGiornoSettimanaMartedi;
        [DataMember]
        public bool GiornoSettimanaMartedi
        {
            get { return mGiornoSettimanaMartedi; }
            set
            {
                if (mGiornoSettimanaMartedi != value)
                {
                    RaiseNotifyPropertyChanging("GiornoSettimanaMartedi");
                    mGiornoSettimanaMartedi = value;
                    RaiseNotifyPropertyChanged("GiornoSettimanaMartedi");
                }
            } 
        }

        #endregion
        #region public bool GiornoSettimanaMercoledi

        /// <summary>
        /// Same pattern as the flags above, with its own literal name in the notifications.
        /// </summary>
        private bool mGiornoSettimanaMercoledi;
        [DataMember]
        public bool GiornoSettimanaMercoledi
        {
            get { return mGiornoSettimanaMercoledi; }
            set
            {
                if (mGiornoSettimanaMercoledi != value)
                {
                    RaiseNotifyPropertyChanging("GiornoSettimanaMercoledi");
                    mGiornoSettimanaMercoledi = value;
                    RaiseNotifyPropertyChanged("GiornoSettimanaMercoledi");
                }
            } 
        }

        #endregion
        #region public bool GiornoSettimanaGiovedi

        private bool mGiornoSettimanaGiovedi;
        [DataMember]
        public bool GiornoSettimanaGiovedi
        {
            get { return mGiornoSettimanaGiovedi; }
            set
            {
                if (mGiornoSettimanaGiovedi != value)
                {
                    RaiseNotifyPropertyChanging("GiornoSettimanaGiovedi");
                    mGiornoSettimanaGiovedi = value;
                    RaiseNotifyPropertyChanged("GiornoSettimanaGiovedi");
                }
            } 
        }

        #endregion
        #region public bool GiornoSettimanaVenerdi

        /// <summary>
        /// Same pattern; nothing in this class reads the flags, so their meaning rests with whoever
        /// consumes the entity.
        /// </summary>
        private bool mGiornoSettimanaVenerdi;
        [DataMember]
        public bool GiornoSettimanaVenerdi
        {
            get { return mGiornoSettimanaVenerdi; }
            set
            {
                if (mGiornoSettimanaVenerdi != value)
                {
                    RaiseNotifyPropertyChanging("GiornoSettimanaVenerdi");
                    mGiornoSettimanaVenerdi = value;
                    RaiseNotifyPropertyChanged("GiornoSettimanaVenerdi");
                }
            } 
        }

        #endregion
        #region public bool GiornoSettimanaSabato

        private bool mGiornoSettimanaSabato;
        [DataMember]
        public bool GiornoSettimanaSabato
        {
            get { return mGiornoSettimanaSabato; }
            set
            {
                if (mGiornoSettimanaSabato != value)
                {
                    RaiseNotifyPropertyChanging("GiornoSettimanaSabato");
                    mGiornoSettimanaSabato = value;
                    RaiseNotifyPropertyChanged("GiornoSettimanaSabato");
                }
            } 
        }

        #endregion
        #region public bool GiornoSettimanaDomenica

        /// <summary>
        /// Last of the seven flags; like the others it defaults to false and is notified only when
        /// its value actually changes.
        /// </summary>
        private bool mGiornoSettimanaDomenica;
        [DataMember]
        public bool GiornoSettimanaDomenica
        {
            get { return mGiornoSettimanaDomenica; }
            set
            {
                if (mGiornoSettimanaDomenica != value)
                {
                    RaiseNotifyPropertyChanging("GiornoSettimanaDomenica");
                    mGiornoSettimanaDomenica = value;
                    RaiseNotifyPropertyChanged("GiornoSettimanaDomenica");
                }
            } 
        }

        #endregion

        #region public Int32 NumeroGiornoMese

        /// <summary>
        /// An unchecked Int32, so values outside any calendar range, such as 0 or 40, are kept.
        /// </summary>
        private Int32 mNumeroGiornoMese;
        [DataMember]
        public Int32 NumeroGiornoMese
        {
            get { return mNumeroGiornoMese; }
            set
            {
                if (mNumeroGiornoMese != value)
                {
                    RaiseNotifyPropertyChanging("NumeroGiornoMese");
                    mNumeroGiornoMese = value;
                    RaiseNotifyPropertyChanged("NumeroGiornoMese");
                }
            } 
        }

        #endregion
        #region public int OgniMese

        /// <summary>
        /// OgniMese and OgniMeseSettimana are separate ints with their own notifications; setting
        /// one leaves the other unchanged.
        /// </summary>
        private int mOgniMese;
        [DataMember]
        public int OgniMese
        {
            get { return mOgniMese; }
            set
            {
                if (mOgniMese != value)
                {
                    RaiseNotifyPropertyChanging("OgniMese");
                    mOgniMese = value;
                    RaiseNotifyPropertyChanged("OgniMese");
                }
            } 
        }

        #endregion

        #region public RicorrenzaMensileGiorno RicorrenzaMensileGiorno

        /// <summary>
        /// RicorrenzaMensileGiorno and RicorrenzaAnnualeGiorno share this enum type but use
        /// separate fields and notification names.
        /// </summary>
        private RicorrenzaMensileGiorno mRicorrenzaMensileGiorno;
        [DataMember]
        public RicorrenzaMensileGiorno RicorrenzaMensileGiorno
        {
            get { return mRicorrenzaMensileGiorno; }
            set
            {
                if (mRicorrenzaMensileGiorno != value)
                {
                    RaiseNotifyPropertyChanging("RicorrenzaMensileGiorno");
                    mRicorrenzaMensileGiorno = value;
                    RaiseNotifyPropertyChanged("RicorrenzaMensileGiorno");
                }
            } 
        }

        #endregion
        #region public RicorrenzaMensileGiornoSettimana RicorrenzaMensileGiornoSettimana

        /// <summary>
        /// RicorrenzaMensileGiornoSettimana and RicorrenzaAnnualeGiornoSettimana also share one
        /// enum type with separate storage.
        /// </summary>
        private RicorrenzaMensileGiornoSettimana mRicorrenzaMensileGiornoSettimana;
        [DataMember]
        public RicorrenzaMensileGiornoSettimana RicorrenzaMensileGiornoSettimana
        {
            get { return mRicorrenzaMensileGiornoSettimana; }
            set
            {
                if (mRicorrenzaMensileGiornoSettimana != value)
                {
                    RaiseNotifyPropertyChanging("RicorrenzaMensileGiornoSettimana");
                    mRicorrenzaMensileGiornoSettimana = value;
                    RaiseNotifyPropertyChanged("RicorrenzaMensileGiornoSettimana");
                }
            } 
        }

        #endregion
        #region public RicorrenzaMensileGiorno RicorrenzaAnnualeGiorno

        private RicorrenzaMensileGiorno mRicorrenzaAnnualeGiorno;
        [DataMember]
        public RicorrenzaMensileGiorno RicorrenzaAnnualeGiorno
        {
            get { return mRicorrenzaAnnualeGiorno; }
            set
            {
                if (mRicorrenzaAnnualeGiorno != value)
                {
                    RaiseNotifyPropertyChanging("RicorrenzaAnnualeGiorno");
                    mRicorrenzaAnnualeGiorno = value;
                    RaiseNotifyPropertyChanged("RicorrenzaAnnualeGiorno");
                }
            } 
        }

        #endregion
        #region public RicorrenzaMensileGiornoSettimana RicorrenzaAnnualeGiornoSettimana

        private RicorrenzaMensileGiornoSettimana mRicorrenzaAnnualeGiornoSettimana;
        [DataMember]
        public RicorrenzaMensileGiornoSettimana RicorrenzaAnnualeGiornoSettimana
        {
            get { return mRicorrenzaAnnualeGiornoSettimana; }
            set
            {
                if (mRicorrenzaAnnualeGiornoSettimana != value)
                {
                    RaiseNotifyPropertyChanging("RicorrenzaAnnualeGiornoSettimana");
                    mRicorrenzaAnnualeGiornoSettimana = value;
                    RaiseNotifyPropertyChanged("RicorrenzaAnnualeGiornoSettimana");
                }
            } 
        }

        #endregion
        #region public int OgniMeseSettimana

        /// <summary>
        /// No relation to NumeroSettimane or the flags is enforced; the value is stored as given.
        /// </summary>
        private int mOgniMeseSettimana;
        [DataMember]
        public int OgniMeseSettimana
        {
            get { return mOgniMeseSettimana; }
            set
            {
                if (mOgniMeseSettimana != value)
                {
                    RaiseNotifyPropertyChanging("OgniMeseSettimana");
                    mOgniMeseSettimana = value;
                    RaiseNotifyPropertyChanged("OgniMeseSettimana");
                }
            } 
        }

        #endregion

        #region public TipoFineRicorrenza TipoFineRicorrenza

        /// <summary>
        /// TipoFineRicorrenza sits alongside NumeroRicorrenzeFine and GiornoFine. Its setter does
        /// not clear whichever of those is not in use, so both keep their last values.
        /// </summary>
        private TipoFineRicorrenza mTipoFineRicorrenza;
        [DataMember]
        public TipoFineRicorrenza TipoFineRicorrenza
        {
            get { return mTipoFineRicorrenza; }
            set
            {
                if (mTipoFineRicorrenza != value)
                {
                    RaiseNotifyPropertyChanging("TipoFineRicorrenza");
                    mTipoFineRicorrenza = value;
                    RaiseNotifyPropertyChanged("TipoFineRicorrenza");
                }
            } 
        }

        #endregion
        #region public int NumeroRicorrenzeFine

        /// <summary>
        /// An unchecked int, so 0 or a negative count is stored as given.
        /// </summary>
        private int mNumeroRicorrenzeFine;
        [DataMember]
        public int NumeroRicorrenzeFine
        {
            get { return mNumeroRicorrenzeFine; }
            set
            {
                if (mNumeroRicorrenzeFine != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRicorrenzeFine");
                    mNumeroRicorrenzeFine = value;
                    RaiseNotifyPropertyChanged("NumeroRicorrenzeFine");
                }
            } 
        }

        #endregion
        #region public DateTime GiornoFine

        /// <summary>
        /// Starts at DateTime.MinValue on a new instance and is never compared with StartDate, so
        /// an end earlier than the start is accepted.
        /// </summary>
        private DateTime mGiornoFine;
        [DataMember]
        public DateTime GiornoFine
        {
            get { return mGiornoFine; }
            set
            {
                // DateTime's != compares ticks only. Assigning the same instant with a different
                // Kind counts as no change: the field keeps its old Kind and no events fire.
                if (mGiornoFine != value)
                {
                    RaiseNotifyPropertyChanging("GiornoFine");
                    mGiornoFine = value;
                    RaiseNotifyPropertyChanged("GiornoFine");
                }
            } 
        }

        #endregion

        /// <summary>
        /// Unlike the properties above, RecurrenceInfo and StartDate are auto-properties, so
        /// setting them raises no changing or changed notification and bound listeners are not told
        /// of updates.
        /// </summary>
        [DataMember]
        public string RecurrenceInfo { get; set; }

        /// <summary>
        /// Defaults to DateTime.MinValue and has no relation to GiornoFine enforced here.
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }
        
        #endregion
        // ---------------------------------------------------------------------------
        #region Costructors

        #endregion
        // ---------------------------------------------------------------------------
        #region Metodi Ereditati

        protected override void OnIsValid(MessageList messageList)
        {
            
        }

        #endregion
        // ---------------------------------------------------------------------------
        #region Metodi Privati

        #endregion
    }
    // ---------------------------------------------------------------------------
}
