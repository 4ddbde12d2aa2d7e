/*
 * Defines two types. ScrittureExtraContabiliEntity holds a TempTable Scritture plus a date range,
 * a bank id and an entry code as selection values. RigheScrittureExtraContabili describes one row,
 * with each property mapped by Column to a column of the same name. Most properties in both types
 * use the same setter pattern: compare with the backing field, and only on a difference raise
 * Changing, store the value and raise Changed. The row type's last three members, Utente,
 * UtenteInserimento and DataInserimento, are plain auto-properties that raise nothing.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// DataContract with the same namespace as the other entities, so only the properties marked
    /// DataMember are serialized.
    /// </summary>
    [DataContract( Namespace = "http://www.pellarex.it/entity" )]
    public class ScrittureExtraContabiliEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Rows exposed as Scritture; this class only stores the reference and never reads the
        /// table.
        /// </summary>
        private TempTable mScritture;

        /// <summary>
        /// mDataDa and mDataA start at DateTime.MinValue, because neither the constructor nor any
        /// method here sets a default.
        /// </summary>
        private DateTime mDataDa;

        private DateTime mDataA;

        /// <summary>
        /// An int, so "no bank chosen" reads as 0.
        /// </summary>
        private Int32 mIdBancaDitta;

        private String mCodScritturaExtra;

        #region Contructor / Factory / Initialize
        public ScrittureExtraContabiliEntity() : base() { }
        #endregion

        #region Validation
        /// <summary>
        /// Left empty, so this override adds nothing to messageList; the order of DataDa and DataA
        /// is not checked here.
        /// </summary>
        protected override void OnIsValid( MessageList messageList )
        {
        }
        #endregion

        #region Properties Entity
        [DataMember()]
        public TempTable Scritture
        {
            get { return mScritture; }
            set
            {
                if ( mScritture != value )
                {
                    this.RaiseNotifyPropertyChanging( "Scritture" );
                    mScritture = value;
                    this.RaiseNotifyPropertyChanged( "Scritture" );
                }
            }
        }

        /// <summary>
        /// Marked [Required] like DataA; being a DateTime it is never null, and an unassigned value
        /// reads as DateTime.MinValue.
        /// </summary>
        [DataMember()]
        [Required]
        public DateTime DataDa
        {
            get { return mDataDa; }
            set
            {
                if ( mDataDa != value )
                {
                    this.RaiseNotifyPropertyChanging( "DataDa" );
                    mDataDa = value;
                    this.RaiseNotifyPropertyChanged( "DataDa" );
                }
            }
        }

        [DataMember()]
        [Required]
        public DateTime DataA
        {
            get { return mDataA; }
            set
            {
                if ( mDataA != value )
                {
                    this.RaiseNotifyPropertyChanging( "DataA" );
                    mDataA = value;
                    this.RaiseNotifyPropertyChanged( "DataA" );
                }
            }
        }

        [DataMember()]
        public Int32 IdBancaDitta
        {
            get { return mIdBancaDitta; }
            set
            {
                if ( mIdBancaDitta != value )
                {
                    this.RaiseNotifyPropertyChanging( "IdBancaDitta" );
                    mIdBancaDitta = value;
                    this.RaiseNotifyPropertyChanged( "IdBancaDitta" );
                }
            }
        }

        [DataMember()]
        public String CodScritturaExtra
        {
            get { return mCodScritturaExtra; }
            set
            {
                if ( mCodScritturaExtra != value )
                {
                    this.RaiseNotifyPropertyChanging( "CodScritturaExtra" );
                    mCodScritturaExtra = value;
                    this.RaiseNotifyPropertyChanged( "CodScritturaExtra" );
                }
            }
        } 
        #endregion
    }

    #region RightsScrittureExtraContabili
    /// <summary>
    /// Row type that implements IUpdatableEntity. It keeps amounts, descriptions, ids and dates
    /// through notifying setters, plus three user and insertion fields as plain auto-properties.
    /// </summary>
    public class RigheScrittureExtraContabili : AbstractTempTableItem, IUpdatableEntity
    {
        private String mCodScritturaExtra;

        private String mDescrizione;

        private String mDescrizioneBanca;

        private String mDescrizioneScrittura;

        /// <summary>
        /// Row identifier mapped to column IdRiga; it defaults to 0 on a new row.
        /// </summary>
        private Int32 mIdRiga;

        private Int32 mIdBancaDitta;

        /// <summary>
        /// mEntrata and mUscita are separate amounts; this class relates them in no way, so a row
        /// can carry both or neither.
        /// </summary>
        private Decimal mEntrata;

        private Decimal mUscita;

        private DateTime mDataOperazione;

        /// <summary>
        /// Mapped to column UltimaModifica; this class never sets it, so a new row holds
        /// DateTime.MinValue until the caller assigns it.
        /// </summary>
        private DateTime mUltimaModifica;

        [DataMember()]
        [Column( Name = "CodScritturaExtra" )]
        public String CodScritturaExtra
        {
            get { return mCodScritturaExtra; }
            set
            {
                if ( mCodScritturaExtra != value )
                {
                    this.RaiseNotifyPropertyChanging( "CodScritturaExtra" );
                    mCodScritturaExtra = value;
                    this.RaiseNotifyPropertyChanged( "CodScritturaExtra" );
                }
            }
        }

        /// <summary>
        /// Only Descrizione carries a StringLen limit, of 80. The attribute is metadata only, and
        /// this setter neither cuts nor rejects a longer string.
        /// </summary>
        [DataMember()]
        [StringLen( 80 )]
        [Column( Name = "Descrizione" )]
        public String Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if ( mDescrizione != value )
                {
                    this.RaiseNotifyPropertyChanging( "Descrizione" );
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged( "Descrizione" );
                }
            }
        }

        /// <summary>
        /// DescrizioneBanca and DescrizioneScrittura are stored text columns next to IdBancaDitta
        /// and CodScritturaExtra; nothing here keeps a description in step with its code.
        /// </summary>
        [DataMember()]
        [Column( Name = "DescrizioneBanca" )]
        public String DescrizioneBanca
        {
            get { return mDescrizioneBanca; }
            set
            {
                if ( mDescrizioneBanca != value )
                {
                    this.RaiseNotifyPropertyChanging( "DescrizioneBanca" );
                    mDescrizioneBanca = value;
                    this.RaiseNotifyPropertyChanged( "DescrizioneBanca" );
                }
            }
        }

        [DataMember()]
        [Column( Name = "DescrizioneScrittura" )]
        public String DescrizioneScrittura
        {
            get { return mDescrizioneScrittura; }
            set
            {
                if ( mDescrizioneScrittura != value )
                {
                    this.RaiseNotifyPropertyChanging( "DescrizioneScrittura" );
                    mDescrizioneScrittura = value;
                    this.RaiseNotifyPropertyChanged( "DescrizioneScrittura" );
                }
            }
        }

        [DataMember()]
        [Column( Name = "IdRiga" )]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if ( mIdRiga != value )
                {
                    this.RaiseNotifyPropertyChanging( "IdRiga" );
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged( "IdRiga" );
                }
            }
        }

        [DataMember()]
        [Column( Name = "IdBancaDitta" )]
        public Int32 IdBancaDitta
        {
            get { return mIdBancaDitta; }
            set
            {
                if ( mIdBancaDitta != value )
                {
                    this.RaiseNotifyPropertyChanging( "IdBancaDitta" );
                    mIdBancaDitta = value;
                    this.RaiseNotifyPropertyChanged( "IdBancaDitta" );
                }
            }
        }

        [DataMember()]
        [Column( Name = "Entrata" )]
        public Decimal Entrata
        {
            get { return mEntrata; }
            set
            {
                if ( mEntrata != value )
                {
                    this.RaiseNotifyPropertyChanging( "Entrata" );
                    mEntrata = value;
                    this.RaiseNotifyPropertyChanged( "Entrata" );
                }
            }
        }

        [DataMember()]
        [Column( Name = "Uscita" )]
        public Decimal Uscita
        {
            get { return mUscita; }
            set
            {
                if ( mUscita != value )
                {
                    this.RaiseNotifyPropertyChanging( "Uscita" );
                    mUscita = value;
                    this.RaiseNotifyPropertyChanged( "Uscita" );
                }
            }
        }

        [DataMember()]
        [Column( Name = "DataOperazione" )]
        public DateTime DataOperazione
        {
            get { return mDataOperazione; }
            set
            {
                if ( mDataOperazione != value )
                {
                    this.RaiseNotifyPropertyChanging( "DataOperazione" );
                    mDataOperazione = value;
                    this.RaiseNotifyPropertyChanged( "DataOperazione" );
                }
            }
        }

        [DataMember()]
        [Column( Name = "UltimaModifica" )]
        public DateTime UltimaModifica
        {
            get { return mUltimaModifica; }
            set
            {
                if ( mUltimaModifica != value )
                {
                    this.RaiseNotifyPropertyChanging( "UltimaModifica" );
                    mUltimaModifica = value;
                    this.RaiseNotifyPropertyChanged( "UltimaModifica" );
                }
            }
        }

        /// <summary>
        /// Unlike the properties above, Utente, UtenteInserimento and DataInserimento are
        /// auto-properties with no backing field and no notification calls, so changes to them are
        /// not announced.
        /// </summary>
        [DataMember()]
        [Column( Name = "Utente" )]
        public String Utente
        {
            get;
            set;
        }

        [DataMember()]
        [Column( Name = "UtenteInserimento" )]
        public String UtenteInserimento
        {
            get;
            set;
        }

        /// <summary>
        /// A DateTime auto-property, so a row that never had this value set holds
        /// DateTime.MinValue.
        /// </summary>
        [DataMember()]
        [Column( Name = "DataInserimento" )]
        public DateTime DataInserimento
        {
            get;
            set;
        }
    }
    #endregion
}
