/*
 * Describes one stored snapshot of a balance sheet. It records the snapshot id, flags for which
 * journal entries were included, the current and previous period and year codes, and the layout
 * id. It also holds a print date and the competence date ranges for the current and previous
 * sides. Every setter follows one pattern: when the value differs, it raises the changing
 * notification, stores the field and raises the changed notification, so assigning an equal value
 * stays silent. The snapshot's lines live in RigheBilanciStoricizzati. DaCardBilancioStoricizzato,
 * set to true by the constructor, records whether loading came from the card or from those lines.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Storicizzazione di un bilancio
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class BilanciStoricizzatiEntity : AbstractCardEntity
    {
        /// <summary>
        /// Exposed as IdBilancioStoricizzato but mapped to column IdBilancio, and held as a short.
        /// RigaBilancioStoricizzato maps a column of the same name to an int, so copying a row's
        /// value here needs a narrowing conversion.
        /// </summary>
        private short mIdBilancioStoricizzato;
        private bool mInfrannuale;
        /// <summary>
        /// The two journal-entry flags are independent booleans, so both, either or neither can be
        /// true; nothing here links them.
        /// </summary>
        private bool mPrimeNoteProvvisorie;
        private bool mPrimeNoteDefinitive;
        private int mPeriodoCorr;
        private int mPeriodoPrec;
        private int mEsercizioCorr;
        private int mEsercizioPrec;
        private short mIdBilancioRiclassificato;
        private string mDescrizione;
        /// <summary>
        /// The DateTime fields start at DateTime.MinValue until they are assigned or loaded.
        /// </summary>
        private DateTime mDataStampa;
        private DateTime mDataCompetenzaECDal;
        private DateTime mDataCompetenzaEPDal;
        private DateTime mDataCompetenzaECAl;
        private DateTime mDataCompetenzaEPAl;
        /// <summary>
        /// The backing field starts false, but the constructor switches it to true through the
        /// property.
        /// </summary>
        private bool mDaCardBilancioStoricizzato;

        /// <summary>
        /// The assignment goes through the setter. Because the field starts false, it raises both
        /// notifications during construction. DataContractSerializer does not run constructors, so
        /// a deserialized instance takes this flag from the serialized data instead.
        /// </summary>
        public BilanciStoricizzatiEntity()
        {
            DaCardBilancioStoricizzato = true;
        }

        /// <summary>
        /// Adds no messages, so this entity contributes no validation rules of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdBilancio")]
        public short IdBilancioStoricizzato
        {
            get { return mIdBilancioStoricizzato; }
            set
            {
                if (mIdBilancioStoricizzato != value)
                {
                    this.RaiseNotifyPropertyChanging("IdBilancioStoricizzato");
                    mIdBilancioStoricizzato = value;
                    this.RaiseNotifyPropertyChanged("IdBilancioStoricizzato");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Infrannuale")]
        public bool Infrannuale
        {
            get { return mInfrannuale; }
            set
            {
                if (mInfrannuale != value)
                {
                    this.RaiseNotifyPropertyChanging("Infrannuale");
                    mInfrannuale = value;
                    this.RaiseNotifyPropertyChanged("Infrannuale");
                }
            }
        }

        /// <summary>
        /// Maps to column PNProvvisorie, not to a column named after the property;
        /// PrimeNoteDefinitive below likewise maps to PNDefinitive.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "PNProvvisorie")]
        public bool PrimeNoteProvvisorie
        {
            get { return mPrimeNoteProvvisorie; }
            set
            {
                if (mPrimeNoteProvvisorie != value)
                {
                    this.RaiseNotifyPropertyChanging("PrimeNoteProvvisorie");
                    mPrimeNoteProvvisorie = value;
                    this.RaiseNotifyPropertyChanged("PrimeNoteProvvisorie");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "PNDefinitive")]
        public bool PrimeNoteDefinitive
        {
            get { return mPrimeNoteDefinitive; }
            set
            {
                if (mPrimeNoteDefinitive != value)
                {
                    this.RaiseNotifyPropertyChanging("PrimeNoteDefinitive");
                    mPrimeNoteDefinitive = value;
                    this.RaiseNotifyPropertyChanged("PrimeNoteDefinitive");
                }
            }
        }

        /// <summary>
        /// PeriodoCorr and PeriodoPrec are plain ints with no range check here; each stays 0 until
        /// set.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "PeriodoCorr")]
        public int PeriodoCorr
        {
            get { return mPeriodoCorr; }
            set
            {
                if (mPeriodoCorr != value)
                {
                    this.RaiseNotifyPropertyChanging("PeriodoCorr");
                    mPeriodoCorr = value;
                    this.RaiseNotifyPropertyChanged("PeriodoCorr");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "PeriodoPrec")]
        public int PeriodoPrec
        {
            get { return mPeriodoPrec; }
            set
            {
                if (mPeriodoPrec != value)
                {
                    this.RaiseNotifyPropertyChanging("PeriodoPrec");
                    mPeriodoPrec = value;
                    this.RaiseNotifyPropertyChanged("PeriodoPrec");
                }
            }
        }

        /// <summary>
        /// Maps to CodEsCorr, while EsercizioPrec below maps to CodEsPrec; no check here ties the
        /// two years together.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodEsCorr")]
        public int EsercizioCorr
        {
            get { return mEsercizioCorr; }
            set
            {
                if (mEsercizioCorr != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioCorr");
                    mEsercizioCorr = value;
                    this.RaiseNotifyPropertyChanged("EsercizioCorr");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodEsPrec")]
        public int EsercizioPrec
        {
            get { return mEsercizioPrec; }
            set
            {
                if (mEsercizioPrec != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioPrec");
                    mEsercizioPrec = value;
                    this.RaiseNotifyPropertyChanged("EsercizioPrec");
                }
            }
        }

        /// <summary>
        /// Mapped to CodSchemaBil. The attribute is written unqualified and resolves through the
        /// Pellarex.EstroAF using.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodSchemaBil")]
        public short IdBilancioRiclassificato
        {
            // A short like IdBilancioStoricizzato, defaulting to 0 until set.
            get { return mIdBilancioRiclassificato; }
            set
            {
                if (mIdBilancioRiclassificato != value)
                {
                    this.RaiseNotifyPropertyChanging("IdBilancioRiclassificato");
                    mIdBilancioRiclassificato = value;
                    this.RaiseNotifyPropertyChanged("IdBilancioRiclassificato");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// DataStampa is compared by value in its setter, so assigning a DateTime with the same
        /// ticks raises nothing.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataStampa")]
        public DateTime DataStampa
        {
            get { return mDataStampa; }
            set
            {
                if (mDataStampa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataStampa");
                    mDataStampa = value;
                    this.RaiseNotifyPropertyChanged("DataStampa");
                }
            }
        }

        /// <summary>
        /// The EC dates map to the Corr columns (DataDaCorr, DataACorr) and the EP dates to the
        /// Prec columns (DataDaPrec, DataAPrec). The Da columns hold the Dal values and the A
        /// columns the Al values. Nothing here checks that a Dal value precedes its Al value.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataDaCorr")]
        public DateTime DataCompetenzaECDal
        {
            get { return mDataCompetenzaECDal; }
            set
            {
                // DateTime inequality compares ticks and ignores Kind, so a new value that differs
                // only in Kind stays silent.
                if (mDataCompetenzaECDal != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaECDal");
                    mDataCompetenzaECDal = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaECDal");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataDaPrec")]
        public DateTime DataCompetenzaEPDal
        {
            get { return mDataCompetenzaEPDal; }
            set
            {
                if (mDataCompetenzaEPDal != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaEPDal");
                    mDataCompetenzaEPDal = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaEPDal");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataACorr")]
        public DateTime DataCompetenzaECAl
        {
            get { return mDataCompetenzaECAl; }
            set
            {
                if (mDataCompetenzaECAl != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaECAl");
                    mDataCompetenzaECAl = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaECAl");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataAPrec")]
        public DateTime DataCompetenzaEPAl
        {
            get { return mDataCompetenzaEPAl; }
            set
            {
                if (mDataCompetenzaEPAl != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaEPAl");
                    mDataCompetenzaEPAl = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaEPAl");
                }
            }
        }

        /// <summary>
        /// True: caricamento da card. false: da righe
        /// </summary>
        [DataMember]
        public bool DaCardBilancioStoricizzato
        {
            // Has no ColumnAttribute, unlike the other scalar properties here, but it is still
            // serialized as a DataMember.
            get { return mDaCardBilancioStoricizzato; }
            set
            {
                if (mDaCardBilancioStoricizzato != value)
                {
                    this.RaiseNotifyPropertyChanging("DaCardBilancioStoricizzato");
                    mDaCardBilancioStoricizzato = value;
                    this.RaiseNotifyPropertyChanged("DaCardBilancioStoricizzato");
                }
            }
        }

        /// <summary>
        /// Righe dei bilanci
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaBilancioStoricizzato> RigheBilanciStoricizzati { get; set; }
    }
}
