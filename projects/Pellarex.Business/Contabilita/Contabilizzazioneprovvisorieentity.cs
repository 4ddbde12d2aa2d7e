/*
 * Defines the serializable state of a wizard that works on provisional accounting entries, along
 * with the row layouts for the temporary tables it carries. The entity holds registration date
 * filters, several flags, a year, an entry id and three table references: DaContabilizzare and
 * Contabilizzate of type TempTable, and EsitoNegativo of type TempTable1N. The two row classes
 * describe the columns of a list of entries and of a list of failures. Every property follows one
 * pattern: compare with the stored field and, only on a difference, raise Changing, write the
 * field and raise Changed. GetEntityStates fixes the names and order of the wizard steps.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Wizard model for turning provisional entries into definitive ones. The DataContract
    /// namespace is part of the serialized form, so changing it breaks exchange with any side still
    /// using the current one.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContabilizzazioneProvvisorieEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Backing fields start at their type defaults: DateTime.MinValue for dates, false for
        /// flags, zero for numbers and null for the tables until they are assigned.
        /// </summary>
        private DateTime mDataRegistrazioneDal;
    
        /// <summary>
        /// Only the properties carry DataMember, so these private fields reach the serialized form
        /// through the accessors. When DataContractSerializer reads a value that differs from the
        /// field, it goes through the setter and so raises both notifications.
        /// </summary>
        private DateTime mDataRegistrazioneAl;

        private bool mCambiaDataReg;

        private DateTime mDataContabilizzazione;

        private bool mCheckRateChiuse;

        private TempTable mDaContabilizzare;

        private TempTable mContabilizzate;
        
        private TempTable1N mEsitoNegativo;

        private bool mWarningBloccanti;

        private short mEsercizioApplicazione;

        private Int32 mIdPrimaNota;

        private bool mSezDefDaProprieta;


        /// <summary>
        /// Lower bound of the registration date filter. DynamicDate gives it a start-of-month
        /// default; Required makes it mandatory and supplies the title used for it.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        [Required(Title = "Dalla Data Registrazione")]
        public DateTime DataRegistrazioneDal
        {
            get { return mDataRegistrazioneDal; }
            set
            {
                // Notifications fire only on a real change. Changing is raised before the field is
                // written and Changed after, so listeners see the old value first and the new one
                // second.
                if (mDataRegistrazioneDal != value)
                {
                    // The name strings are literals and must equal the property name; a rename of
                    // the property does not update them.
                    RaiseNotifyPropertyChanging("DataRegistrazioneDal");
                    // DateTime's != compares ticks only and ignores Kind. Assigning the same clock
                    // time with Kind Utc over a stored Local value is therefore not a change:
                    // nothing is raised, and the field keeps its old Kind.
                    mDataRegistrazioneDal = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDal");
                }
            }
        }

        /// <summary>
        /// Upper bound of the registration date filter, with an end-of-month default and its own
        /// required title.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        [Required(Title = "Alla Data Registrazione")]
        public DateTime DataRegistrazioneAl
        {
            get { return mDataRegistrazioneAl; }
            set
            {
                // The Dal and Al setters are independent. Either can be assigned first, and no
                // relation between the two bounds is enforced in this class.
                if (mDataRegistrazioneAl != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneAl");
                    mDataRegistrazioneAl = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneAl");
                }
            }
        }
        /// <summary>
        /// When true, the standard wizard requires DataContabilizzazione while its state is
        /// Impostazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool CambiaDataReg
        {
            get { return mCambiaDataReg; }
            set
            {
                // Assigning true to a field that already holds true raises nothing. Only a switch
                // between false and true produces the Changing and Changed pair.
                if (mCambiaDataReg != value)
                {
                    RaiseNotifyPropertyChanging("CambiaDataReg");
                    mCambiaDataReg = value;
                    RaiseNotifyPropertyChanged("CambiaDataReg");
                }
            }
        }
        /// <summary>
        /// DateTime cannot be null, so an unset posting date is the type default. Validation tests
        /// it with DBHelper.IsNullDate rather than a null check.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime DataContabilizzazione
        {
            get { return mDataContabilizzazione; }
            set
            {
                // Assigning DateTime.MinValue while the field already holds the default is not a
                // change. Clearing an unset date is therefore silent, and listeners hear only
                // about transitions to or from a real date.
                if (mDataContabilizzazione != value)
                {
                    RaiseNotifyPropertyChanging("DataContabilizzazione");
                    mDataContabilizzazione = value;
                    RaiseNotifyPropertyChanged("DataContabilizzazione");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public bool CheckRateChiuse
        {
            get { return mCheckRateChiuse; }
            set
            {
                // Like the other flags, this starts false and reaches listeners only when its
                // value actually flips.
                if (mCheckRateChiuse != value)
                {
                    RaiseNotifyPropertyChanging("CheckRateChiuse");
                    mCheckRateChiuse = value;
                    RaiseNotifyPropertyChanged("CheckRateChiuse");
                }
            }
        }
        /// <summary>
        /// The tables stay null until assigned, so code reading them must allow for null.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public TempTable DaContabilizzare
        {
            get { return mDaContabilizzare; }
            set
            {
                // Here != is the TempTable comparison, so assigning a table that compares equal to
                // the current one raises no notification.
                if (mDaContabilizzare != value)
                {
                    RaiseNotifyPropertyChanging("DaContabilizzare");
                    mDaContabilizzare = value;
                    RaiseNotifyPropertyChanged("DaContabilizzare");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public TempTable Contabilizzate
        {
            get { return mContabilizzate; }
            set
            {
                // Assigning this table leaves DaContabilizzare and EsitoNegativo as they are. Each
                // table reference is set only through its own property.
                if (mContabilizzate != value)
                {
                    RaiseNotifyPropertyChanging("Contabilizzate");
                    mContabilizzate = value;
                    RaiseNotifyPropertyChanged("Contabilizzate");
                }
            }
        }

        /// <summary>
        /// EsitoNegativo is a TempTable1N, unlike DaContabilizzare and Contabilizzate, which are
        /// TempTable.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                // This setter compares through the getter rather than the field. The getter
                // returns mWarningBloccanti, so the test gives the same result as in the other
                // setters.
                if (WarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// A short, matching the Int16 Esercizio on the row layout.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public short EsercizioApplicazione
        {
            get { return mEsercizioApplicazione; }
            set
            {
                // A short holds values from -32768 to 32767, so an int must be cast to assign it.
                // In an unchecked context (short)40000 becomes -25536, since 40000 - 65536 =
                // -25536, and that wrapped value is what gets stored and compared.
                if (mEsercizioApplicazione != value)
                {
                    RaiseNotifyPropertyChanging("EsercizioApplicazione");
                    mEsercizioApplicazione = value;
                    RaiseNotifyPropertyChanged("EsercizioApplicazione");
                }
            }
        }

        /// <summary>
        /// Zero is the default when no entry id has been set.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int32 IdPrimaNota
        {
            get{ return mIdPrimaNota; }
            set
            {
                // Int32 is the same type as the int used for IdPrimaNota in both row classes, so
                // ids pass between the entity and the rows without conversion.
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool SezDefDaProprieta
        {
            get { return mSezDefDaProprieta; }
            set
            {
                // An unchanged value raises nothing here as well, so setting this flag to its
                // current value cannot trigger listeners that react to it.
                if (mSezDefDaProprieta != value)
                {
                    RaiseNotifyPropertyChanging("SezDefDaProprieta");
                    mSezDefDaProprieta = value;
                    RaiseNotifyPropertyChanged("SezDefDaProprieta");
                }
            }
        }

        /// <summary>
        /// Wizard state names, in order. Checks elsewhere compare CurrentState with these strings
        /// literally, so a renamed state must be renamed in those checks too.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            // A new list is built on every call, so a caller that changes the returned list does
            // not affect the states returned later. Position in the list is step order, with
            // Filtri at index 0 and EsitoContabilizzazione at index 4.
            return new List<string>() { "Filtri", "Provvisorie", "Simulazione", "ListaControllo", "EsitoContabilizzazione" };
        }
    }

    /// <summary>
    /// Row layout for the list of provisional entries. Each Column attribute names the column the
    /// property maps to, and that name can differ from the property name.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaTemporaneoProvvisorieDaContabilizzare : AbstractTempTableItem
    {
        private string mCausaleContabile;
        /// <summary>
        /// Property CausaleContabile reads and writes the column CodCausale, not a column of its
        /// own name.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "CodCausale")]
        public string CausaleContabile
        {
            get { return mCausaleContabile; }
            set
            {
                // String != is ordinal and case-sensitive. Replacing "abc" with "ABC" counts as a
                // change and raises both events, while assigning an equal string from another
                // source raises none. Null and "" also differ, so setting "" over null notifies.
                if (mCausaleContabile != value)
                {
                    RaiseNotifyPropertyChanging("CausaleContabile");
                    mCausaleContabile = value;
                    RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }
        /// <summary>
        /// Like every value-type field in this row, this starts at its type default until assigned:
        /// an unassigned date reads as DateTime.MinValue, a number as zero and a flag as false.
        /// </summary>
        private DateTime mDataRegistrazione;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        private string mRagioneSociale;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // RagioneSociale carries no StringLen, unlike NumeroDocumento with 20 and Partita
                // with 26, so this class declares no length for it.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        private string mNumeroDocumento;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "NumeroDocumento")]
        [StringLen(20)]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                // The setter neither trims nor rejects text. StringLen(20) is only attribute
                // metadata, so a 25-character value is stored and notified as given, and any limit
                // depends on code that reads the attribute.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        private DateTime mDataDocumento;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // The row's dates are set independently of one another. No ordering between
                // DataDocumento, DataCompetenza, DataIva, DataPlafond or DataRegistrazione is
                // enforced in this class.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        private DateTime mDataCompetenza;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get { return mDataCompetenza; }
            set
            {
                // The same tick-only comparison applies here: a value that differs from the stored
                // one only in Kind raises nothing.
                if (mDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }
        private DateTime mDataIva;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataIva")]
        public DateTime DataIva
        {
            get { return mDataIva; }
            set
            {
                // Being a DateTime, this column can never hold null in the row. A missing value
                // shows up as the default, which readers must test for explicitly.
                if (mDataIva != value)
                {
                    RaiseNotifyPropertyChanging("DataIva");
                    mDataIva = value;
                    RaiseNotifyPropertyChanged("DataIva");
                }
            }
        }
        private DateTime mDataPlafond;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataPlafond")]
        public DateTime DataPlafond
        {
            get { return mDataPlafond; }
            set
            {
                // Each of these date setters raises its own pair of events, so assigning several
                // dates to one row produces one pair per date that actually changes.
                if (mDataPlafond != value)
                {
                    RaiseNotifyPropertyChanging("DataPlafond");
                    mDataPlafond = value;
                    RaiseNotifyPropertyChanged("DataPlafond");
                }
            }
        }
        private string mRiferimento;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get { return mRiferimento; }
            set
            {
                // Like the other strings in this row, this carries no length attribute, and null
                // and empty text are distinct values to the comparison.
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }
        private string mPartita;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Partita")]
        [StringLen(26)]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                // As with NumeroDocumento, StringLen(26) is declared metadata only; the setter
                // stores longer text unchanged.
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }
        private decimal mTotDocumentoVB;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "TotDocumentoVB")]
        public decimal TotDocumentoVB
        {
            get { return mTotDocumentoVB; }
            set
            {
                // Decimal equality ignores scale: 10.5m and 10.50m compare equal. Assigning 10.50m
                // over 10.5m raises nothing, and the field keeps the old scale, so formatting
                // still shows 10.5.
                if (mTotDocumentoVB != value)
                {
                    RaiseNotifyPropertyChanging("TotDocumentoVB");
                    mTotDocumentoVB = value;
                    RaiseNotifyPropertyChanged("TotDocumentoVB");
                }
            }
        }

        // EXPLICIT WRAPPER REASON = Creata per Enum.TipoRegistro
        private Pellarex.Enum.TipoRegistro mTipoRegIva;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "TipoRegIva")]
        public Pellarex.Enum.TipoRegistro TipoRegIva
        {
            get { return mTipoRegIva; }
            set
            {
                // Enum != compares underlying values. Any integer cast to TipoRegistro can be
                // stored here even if it names no member, and it counts as a change only if its
                // number differs.
                if (mTipoRegIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegIva");
                    mTipoRegIva = value;
                    RaiseNotifyPropertyChanged("TipoRegIva");
                }
            }
        }
        private bool mInSospensione;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "InSospensione")]
        public bool InSospensione
        {
            get { return mInSospensione; }
            set
            {
                // A flip of this flag raises its events; re-assigning the current value does not.
                if (mInSospensione != value)
                {
                    RaiseNotifyPropertyChanging("InSospensione");
                    mInSospensione = value;
                    RaiseNotifyPropertyChanged("InSospensione");
                }
            }
        }
        private string mSezionaleIva;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                // Ordinal comparison again: codes that differ only in case are treated as
                // different values.
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }
        private int mIdPrimaNota;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                // Same column name and type as IdPrimaNota in
                // ContabilizzazioneProvvisorieRigaEsitoNegativo and as the entity's IdPrimaNota,
                // so the id is carried in one form throughout this file.
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }
        private int mProtocollo;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Protocollo")]
        public int Protocollo
        {
            get { return mProtocollo; }
            set
            {
                // An unassigned protocol number reads as zero, the int default.
                if (mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }
        private Int16 mEsercizio;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Esercizio")]
        public Int16 Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }
        private string mCodDivisa;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa
        {
            get { return mCodDivisa; }
            set
            {
                // CodDivisa also has no length attribute; whatever text is assigned is stored as
                // it is.
                if (mCodDivisa != value)
                {
                    RaiseNotifyPropertyChanging("CodDivisa");
                    mCodDivisa = value;
                    RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }
        private string mCommento;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                // Free text with no declared limit. Null and empty text count as different values,
                // so switching between them raises both events.
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
        private DateTime mDataIncasso;
        /// <summary>
        /// The column is spelled Dataincasso with a lowercase i, and the mapping goes by that
        /// spelling, not by the property name.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Dataincasso")]
        public DateTime DataIncasso
        {
            get { return mDataIncasso; }
            set
            {
                // Notifications use the property name DataIncasso, not the column spelling.
                // Listeners therefore match on the property name, while the column mapping follows
                // the attribute.
                if (mDataIncasso != value)
                {
                    RaiseNotifyPropertyChanging("DataIncasso");
                    mDataIncasso = value;
                    RaiseNotifyPropertyChanged("DataIncasso");
                }
            }
        }
        private int mIdPNChiusura;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdPNChiusura")]
        public int IdPNChiusura
        {
            get { return mIdPNChiusura; }
            set
            {
                // IdPNChiusura is a separate int from IdPrimaNota, with its own column and its own
                // notifications, and it reads zero until assigned.
                if (mIdPNChiusura != value)
                {
                    RaiseNotifyPropertyChanging("IdPNChiusura");
                    mIdPNChiusura = value;
                    RaiseNotifyPropertyChanged("IdPNChiusura");
                }
            }
        }
    }

    /// <summary>
    /// Row layout for entries that failed to post: the id of the entry, the message text and its
    /// MessageType.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContabilizzazioneProvvisorieRigaEsitoNegativo : AbstractTempTableItem
    {
        private int mIdPrimaNota;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                // This shares the column name IdPrimaNota and the int type with the row layout
                // above, so a failure row holds the id in the same form as the entry rows.
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }
        private string mMessaggio;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                // The message text is stored exactly as assigned, with no length attribute and no
                // trimming.
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        private MessageType mTipoErrore;
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                // TipoErrore is stored as a MessageType and compared by its underlying value. Like
                // TipoRegIva, it accepts any cast integer, including one that names no member.
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

    }
}
