/*
 * Represents one row of the first dashboard's result set: a synchronization id and type, a row id
 * and number, an execution date and time, and an error type with its text. It derives from
 * AbstractTempTableItem and adds only properties. Each setter writes its field and raises changing
 * and changed notifications around the write, and only when the value differs under !=. The
 * serialized names R1 to R8 are short codes, while the Column attributes give the names it is
 * mapped under.
 */
namespace Pellarex.Servizi
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaCruscottoConnettoreFluida : AbstractTempTableItem
    {
        /// <summary>
        /// A new row holds 0 until a caller assigns an id. Nothing here links it to
        /// IdSincronizzazioneCorrente on the dashboard.
        /// </summary>
        private int mIdSincronizzazione;
        [DataMember(Name = "R1")]
        [Column(Name = "IdSincronizzazione")]
        public int IdSincronizzazione
        {
            get { return mIdSincronizzazione; }
            set
            {
                if (mIdSincronizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdSincronizzazione");
                    mIdSincronizzazione = value;
                    this.RaiseNotifyPropertyChanged("IdSincronizzazione");
                }
            }
        }

        /// <summary>
        /// Holds the non-Report enum, unlike the dashboard's TipoSincronizzazione, so copying
        /// between them needs a cast.
        /// </summary>
        private TipoSincronizzazioneConnettoreFluida mTipoSincronizzazione;
        [DataMember(Name = "R2")]
        [Column(Name = "TipoSincronizzazione")]
        public TipoSincronizzazioneConnettoreFluida TipoSincronizzazione
        {
            get { return mTipoSincronizzazione; }
            set
            {
                if (mTipoSincronizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSincronizzazione");
                    mTipoSincronizzazione = value;
                    this.RaiseNotifyPropertyChanged("TipoSincronizzazione");
                }
            }
        }

        private int mIdRiga;
        [DataMember(Name = "R3")]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// The property is NumeroRiga but its Column name is NrRiga, so a search by column name
        /// will not find the property name. As a short, it holds values from -32768 to 32767.
        /// </summary>
        private short mNumeroRiga;
        [DataMember(Name = "R4")]
        [Column(Name = "NrRiga")]
        public short NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Date and time are kept in separate fields: the time of day is in OraEsecuzione as an
        /// int, not in this DateTime.
        /// </summary>
        private DateTime mDataEsecuzione;
        [DataMember(Name = "R5")]
        [Column(Name = "DataEsecuzione")]
        public DateTime DataEsecuzione
        {
            get { return mDataEsecuzione; }
            set
            {
                if (mDataEsecuzione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataEsecuzione");
                    mDataEsecuzione = value;
                    this.RaiseNotifyPropertyChanged("DataEsecuzione");
                }
            }
        }

        /// <summary>
        /// The int is stored as given. No range or format is checked in this setter.
        /// </summary>
        private int mOraEsecuzione;
        [DataMember(Name = "R6")]
        [Column(Name = "OraEsecuzione")]
        public int OraEsecuzione
        {
            get { return mOraEsecuzione; }
            set
            {
                if (mOraEsecuzione != value)
                {
                    this.RaiseNotifyPropertyChanging("OraEsecuzione");
                    mOraEsecuzione = value;
                    this.RaiseNotifyPropertyChanged("OraEsecuzione");
                }
            }
        }

        /// <summary>
        /// Strings compare by value under != in C#, so null and an empty string count as different
        /// and switching between them raises notifications.
        /// </summary>
        private string mTipoErrore;
        [DataMember(Name = "R7")]
        [Column(Name = "TipoErrore")]
        public string TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                if (mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

        /// <summary>
        /// R8 is the last serialized member, and the error text has no length limit in this class.
        /// </summary>
        private string mErrore;
        [DataMember(Name = "R8")]
        [Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }
            set
            {
                if (mErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    this.RaiseNotifyPropertyChanged("Errore");
                }
            }
        }
    }
}
