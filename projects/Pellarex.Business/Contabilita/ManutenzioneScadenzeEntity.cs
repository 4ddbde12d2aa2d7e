/*
 * Holds the filter values, selection counters and operation choice for a maintenance run over
 * due-date rows, plus the TempTable of rows being worked on. Every property is a DataMember backed
 * by a private field. Each setter compares the new value with the field and, only when they
 * differ, calls RaiseNotifyPropertyChanging, stores the value, then calls
 * RaiseNotifyPropertyChanged. ResetFiltri restores the defaults by assigning through those same
 * setters, reading ConsideraProvvisorie and the current UserContext as it goes. Callers therefore
 * set ConsideraProvvisorie before calling it when Provvisorie should follow that value.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The DataContract namespace and the DataMember attribute on each property decide what a
    /// DataContractSerializer writes; the private fields are not marked, so their values travel
    /// only through their properties.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ManutenzioneScadenzeEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Working set of rows exposed as Scadenze; this class stores the reference and never reads
        /// or changes the table's contents.
        /// </summary>
        private TempTable mScadenze;

        private string mTableNameScadenzeNuove;

        private Int32 mCountSelezione;

        private Int32 mCountSelezioneAperture;

        /// <summary>
        /// ResetFiltri fills this with a bitwise OR of two values, so one field can hold more than
        /// one counterpart type at once.
        /// </summary>
        private TipoControparteManutenzioneScadenze mTipoControparte;

        /// <summary>
        /// After ResetFiltri this lower bound holds DBHelper.NullDateValue, while the upper bound
        /// mADataScadenza holds the application date of UserContext.Current.
        /// </summary>
        private DateTime mDaDataScadenza;

        private DateTime mADataScadenza;

        /// <summary>
        /// ResetFiltri does not assign this field, so a reset keeps whatever lower document date
        /// was set before; ADataDocumento, by contrast, is reset.
        /// </summary>
        private DateTime mDaDataDocumento;

        private DateTime mADataDocumento;

        /// <summary>
        /// ResetFiltri sets this to 0.
        /// </summary>
        private Int32 mIdAnagrafica;

        /// <summary>
        /// ResetFiltri leaves this untouched, so the account filter survives a reset.
        /// </summary>
        private String mCodConto;

        private String mNumeroDocumento;

        private String mPartita;

        /// <summary>
        /// ResetFiltri fills this with the base currency from Common.CurrentUserContext.DivisaBase,
        /// giving the [Required] Divisa property a value after a reset.
        /// </summary>
        private String mDivisa;

        private Boolean mIncludiEffettiEsitati;

        /// <summary>
        /// ResetFiltri sets Definitive to true and copies ConsideraProvvisorie into mProvvisorie,
        /// so after a reset the two flags can differ.
        /// </summary>
        private Boolean mDefinitive;

        private Boolean mProvvisorie;

        private TipoRateManutenzioneScadenze mTipoRate;

        private TipoOperazioneManutenzioneScadenze mTipoOperazione;

        /// <summary>
        /// ResetFiltri does not assign this flag, so it keeps its value across resets.
        /// </summary>
        private Boolean mConsideraDateValidita;

        /// <summary>
        /// ResetFiltri reads this to seed Provvisorie; the copy happens once, so changing this flag
        /// later leaves Provvisorie as it was.
        /// </summary>
        private Boolean mConsideraProvvisorie;

        #region Contructor / Factory / Initialize
        /// <summary>
        /// Only chains to the base constructor, so every field starts at its type default until a
        /// setter or ResetFiltri assigns it: null strings and TempTable, 0, false,
        /// DateTime.MinValue and enum value 0.
        /// </summary>
        public ManutenzioneScadenzeEntity() : base() { }
        #endregion

        #region Validation
        /// <summary>
        /// Left empty, so this override adds no messages of its own to messageList; for example, it
        /// does not compare the Da and A dates.
        /// </summary>
        protected override void OnIsValid( MessageList messageList )
        {
        }
        #endregion

        #region Properties Entity
        [DataMember()]
        public TempTable Scadenze
        {
            get { return mScadenze; }
            set
            {
                // Checking before assigning means that writing the current value again raises
                // neither notification; Changing fires while the field still holds the old value,
                // and Changed fires after the store.
                if ( mScadenze != value )
                {
                    this.RaiseNotifyPropertyChanging( "Scadenze" );
                    mScadenze = value;
                    this.RaiseNotifyPropertyChanged( "Scadenze" );
                }
            }
        }

        [DataMember()]
        public String TableNameScadenzeNuove
        {
            get { return mTableNameScadenzeNuove; }
            set
            {
                // String != compares contents, not references, so an equal string built elsewhere
                // raises nothing; null and the empty string count as different values here.
                if ( mTableNameScadenzeNuove != value )
                {
                    this.RaiseNotifyPropertyChanging( "TableNameScadenzeNuove" );
                    mTableNameScadenzeNuove = value;
                    this.RaiseNotifyPropertyChanged( "TableNameScadenzeNuove" );
                }
            }
        }

        [DataMember()]
        public Int32 CountSelezione
        {
            get { return mCountSelezione; }
            set
            {
                if ( mCountSelezione != value )
                {
                    this.RaiseNotifyPropertyChanging( "CountSelezione" );
                    mCountSelezione = value;
                    this.RaiseNotifyPropertyChanged( "CountSelezione" );
                }
            }
        }

        [DataMember()]
        public Int32 CountSelezioneAperture
        {
            get { return mCountSelezioneAperture; }
            set
            {
                if ( mCountSelezioneAperture != value )
                {
                    this.RaiseNotifyPropertyChanging( "CountSelezioneAperture" );
                    mCountSelezioneAperture = value;
                    this.RaiseNotifyPropertyChanged( "CountSelezioneAperture" );
                }
            }
        }

        /// <summary>
        /// Tipo di controparte.
        /// </summary>
        [DataMember()]
        public TipoControparteManutenzioneScadenze TipoControparte
        {
            get { return mTipoControparte; }
            set
            {
                if ( mTipoControparte != value )
                {
                    this.RaiseNotifyPropertyChanging( "TipoControparte" );
                    mTipoControparte = value;
                    this.RaiseNotifyPropertyChanged( "TipoControparte" );
                }
            }
        }

        /// <summary>
        /// Inizio di un intervallo di date di scadenza. Nullo per non applicare il filtro.
        /// </summary>
        [DataMember()]
        public DateTime DaDataScadenza
        {
            get { return mDaDataScadenza; }
            set
            {
                // DateTime != compares ticks only, so two values for the same instant but with a
                // different Kind count as equal and raise no notification.
                if ( mDaDataScadenza != value )
                {
                    this.RaiseNotifyPropertyChanging( "DaDataScadenza" );
                    mDaDataScadenza = value;
                    this.RaiseNotifyPropertyChanged( "DaDataScadenza" );
                }
            }
        }

        /// <summary>
        /// Fine di un intervallo di date di scadenza. Nullo per non applicare il filtro.
        /// </summary>
        [DataMember()]
        public DateTime ADataScadenza
        {
            get { return mADataScadenza; }
            set
            {
                if ( mADataScadenza != value )
                {
                    this.RaiseNotifyPropertyChanging( "ADataScadenza" );
                    mADataScadenza = value;
                    this.RaiseNotifyPropertyChanged( "ADataScadenza" );
                }
            }
        }

        /// <summary>
        /// Inizio di un intervallo di date di documento. Nullo per non applicare il filtro.
        /// </summary>
        [DataMember()]
        public DateTime DaDataDocumento
        {
            get { return mDaDataDocumento; }
            set
            {
                if ( mDaDataDocumento != value )
                {
                    this.RaiseNotifyPropertyChanging( "DaDataDocumento" );
                    mDaDataDocumento = value;
                    this.RaiseNotifyPropertyChanged( "DaDataDocumento" );
                }
            }
        }

        /// <summary>
        /// Fine di un intervallo di date di documento. Nullo per non applicare il filtro.
        /// </summary>
        [DataMember()]
        public DateTime ADataDocumento
        {
            get { return mADataDocumento; }
            set
            {
                if ( mADataDocumento != value )
                {
                    this.RaiseNotifyPropertyChanging( "ADataDocumento" );
                    mADataDocumento = value;
                    this.RaiseNotifyPropertyChanged( "ADataDocumento" );
                }
            }
        }

        /// <summary>
        /// Anagrafica.
        /// </summary>
        [DataMember()]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if ( mIdAnagrafica != value )
                {
                    this.RaiseNotifyPropertyChanging( "IdAnagrafica" );
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged( "IdAnagrafica" );
                }
            }
        }

        /// <summary>
        /// Conto. VUoto o nullo per non applicare il filtro.
        /// </summary>
        [DataMember()]
        public String CodConto
        {
            get { return mCodConto; }
            set
            {
                if ( mCodConto != value )
                {
                    this.RaiseNotifyPropertyChanging( "CodConto" );
                    mCodConto = value;
                    this.RaiseNotifyPropertyChanged( "CodConto" );
                }
            }
        }

        /// <summary>
        /// Numero documento. Anche parziale. Vuoto o nullo per non applicare il filtro.
        /// </summary>
        [DataMember()]
        public String NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if ( mNumeroDocumento != value )
                {
                    this.RaiseNotifyPropertyChanging( "NumeroDocumento" );
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged( "NumeroDocumento" );
                }
            }
        }

        /// <summary>
        /// Numero partita. Anche parziale. Vuoto o nullo per non applicare il filtro.
        /// </summary>
        [DataMember()]
        public String Partita
        {
            get { return mPartita; }
            set
            {
                if ( mPartita != value )
                {
                    this.RaiseNotifyPropertyChanging( "Partita" );
                    mPartita = value;
                    this.RaiseNotifyPropertyChanged( "Partita" );
                }
            }
        }

        [DataMember()]
        [Required]
        public String Divisa
        {
            get { return mDivisa; }
            set
            {
                if ( mDivisa != value )
                {
                    this.RaiseNotifyPropertyChanging( "Divisa" );
                    mDivisa = value;
                    this.RaiseNotifyPropertyChanged( "Divisa" );
                }
            }
        }

        /// <summary>
        /// Se vero, include anche scadenze di effetti esitati.
        /// </summary>
        [DataMember()]
        public Boolean IncludiEffettiEsitati
        {
            get { return mIncludiEffettiEsitati; }
            set
            {
                if ( mIncludiEffettiEsitati != value )
                {
                    this.RaiseNotifyPropertyChanging( "IncludiEffettiEsitati" );
                    mIncludiEffettiEsitati = value;
                    this.RaiseNotifyPropertyChanged( "IncludiEffettiEsitati" );
                }
            }
        }

        /// <summary>
        /// Se vero includi scadenze definitive.
        /// </summary>
        [DataMember()]
        public Boolean Definitive
        {
            get { return mDefinitive; }
            set
            {
                if ( mDefinitive != value )
                {
                    this.RaiseNotifyPropertyChanging( "Definitive" );
                    mDefinitive = value;
                    this.RaiseNotifyPropertyChanged( "Definitive" );
                }
            }
        }

        /// <summary>
        /// Se vero include scadenze provvisore
        /// </summary>
        [DataMember()]
        public Boolean Provvisorie
        {
            get { return mProvvisorie; }
            set
            {
                if ( mProvvisorie != value )
                {
                    this.RaiseNotifyPropertyChanging( "Provvisorie" );
                    mProvvisorie = value;
                    this.RaiseNotifyPropertyChanged( "Provvisorie" );
                }
            }
        }

        /// <summary>
        /// Tipo rate di pagamento, con o senza bollo. Il riferimento è il bollo sulle riba, ovvero la prima scadenza aggregato per documento per contropartita.
        /// </summary>
        [DataMember()]
        public TipoRateManutenzioneScadenze TipoRate
        {
            get { return mTipoRate; }
            set
            {
                if ( mTipoRate != value )
                {
                    this.RaiseNotifyPropertyChanging( "TipoRate" );
                    mTipoRate = value;
                    this.RaiseNotifyPropertyChanged( "TipoRate" );
                }
            }
        }

        /// <summary>
        /// Operazione di manutenzione da eseguire.
        /// </summary>
        [DataMember()]
        public TipoOperazioneManutenzioneScadenze TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                if ( mTipoOperazione != value )
                {
                    this.RaiseNotifyPropertyChanging( "TipoOperazione" );
                    mTipoOperazione = value;
                    this.RaiseNotifyPropertyChanged( "TipoOperazione" );
                }
            }
        }

        [DataMember()]
        public Boolean ConsideraDateValidita
        {
            get { return mConsideraDateValidita; }
            set
            {
                if ( mConsideraDateValidita != value )
                {
                    this.RaiseNotifyPropertyChanging( "ConsideraDateValidita" );
                    mConsideraDateValidita = value;
                    this.RaiseNotifyPropertyChanged( "ConsideraDateValidita" );
                }
            }
        }

        [DataMember()]
        public Boolean ConsideraProvvisorie
        {
            get { return mConsideraProvvisorie; }
            set
            {
                if ( mConsideraProvvisorie != value )
                {
                    this.RaiseNotifyPropertyChanging( "ConsideraProvvisorie" );
                    mConsideraProvvisorie = value;
                    this.RaiseNotifyPropertyChanged( "ConsideraProvvisorie" );
                }
            }
        }
        #endregion
        #region Methods Public
        /// <summary>
        /// Restores the default filters through the property setters, so each value that actually
        /// changes raises Changing and Changed. Scadenze, TableNameScadenzeNuove, CountSelezione,
        /// CountSelezioneAperture, DaDataDocumento, CodConto, ConsideraDateValidita and
        /// ConsideraProvvisorie are not assigned here and keep their current values.
        /// </summary>
        public void ResetFiltri()
        {
            // The bitwise OR combines both counterpart values into one, so the default covers
            // Clienti and Fornitori together.
            TipoControparte = TipoControparteManutenzioneScadenze.Clienti | TipoControparteManutenzioneScadenze.Fornitori;
            IdAnagrafica = 0;
            // This uses the empty string rather than null. On a fresh object the field starts as
            // null, so this line counts as a change and raises notifications.
            NumeroDocumento = string.Empty;
            Partita = string.Empty;
            ADataDocumento = DBHelper.NullDateValue;
            // The due-date upper bound takes the application date held in UserContext.Current, not
            // the system clock.
            ADataScadenza = UserContext.Current.DataApplicazione;
            DaDataScadenza = DBHelper.NullDateValue;
            Definitive = true;
            // Order matters: Provvisorie copies whatever ConsideraProvvisorie holds at this
            // moment, and later changes to ConsideraProvvisorie do not reach it.
            Provvisorie = ConsideraProvvisorie;
            TipoRate = TipoRateManutenzioneScadenze.Tutte;
            IncludiEffettiEsitati = false;
            // Together with the application date above, this makes the result of a reset depend on
            // UserContext.Current at the time of the call.
            Divisa = Common.CurrentUserContext.DivisaBase( UserContext.Current );
            TipoOperazione = TipoOperazioneManutenzioneScadenze.ManutenzioneRate;
        } 
        #endregion
    }
}
