/*
 * Holds a year's Intrastat parameters as a serializable card entity. The stored values are a year,
 * one TipoPeriodicitaIntrastat value per month kept separately for Cessioni and Acquisti, a
 * customs section string, the last list number and four statistical-value flags. Every mapped
 * property sits on a private field behind a setter that first compares the new value. Only on a
 * real change does it raise a changing notification, write the field and raise a changed
 * notification. OnIsValid adds an error for added or modified records dated before 2010.
 * MovimentiIntrastat pairs a TipoElencoIntrastat with a month and is carried in a list that is
 * serialized but has no column mapping.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The data contract namespace is fixed on the class, so both ends of any exchange of
    /// serialized instances must use the same one; changing it changes the names under which
    /// members are written.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriIntrastatEntity : AbstractCardEntity
    {
        #region Proprietà di Entity

        /// <summary>
        /// Backing field for Anno. As a short it starts at 0, which OnIsValid rejects for new or
        /// modified records because 0 is below 2010.
        /// </summary>
        private short mAnno;

        /// <summary>
        /// Twelve Cessioni fields follow, January to December, each read and written only through
        /// its property. Until assigned or loaded, each holds the enum's zero value, which the
        /// language gives every enum field by default.
        /// </summary>
        private TipoPeriodicitaIntrastat mCessioniGennaio;

        private TipoPeriodicitaIntrastat mCessioniFebbraio;

        private TipoPeriodicitaIntrastat mCessioniMarzo;

        private TipoPeriodicitaIntrastat mCessioniAprile;

        private TipoPeriodicitaIntrastat mCessioniMaggio;

        private TipoPeriodicitaIntrastat mCessioniGiugno;

        private TipoPeriodicitaIntrastat mCessioniLuglio;

        private TipoPeriodicitaIntrastat mCessioniAgosto;

        private TipoPeriodicitaIntrastat mCessioniSettembre;

        private TipoPeriodicitaIntrastat mCessioniOttobre;

        private TipoPeriodicitaIntrastat mCessioniNovembre;

        private TipoPeriodicitaIntrastat mCessioniDicembre;

        /// <summary>
        /// Twelve Acquisti fields in the same January-to-December order as the Cessioni block,
        /// mapped to columns Acquisti_01 through Acquisti_12.
        /// </summary>
        private TipoPeriodicitaIntrastat mAcquistiGennaio;

        private TipoPeriodicitaIntrastat mAcquistiFebbraio;

        private TipoPeriodicitaIntrastat mAcquistiMarzo;

        private TipoPeriodicitaIntrastat mAcquistiAprile;

        private TipoPeriodicitaIntrastat mAcquistiMaggio;

        private TipoPeriodicitaIntrastat mAcquistiGiugno;

        private TipoPeriodicitaIntrastat mAcquistiLuglio;

        private TipoPeriodicitaIntrastat mAcquistiAgosto;

        private TipoPeriodicitaIntrastat mAcquistiSettembre;

        private TipoPeriodicitaIntrastat mAcquistiOttobre;

        private TipoPeriodicitaIntrastat mAcquistiNovembre;

        private TipoPeriodicitaIntrastat mAcquistiDicembre;

        // Sezione Doganale
        private string mSezioneDoganale;

        /// <summary>
        /// Starts at 0. Nothing in this class increments it, so it changes only when a caller or
        /// loader assigns NumeroUltimoElenco.
        /// </summary>
        private int mNumeroUltimoElenco;

        /// <summary>
        /// Four flags, a value flag and a control flag for each of Cessioni and Acquisti, all false
        /// until set. No code here links a control flag to its value flag, so either can be true
        /// alone.
        /// </summary>
        private bool mCessioniValoriStatistici;

        private bool mCessioniControlloValoriStatistici;

        private bool mAcquistiValoriStatistici;

        private bool mAcquistiControlloValoriStatistici;

        /// <summary>
        /// Anno is the only property in this class carrying Required; its range is checked
        /// separately in OnIsValid.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                // Because of the equality guard, assigning the current value raises no events. On
                // a real change the changing notification goes out before the write, so a handler
                // reading Anno still sees the old year; the changed notification comes after, when
                // it sees the new one.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");

                    mAnno = value;

                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        // Cessioni Gennaio
        [DataMember]
        [Column(Name = "Cessioni_01")]
        public TipoPeriodicitaIntrastat CessioniGennaio
        {
            // Column names encode the month as a two-digit suffix, from Cessioni_01 for January to
            // Cessioni_12 for December. A property placed on the wrong suffix would load another
            // month's value.
            get { return mCessioniGennaio; }
            set
            {
                if (mCessioniGennaio != value)
                {
                    // The string passed to both notifications must match the property name
                    // exactly, since it is the only thing that tells listeners which property
                    // changed. A typo would report a name that does not exist on this class.
                    RaiseNotifyPropertyChanging("CessioniGennaio");

                    mCessioniGennaio = value;

                    RaiseNotifyPropertyChanged("CessioniGennaio");
                }
            }
        }

        // cessioni febbraio
        [DataMember]
        [Column(Name = "Cessioni_02")]
        public TipoPeriodicitaIntrastat CessioniFebbraio
        {
            get { return mCessioniFebbraio; }
            set
            {
                // Assigning through the property, not the field, is what makes a change
                // observable. Code inside the class that writes mCessioniFebbraio directly skips
                // both notifications.
                if (mCessioniFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("CessioniFebbraio");

                    mCessioniFebbraio = value;

                    RaiseNotifyPropertyChanged("CessioniFebbraio");
                }
            }
        }

        // Cessioni Marzo
        [DataMember]
        [Column(Name = "Cessioni_03")]
        public TipoPeriodicitaIntrastat CessioniMarzo
        {
            get { return mCessioniMarzo; }
            set
            {
                if (mCessioniMarzo != value)
                {
                    RaiseNotifyPropertyChanging("CessioniMarzo");

                    mCessioniMarzo = value;

                    RaiseNotifyPropertyChanged("CessioniMarzo");
                }
            }
        }

        // Cessioni Aprile
        [DataMember]
        [Column(Name = "Cessioni_04")]
        public TipoPeriodicitaIntrastat CessioniAprile
        {
            get { return mCessioniAprile; }
            set
            {
                if (mCessioniAprile != value)
                {
                    RaiseNotifyPropertyChanging("CessioniAprile");

                    mCessioniAprile = value;

                    RaiseNotifyPropertyChanged("CessioniAprile");
                }
            }
        }

        // Cessioni Maggio
        [DataMember]
        [Column(Name = "Cessioni_05")]
        public TipoPeriodicitaIntrastat CessioniMaggio
        {
            get { return mCessioniMaggio; }
            set
            {
                if (mCessioniMaggio != value)
                {
                    RaiseNotifyPropertyChanging("CessioniMaggio");

                    mCessioniMaggio = value;

                    RaiseNotifyPropertyChanged("CessioniMaggio");
                }
            }
        }

        // Cessioni Giugno
        [DataMember]
        [Column(Name = "Cessioni_06")]
        public TipoPeriodicitaIntrastat CessioniGiugno
        {
            get { return mCessioniGiugno; }
            set
            {
                if (mCessioniGiugno != value)
                {
                    RaiseNotifyPropertyChanging("CessioniGiugno");

                    mCessioniGiugno = value;

                    RaiseNotifyPropertyChanged("CessioniGiugno");
                }
            }
        }

        // Cessioni Luglio
        [DataMember]
        [Column(Name = "Cessioni_07")]
        public TipoPeriodicitaIntrastat CessioniLuglio
        {
            get { return mCessioniLuglio; }
            set
            {
                if (mCessioniLuglio != value)
                {
                    // No check ties the Cessioni and Acquisti values of the same month together;
                    // each month on each side is set independently.
                    RaiseNotifyPropertyChanging("CessioniLuglio");

                    mCessioniLuglio = value;

                    RaiseNotifyPropertyChanged("CessioniLuglio");
                }
            }
        }

        // Cessioni Agosto
        [DataMember]
        [Column(Name = "Cessioni_08")]
        public TipoPeriodicitaIntrastat CessioniAgosto
        {
            get { return mCessioniAgosto; }
            set
            {
                if (mCessioniAgosto != value)
                {
                    RaiseNotifyPropertyChanging("CessioniAgosto");

                    mCessioniAgosto = value;

                    RaiseNotifyPropertyChanged("CessioniAgosto");
                }
            }
        }

        // Cessioni Settembre
        [DataMember]
        [Column(Name = "Cessioni_09")]
        public TipoPeriodicitaIntrastat CessioniSettembre
        {
            get { return mCessioniSettembre; }
            set
            {
                // Enum != compares underlying values, so two differently named enum members
                // sharing a number would count as equal and raise nothing.
                if (mCessioniSettembre != value)
                {
                    RaiseNotifyPropertyChanging("CessioniSettembre");

                    mCessioniSettembre = value;

                    RaiseNotifyPropertyChanged("CessioniSettembre");
                }
            }
        }

        // Cessioni Ottobre
        [DataMember]
        [Column(Name = "Cessioni_10")]
        public TipoPeriodicitaIntrastat CessioniOttobre
        {
            get { return mCessioniOttobre; }
            set
            {
                if (mCessioniOttobre != value)
                {
                    RaiseNotifyPropertyChanging("CessioniOttobre");

                    mCessioniOttobre = value;

                    RaiseNotifyPropertyChanged("CessioniOttobre");
                }
            }
        }

        // Cessioni Novembre
        [DataMember]
        [Column(Name = "Cessioni_11")]
        public TipoPeriodicitaIntrastat CessioniNovembre
        {
            get { return mCessioniNovembre; }
            set
            {
                if (mCessioniNovembre != value)
                {
                    RaiseNotifyPropertyChanging("CessioniNovembre");

                    mCessioniNovembre = value;

                    RaiseNotifyPropertyChanged("CessioniNovembre");
                }
            }
        }

        // Cessioni Dicembre
        [DataMember]
        [Column(Name = "Cessioni_12")]
        public TipoPeriodicitaIntrastat CessioniDicembre
        {
            get { return mCessioniDicembre; }
            set
            {
                if (mCessioniDicembre != value)
                {
                    RaiseNotifyPropertyChanging("CessioniDicembre");

                    mCessioniDicembre = value;

                    RaiseNotifyPropertyChanged("CessioniDicembre");
                }
            }
        }

        // Acquisti Gennaio
        [DataMember]
        [Column(Name = "Acquisti_01")]
        public TipoPeriodicitaIntrastat AcquistiGennaio
        {
            get { return mAcquistiGennaio; }
            set
            {
                // Acquisti_01 is January on the Acquisti side; its guard and notification order
                // are the same as in the Cessioni setters.
                if (mAcquistiGennaio != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiGennaio");

                    mAcquistiGennaio = value;

                    RaiseNotifyPropertyChanged("AcquistiGennaio");
                }
            }
        }

        // Acquisti Febbraio
        [DataMember]
        [Column(Name = "Acquisti_02")]
        public TipoPeriodicitaIntrastat AcquistiFebbraio
        {
            get { return mAcquistiFebbraio; }
            set
            {
                if (mAcquistiFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiFebbraio");

                    mAcquistiFebbraio = value;

                    RaiseNotifyPropertyChanged("AcquistiFebbraio");
                }
            }
        }

        // Acquisti Marzo
        [DataMember]
        [Column(Name = "Acquisti_03")]
        public TipoPeriodicitaIntrastat AcquistiMarzo
        {
            get { return mAcquistiMarzo; }
            set
            {
                if (mAcquistiMarzo != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiMarzo");

                    mAcquistiMarzo = value;

                    RaiseNotifyPropertyChanged("AcquistiMarzo");
                }
            }
        }

        // Acquisti Aprile
        [DataMember]
        [Column(Name = "Acquisti_04")]
        public TipoPeriodicitaIntrastat AcquistiAprile
        {
            get { return mAcquistiAprile; }
            set
            {
                if (mAcquistiAprile != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiAprile");

                    mAcquistiAprile = value;

                    RaiseNotifyPropertyChanged("AcquistiAprile");
                }
            }
        }

        // Acquisti Maggio
        [DataMember]
        [Column(Name = "Acquisti_05")]
        public TipoPeriodicitaIntrastat AcquistiMaggio
        {
            get { return mAcquistiMaggio; }
            set
            {
                if (mAcquistiMaggio != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiMaggio");

                    mAcquistiMaggio = value;

                    RaiseNotifyPropertyChanged("AcquistiMaggio");
                }
            }
        }

        // Acquisti Giugno
        [DataMember]
        [Column(Name = "Acquisti_06")]
        public TipoPeriodicitaIntrastat AcquistiGiugno
        {
            get { return mAcquistiGiugno; }
            set
            {
                if (mAcquistiGiugno != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiGiugno");

                    mAcquistiGiugno = value;

                    RaiseNotifyPropertyChanged("AcquistiGiugno");
                }
            }
        }

        // Acquisti Luglio
        [DataMember]
        [Column(Name = "Acquisti_07")]
        public TipoPeriodicitaIntrastat AcquistiLuglio
        {
            get { return mAcquistiLuglio; }
            set
            {
                // Setting several months in a row raises a separate changing/changed pair for
                // every month whose value actually differs.
                if (mAcquistiLuglio != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiLuglio");

                    mAcquistiLuglio = value;

                    RaiseNotifyPropertyChanged("AcquistiLuglio");
                }
            }
        }

        // Acquisti Agosto
        [DataMember]
        [Column(Name = "Acquisti_08")]
        public TipoPeriodicitaIntrastat AcquistiAgosto
        {
            get { return mAcquistiAgosto; }
            set
            {
                if (mAcquistiAgosto != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiAgosto");

                    mAcquistiAgosto = value;

                    RaiseNotifyPropertyChanged("AcquistiAgosto");
                }
            }
        }

        // Acquisti Settembre
        [DataMember]
        [Column(Name = "Acquisti_09")]
        public TipoPeriodicitaIntrastat AcquistiSettembre
        {
            get { return mAcquistiSettembre; }
            set
            {
                if (mAcquistiSettembre != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiSettembre");

                    mAcquistiSettembre = value;

                    RaiseNotifyPropertyChanged("AcquistiSettembre");
                }
            }
        }

        // Acquisti Ottobre
        [DataMember]
        [Column(Name = "Acquisti_10")]
        public TipoPeriodicitaIntrastat AcquistiOttobre
        {
            get { return mAcquistiOttobre; }
            set
            {
                if (mAcquistiOttobre != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiOttobre");

                    mAcquistiOttobre = value;

                    RaiseNotifyPropertyChanged("AcquistiOttobre");
                }
            }
        }

        // Acquisti Novembre
        [DataMember]
        [Column(Name = "Acquisti_11")]
        public TipoPeriodicitaIntrastat AcquistiNovembre
        {
            get { return mAcquistiNovembre; }
            set
            {
                if (mAcquistiNovembre != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiNovembre");

                    mAcquistiNovembre = value;

                    RaiseNotifyPropertyChanged("AcquistiNovembre");
                }
            }
        }

        // Acquisti Dicembre
        [DataMember]
        [Column(Name = "Acquisti_12")]
        public TipoPeriodicitaIntrastat AcquistiDicembre
        {
            // Acquisti_12 is the last monthly property. The twenty-four monthly values are not
            // exposed as any collection, so code that walks all months must name each property.
            get { return mAcquistiDicembre; }
            set
            {
                if (mAcquistiDicembre != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiDicembre");

                    mAcquistiDicembre = value;

                    RaiseNotifyPropertyChanged("AcquistiDicembre");
                }
            }
        }

        // SEZIONE DOGANALE
        [DataMember]
        [Column(Name = "SezioneDoganale")]
        public string SezioneDoganale
        {
            // String != compares by value, so setting an equal but different string instance
            // raises nothing. Switching between null and an empty string does count as a change
            // and notifies.
            get { return mSezioneDoganale; }
            set
            {
                if (mSezioneDoganale != value)
                {
                    RaiseNotifyPropertyChanging("SezioneDoganale");
                    mSezioneDoganale = value;
                    RaiseNotifyPropertyChanged("SezioneDoganale");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroUltimoElenco")]
        public int NumeroUltimoElenco
        {
            // No bound or sign check is made: any int, including 0 or a negative number, is stored
            // as given.
            get { return mNumeroUltimoElenco; }
            set
            {
                if (mNumeroUltimoElenco != value)
                {
                    // The notifications bracket the write as in every other setter here, so
                    // listeners see the old number during the changing event.
                    RaiseNotifyPropertyChanging("NumeroUltimoElenco");
                    mNumeroUltimoElenco = value;
                    RaiseNotifyPropertyChanged("NumeroUltimoElenco");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cessioni_ValoriStatistici")]
        public bool CessioniValoriStatistici
        {
            get { return mCessioniValoriStatistici; }
            set
            {
                // Like the other flag setters, only a flip between true and false raises
                // notifications.
                if (mCessioniValoriStatistici != value)
                {
                    RaiseNotifyPropertyChanging("CessioniValoriStatistici");
                    mCessioniValoriStatistici = value;
                    RaiseNotifyPropertyChanged("CessioniValoriStatistici");
                }
            }
        }

        [DataMember]
        [Column(Name = "Cessioni_ControlloValoriStatistici")]
        public bool CessioniControlloValoriStatistici
        {
            get { return mCessioniControlloValoriStatistici; }
            set
            {
                if (mCessioniControlloValoriStatistici != value)
                {
                    // Changing this flag does not touch CessioniValoriStatistici; each of the four
                    // flags notifies only under its own name.
                    RaiseNotifyPropertyChanging("CessioniControlloValoriStatistici");
                    mCessioniControlloValoriStatistici = value;
                    RaiseNotifyPropertyChanged("CessioniControlloValoriStatistici");
                }
            }
        }

        [DataMember]
        [Column(Name = "Acquisti_ValoriStatistici")]
        public bool AcquistiValoriStatistici
        {
            get { return mAcquistiValoriStatistici; }
            set
            {
                if (mAcquistiValoriStatistici != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiValoriStatistici");
                    mAcquistiValoriStatistici = value;
                    RaiseNotifyPropertyChanged("AcquistiValoriStatistici");
                }
            }
        }

        [DataMember]
        [Column(Name = "Acquisti_ControlloValoriStatistici")]
        public bool AcquistiControlloValoriStatistici
        {
            get { return mAcquistiControlloValoriStatistici; }
            set
            {
                // Last of the mapped properties. The column names of the four flags put an
                // underscore after the direction prefix, unlike the property names.
                if (mAcquistiControlloValoriStatistici != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiControlloValoriStatistici");
                    mAcquistiControlloValoriStatistici = value;
                    RaiseNotifyPropertyChanged("AcquistiControlloValoriStatistici");
                }
            }
        }

        /// <summary>
        /// Serialized with the entity but, having no Column attribute, not mapped to a column like
        /// the properties above. It is not created here, so it stays null until assigned, and
        /// neither assigning nor editing the list raises change notifications.
        /// </summary>
        [DataMember]
        public List<MovimentiIntrastat> ListaMovimentiIntrastat { get; set; }

        #endregion Proprietà di Entity

        #region Override metodi di Entity

        /// <summary>
        /// Adds an error only when both conditions hold: the entity is Added or Modified, and Anno
        /// is below 2010. Example: a new record with Anno 2009 gets the error, while the same 2009
        /// on an entity in any other state passes, and 2010 passes in every state. A new record
        /// left at the default Anno 0 also fails.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if ((EntityState == CardEntityState.Added || EntityState == CardEntityState.Modified) &&
                Anno < 2010)
            {
                // The error is appended to messageList rather than thrown, so the method always
                // returns normally and the caller reads the outcome from the list; the property
                // name Anno is passed along with the error.
                messageList.Add(new MessageItem("Questa gestione è attiva solo dall'anno solare 2010", -1, "Anno", MessageType.Error));
            }

        }

        #endregion Override metodi di Entity
    }

    /// <summary>
    /// Plain holder with no data contract attribute and no change notifications. Mese is any int,
    /// because nothing here limits it to 1 through 12.
    /// </summary>
    public class MovimentiIntrastat
    {
        public TipoElencoIntrastat TipoIntra { get; set; }
        public int Mese { get; set; }
    }
}
