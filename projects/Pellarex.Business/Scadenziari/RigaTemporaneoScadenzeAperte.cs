/*
 * Holds one row of the open-instalments temporary table as a plain data object. Each private field
 * backs one public property. Each property carries a DataMember marker and a Column attribute
 * whose Name equals the property name. Reading a property only returns its field. Writing one
 * compares the new value with the stored one and, only when they differ, raises a changing
 * notification, stores the value, then raises a changed notification, using members inherited from
 * AbstractTempTableItem. No property reads or writes another, so a row can be filled column by
 * column in any order, and nothing checks ranges, id links or consistency between amounts.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Riga dell'elenco delle scadenze aperte
    /// </summary>    
    public class RigaTemporaneoScadenzeAperte : AbstractTempTableItem
    {
        #region private fields
        /// <summary>
        /// None of the backing fields has an initializer. A new row therefore starts with 0 in
        /// every int, 0m in every decimal, false in the bool, null in every string and
        /// DateTime.MinValue in every date. A getter read before any assignment returns these
        /// defaults.
        /// </summary>
        private int mTipoRata;
        private int mIdScadenza;
        /// <summary>
        /// The default here is DateTime.MinValue, not an empty marker. A row whose due date was
        /// never assigned reports that minimum value, and ascending sorts on due date put such rows
        /// first.
        /// </summary>
        private DateTime mDataScadenza;
        /// <summary>
        /// Strings start as null rather than empty, so code reading Partita from a row that was
        /// never filled must allow for null.
        /// </summary>
        private string mPartita;
        private int mNrRata;
        private int mIdTipologiaPagamento;
        private string mAnnotazioni;
        private int mStatoEffetto;
        private int mIdDistinta;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mNumeroDocumento;
        private DateTime mDataDoc;
        private int mIdBancaDitta;
        private string mDescrizioneBancaDitta;
        private int mIdBancaCliente;
        private int mLinkScadenzaOriginale;
        private int mLinkRataOriginale;
        private int mTipoDocumento;
        private int mIdDoc;
        /// <summary>
        /// The VB amounts and the plain Dare/Avere amounts below are separate decimals. No code in
        /// this class moves a value from one group to the other.
        /// </summary>
        private decimal mDareAperturaVB;
        private decimal mAvereAperturaVB;
        private decimal mDareChiusuraVB;
        private decimal mAvereChiusuraVB;
        private decimal mDareApertura;
        private decimal mAvereApertura;
        private decimal mDareChiusura;
        private decimal mAvereChiusura;
        private int mIdDocChiusura;
        private string mDivisaApertura;
        private DateTime mDataDocChiusure;
        private string mNumeroDocChiusura;
        private string mAnnotazioniChiusura;
        private int mTipoAnagrafica;
        private int mEffettoARischio;
        private int mIdDistintaChiusura;
        private int mRataInsoluta;
        private int mLinkApertura;
        private int mRataApertura;
        private decimal mSaldoDivisa;
        private decimal mSaldoData;
        private int mIdAgente;
        private decimal mImportoChiusuraProvvisoria;
        /// <summary>
        /// Only bool field; it starts false, so a new row reports no provisional closing until one
        /// is assigned.
        /// </summary>
        private bool mChiusuraProvvisoria;
        private string mCodPagamento;
        private string mDescrizioneCondizionePagamento;
        private string mDescrizioneTipologiaPagamento;
        private DateTime mDataRegistrazione;
        private int mProtocollo;
        private string mSezionaleIva;
        private int mTipoUltimoSollecito;
        private DateTime mDataUltimoSollecito;
        /// <summary>
        /// Last backing field. Like the rest, it is written only through its property setter, so
        /// every change to it passes through the notification sequence.
        /// </summary>
        private int mIdColumn;
        #endregion

        #region public properties
        /// <summary>
        /// Tipo della rata
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "TipoRata")]
        public int TipoRata
        {
            // Getters have no side effects and raise nothing. Reading a value repeatedly,
            // including from inside a change handler, leaves the row unchanged.
            get
            {
                return this.mTipoRata;
            }
            set
            {
                // The inequality guard makes repeated writes of the same value silent. Assigning
                // TipoRata = 3 twice raises the pair of notifications once, on the first write
                // only, so listeners see only real changes.
                if (this.mTipoRata != value)
                {
                    // The changing notice goes out while the field still holds the old value, so a
                    // handler reading TipoRata here gets the value being replaced. The name comes
                    // from nameof and follows a property rename, while the Column Name literal
                    // stays as written.
                    this.RaiseNotifyPropertyChanging(nameof(TipoRata));
                    // If the changing notification throws, this assignment is never reached and
                    // the changed notification is skipped as well. The old value then stays in
                    // place.
                    this.mTipoRata = value;
                    // Raised only after the store, so a handler reading TipoRata at this point
                    // already sees the new value.
                    this.RaiseNotifyPropertyChanged(nameof(TipoRata));
                }
            }
        }
        /// <summary>
        /// Id originale della scadenza principale
        /// </summary>       
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza
        {
            get
            {
                return this.mIdScadenza;
            }
            set
            {
                // No check that the id is positive or refers to an existing record. Moving from 5
                // to 0 notifies like any other change, while writing 0 on a fresh row raises
                // nothing because 0 is already stored.
                if (this.mIdScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdScadenza));
                    this.mIdScadenza = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdScadenza));
                }
            }
        }
        /// <summary>
        /// Scadenza della rata
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get
            {
                return this.mDataScadenza;
            }
            set
            {
                // DateTime inequality compares ticks only, not Kind. Replacing a Local value with
                // a Utc value of the same ticks counts as no change, so the stored Kind is kept
                // and no event fires.
                if (this.mDataScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataScadenza));
                    this.mDataScadenza = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataScadenza));
                }
            }
        }
        /// <summary>
        /// Like the other string columns, Partita accepts null, empty and any length, because the
        /// setter neither trims nor validates.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get
            {
                return this.mPartita;
            }
            set
            {
                // String inequality compares contents, not references, so an equal string built
                // elsewhere raises nothing. The comparison is ordinal and case-sensitive: null and
                // empty differ, and so do two values differing only in letter case, so either
                // switch notifies.
                if (this.mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Partita));
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged(nameof(Partita));
                }
            }
        }
        /// <summary>
        /// Numero della rata
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "NrRata")]
        public int NrRata
        {
            get
            {
                return this.mNrRata;
            }
            set
            {
                // Any int is accepted, including 0 and negatives. Nothing ties NrRata to
                // RataApertura or to a count of instalments.
                if (this.mNrRata != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(NrRata));
                    this.mNrRata = value;
                    this.RaiseNotifyPropertyChanged(nameof(NrRata));
                }
            }
        }
        /// <summary>
        /// Modalità di pagamento
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public int IdTipologiaPagamento
        {
            get
            {
                return this.mIdTipologiaPagamento;
            }
            set
            {
                // Stored apart from DescrizioneTipologiaPagamento. Changing the id leaves the
                // description as it was, so whoever fills the row keeps the two in step.
                if (this.mIdTipologiaPagamento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdTipologiaPagamento));
                    this.mIdTipologiaPagamento = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdTipologiaPagamento));
                }
            }
        }
        /// <summary>
        /// Annotazioni per la scadenza
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Annotazioni")]
        public string Annotazioni
        {
            get
            {
                return this.mAnnotazioni;
            }
            set
            {
                // Setting a note to null after it held text notifies like any other change. There
                // is no coalescing of null to empty.
                if (this.mAnnotazioni != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Annotazioni));
                    this.mAnnotazioni = value;
                    this.RaiseNotifyPropertyChanged(nameof(Annotazioni));
                }
            }
        }
        /// <summary>
        /// Stato effetto se è una distinta effetti o no
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "StatoEffetto")]
        public int StatoEffetto
        {
            get
            {
                return this.mStatoEffetto;
            }
            set
            {
                // Held as a bare int, and any int is stored. The meaning of each value is defined
                // outside this class.
                if (this.mStatoEffetto != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(StatoEffetto));
                    this.mStatoEffetto = value;
                    this.RaiseNotifyPropertyChanged(nameof(StatoEffetto));
                }
            }
        }
        /// <summary>
        /// Distinta legata all'esercizio
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get
            {
                return this.mIdDistinta;
            }
            set
            {
                // Separate from IdDistintaChiusura further down. Setting one never touches the
                // other.
                if (this.mIdDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdDistinta));
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdDistinta));
                }
            }
        }
        /// <summary>
        /// Cliente della rata
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                // IdAnagrafica, RagioneSociale and TipoAnagrafica are independent columns.
                // Assigning one never updates the others, so a changed id with an old name is
                // possible if only one is written.
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }
        /// <summary>
        /// Ragione sociale della anagrafica a cui è associata la rata
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                // Compared by content, so rewriting the same name from a fresh query result raises
                // no events.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(RagioneSociale));
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged(nameof(RagioneSociale));
                }
            }
        }
        /// <summary>
        /// Numero documento della testata del documento che ha generato la rata
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return this.mNumeroDocumento;
            }
            set
            {
                // Kept as text, so a value such as "007" keeps its leading zeros. The int
                // Protocollo column would store 7.
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(NumeroDocumento));
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged(nameof(NumeroDocumento));
                }
            }
        }
        /// <summary>
        /// Data del documento che ha generato la rata
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDoc
        {
            get
            {
                return this.mDataDoc;
            }
            set
            {
                // Both the date and the time of day take part in the comparison. The same day with
                // a different time counts as a change and notifies.
                if (this.mDataDoc != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataDoc));
                    this.mDataDoc = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataDoc));
                }
            }
        }
        /// <summary>
        /// Banca di appoggio della ditta
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdBancaDitta")]
        public int IdBancaDitta
        {
            get
            {
                return this.mIdBancaDitta;
            }
            set
            {
                // The bank id and DescrizioneBancaDitta are filled separately. Changing the id
                // does not refresh the description.
                if (this.mIdBancaDitta != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdBancaDitta));
                    this.mIdBancaDitta = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdBancaDitta));
                }
            }
        }
        /// <summary>
        /// Descrizione della banca di appoggio della ditta
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DescrizioneBancaDitta")]
        public string DescrizioneBancaDitta
        {
            get
            {
                return this.mDescrizioneBancaDitta;
            }
            set
            {
                // Another text column compared by content; an identical description written again
                // stays silent.
                if (this.mDescrizioneBancaDitta != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DescrizioneBancaDitta));
                    this.mDescrizioneBancaDitta = value;
                    this.RaiseNotifyPropertyChanged(nameof(DescrizioneBancaDitta));
                }
            }
        }
        /// <summary>
        /// Banca di appoggio del cliente
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdBancaCliente")]
        public int IdBancaCliente
        {
            get
            {
                return this.mIdBancaCliente;
            }
            set
            {
                // Separate from IdBancaDitta. Both default to 0 and neither is checked against the
                // other.
                if (this.mIdBancaCliente != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdBancaCliente));
                    this.mIdBancaCliente = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdBancaCliente));
                }
            }
        }
        /// <summary>
        /// Link di gestione alla scadenza originale
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "LinkScadenzaOriginale")]
        public int LinkScadenzaOriginale
        {
            get
            {
                return this.mLinkScadenzaOriginale;
            }
            set
            {
                // The link is stored as a plain int. Nothing here resolves it to another row or
                // checks that the target exists.
                if (this.mLinkScadenzaOriginale != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(LinkScadenzaOriginale));
                    this.mLinkScadenzaOriginale = value;
                    this.RaiseNotifyPropertyChanged(nameof(LinkScadenzaOriginale));
                }
            }
        }
        /// <summary>
        /// Link di gestione alla rata scadenza originale
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "LinkRataOriginale")]
        public int LinkRataOriginale
        {
            get
            {
                return this.mLinkRataOriginale;
            }
            set
            {
                // Independent of LinkScadenzaOriginale. Writing both raises two separate pairs of
                // notifications, one per property, in the order the caller assigns them.
                if (this.mLinkRataOriginale != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(LinkRataOriginale));
                    this.mLinkRataOriginale = value;
                    this.RaiseNotifyPropertyChanged(nameof(LinkRataOriginale));
                }
            }
        }
        /// <summary>
        /// Tipo documento della testata che ha generato la rata
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "TipoDocumento")]
        public int TipoDocumento
        {
            get
            {
                return this.mTipoDocumento;
            }
            set
            {
                // Numeric type code stored as given; no range check is made.
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(TipoDocumento));
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged(nameof(TipoDocumento));
                }
            }
        }
        /// <summary>
        /// Collegamento a documenti
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return this.mIdDoc;
            }
            set
            {
                // IdDoc and IdDocChiusura are distinct columns with their own notifications. A row
                // can carry both, either or neither.
                if (this.mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdDoc));
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdDoc));
                }
            }
        }
        /// <summary>
        /// The four VB amounts and the four plain amounts are independent decimals. No property
        /// sums or offsets them, and SaldoDivisa and SaldoData are stored values rather than
        /// results computed here.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DareAperturaVB")]
        public decimal DareAperturaVB
        {
            get
            {
                return this.mDareAperturaVB;
            }
            set
            {
                // Decimal inequality compares numeric value and ignores scale. With 1.0m stored,
                // assigning 1.00m counts as equal: the field keeps 1.0m and no event fires, which
                // shows up if the scale is later used for formatting.
                if (this.mDareAperturaVB != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DareAperturaVB));
                    this.mDareAperturaVB = value;
                    this.RaiseNotifyPropertyChanged(nameof(DareAperturaVB));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "AvereAperturaVB")]
        public decimal AvereAperturaVB
        {
            get
            {
                return this.mAvereAperturaVB;
            }
            set
            {
                // Negative amounts pass through unchanged. Sign is not normalised between the Dare
                // and Avere columns.
                if (this.mAvereAperturaVB != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(AvereAperturaVB));
                    this.mAvereAperturaVB = value;
                    this.RaiseNotifyPropertyChanged(nameof(AvereAperturaVB));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DareChiusuraVB")]
        public decimal DareChiusuraVB
        {
            get
            {
                return this.mDareChiusuraVB;
            }
            set
            {
                // Plain decimal store. The closing amount is not compared with the opening amount,
                // so a closing larger than the opening is accepted.
                if (this.mDareChiusuraVB != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DareChiusuraVB));
                    this.mDareChiusuraVB = value;
                    this.RaiseNotifyPropertyChanged(nameof(DareChiusuraVB));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "AvereChiusuraVB")]
        public decimal AvereChiusuraVB
        {
            get
            {
                return this.mAvereChiusuraVB;
            }
            set
            {
                // Same guard as the other amounts: writing 0m over 0.00m is treated as no change.
                if (this.mAvereChiusuraVB != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(AvereChiusuraVB));
                    this.mAvereChiusuraVB = value;
                    this.RaiseNotifyPropertyChanged(nameof(AvereChiusuraVB));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DareApertura")]
        public decimal DareApertura
        {
            get
            {
                return this.mDareApertura;
            }
            set
            {
                // Starts at 0m. The first nonzero assignment raises both notifications, while
                // assigning 0m to a fresh row raises none.
                if (this.mDareApertura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DareApertura));
                    this.mDareApertura = value;
                    this.RaiseNotifyPropertyChanged(nameof(DareApertura));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "AvereApertura")]
        public decimal AvereApertura
        {
            get
            {
                return this.mAvereApertura;
            }
            set
            {
                // Each amount raises notifications under its own name only. A listener that needs
                // a balance must watch every amount it uses.
                if (this.mAvereApertura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(AvereApertura));
                    this.mAvereApertura = value;
                    this.RaiseNotifyPropertyChanged(nameof(AvereApertura));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DareChiusura")]
        public decimal DareChiusura
        {
            get
            {
                return this.mDareChiusura;
            }
            set
            {
                // Closing amount; setting it does not change DataDocChiusure or NumeroDocChiusura.
                if (this.mDareChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DareChiusura));
                    this.mDareChiusura = value;
                    this.RaiseNotifyPropertyChanged(nameof(DareChiusura));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "AvereChiusura")]
        public decimal AvereChiusura
        {
            get
            {
                return this.mAvereChiusura;
            }
            set
            {
                // Last of the eight amount columns; it follows the same value-only comparison as
                // the others.
                if (this.mAvereChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(AvereChiusura));
                    this.mAvereChiusura = value;
                    this.RaiseNotifyPropertyChanged(nameof(AvereChiusura));
                }
            }
        }
        /// <summary>
        /// Collegamento a documenti
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdDocChiusura")]
        public int IdDocChiusura
        {
            get
            {
                return this.mIdDocChiusura;
            }
            set
            {
                // Nothing links this id to NumeroDocChiusura or DataDocChiusure. Each is set and
                // notified on its own.
                if (this.mIdDocChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdDocChiusura));
                    this.mIdDocChiusura = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdDocChiusura));
                }
            }
        }
        /// <summary>
        /// Sigla della valuta dell'apertura
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DivisaApertura")]
        public string DivisaApertura
        {
            get
            {
                return this.mDivisaApertura;
            }
            set
            {
                // The currency text is stored as given with no upper-casing. Values differing only
                // in case are different here and switching between them notifies.
                if (this.mDivisaApertura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DivisaApertura));
                    this.mDivisaApertura = value;
                    this.RaiseNotifyPropertyChanged(nameof(DivisaApertura));
                }
            }
        }
        /// <summary>
        /// Data del documento di chiusura (se pagata)
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataDocChiusure")]
        public DateTime DataDocChiusure
        {
            get
            {
                return this.mDataDocChiusure;
            }
            set
            {
                // For a row with no closing document this stays DateTime.MinValue unless the
                // filler assigns something else. The class holds no separate flag for an unset
                // date.
                if (this.mDataDocChiusure != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataDocChiusure));
                    this.mDataDocChiusure = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataDocChiusure));
                }
            }
        }
        /// <summary>
        /// Numero del documento di chiusura (se pagata)
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "NumeroDocChiusura")]
        public string NumeroDocChiusura
        {
            get
            {
                return this.mNumeroDocChiusura;
            }
            set
            {
                // Text compared ordinally, like NumeroDocumento; it is not required to be
                // non-empty when a closing date is set.
                if (this.mNumeroDocChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(NumeroDocChiusura));
                    this.mNumeroDocChiusura = value;
                    this.RaiseNotifyPropertyChanged(nameof(NumeroDocChiusura));
                }
            }
        }
        /// <summary>
        /// Annotazioni di eventuale chiusura della rata
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "AnnotazioniChiusura")]
        public string AnnotazioniChiusura
        {
            get
            {
                return this.mAnnotazioniChiusura;
            }
            set
            {
                // Independent of Annotazioni above. Writing one note never copies into the other.
                if (this.mAnnotazioniChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(AnnotazioniChiusura));
                    this.mAnnotazioniChiusura = value;
                    this.RaiseNotifyPropertyChanged(nameof(AnnotazioniChiusura));
                }
            }
        }
        /// <summary>
        /// Tipo di anagrafica
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "TipoAnagrafica")]
        public int TipoAnagrafica
        {
            get
            {
                return this.mTipoAnagrafica;
            }
            set
            {
                // Int code with no range check; it is not linked to IdAnagrafica.
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(TipoAnagrafica));
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged(nameof(TipoAnagrafica));
                }
            }
        }
        /// <summary>
        /// Indicatore di effetto a rischio
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "EffettoARischio")]
        public int EffettoARischio
        {
            get
            {
                return this.mEffettoARischio;
            }
            set
            {
                // An int rather than a bool, so any value is kept. A test written as != 0 treats
                // every nonzero value alike, while == 1 does not.
                if (this.mEffettoARischio != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(EffettoARischio));
                    this.mEffettoARischio = value;
                    this.RaiseNotifyPropertyChanged(nameof(EffettoARischio));
                }
            }
        }
        /// <summary>
        /// Distinta a cui è associata la chiusura (se presente)
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdDistintaChiusura")]
        public int IdDistintaChiusura
        {
            get
            {
                return this.mIdDistintaChiusura;
            }
            set
            {
                // Defaults to 0 and is stored apart from IdDistinta. Assigning either leaves the
                // other unchanged.
                if (this.mIdDistintaChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdDistintaChiusura));
                    this.mIdDistintaChiusura = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdDistintaChiusura));
                }
            }
        }
        /// <summary>
        /// Indica se la rata chiusa è una rata insoluta
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "RataInsoluta")]
        public int RataInsoluta
        {
            get
            {
                return this.mRataInsoluta;
            }
            set
            {
                // Also an int flag, so 2 and 1 are distinct values and moving between them
                // notifies.
                if (this.mRataInsoluta != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(RataInsoluta));
                    this.mRataInsoluta = value;
                    this.RaiseNotifyPropertyChanged(nameof(RataInsoluta));
                }
            }
        }
        /// <summary>
        /// Link alla rata della scadenza di apertura
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "LinkApertura")]
        public int LinkApertura
        {
            get
            {
                return this.mLinkApertura;
            }
            set
            {
                // Stored link only. It is not kept in step with LinkRataOriginale or
                // LinkScadenzaOriginale.
                if (this.mLinkApertura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(LinkApertura));
                    this.mLinkApertura = value;
                    this.RaiseNotifyPropertyChanged(nameof(LinkApertura));
                }
            }
        }
        /// <summary>
        /// Numero della rata di apertura
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "RataApertura")]
        public int RataApertura
        {
            get
            {
                return this.mRataApertura;
            }
            set
            {
                // Not compared with NrRata. Different values in the two columns are accepted.
                if (this.mRataApertura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(RataApertura));
                    this.mRataApertura = value;
                    this.RaiseNotifyPropertyChanged(nameof(RataApertura));
                }
            }
        }
        /// <summary>
        /// Saldo nella divisa originale ALLA DATA DI ESTRAZIONE
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "SaldoDivisa")]
        public decimal SaldoDivisa
        {
            get
            {
                return this.mSaldoDivisa;
            }
            set
            {
                // Decimal holds base-10 digits, so currency amounts such as 0.10m are stored and
                // compared exactly, without the binary rounding a double would bring.
                if (this.mSaldoDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(SaldoDivisa));
                    this.mSaldoDivisa = value;
                    this.RaiseNotifyPropertyChanged(nameof(SaldoDivisa));
                }
            }
        }
        /// <summary>
        /// Saldo di giroconto data di estrazione
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "SaldoData")]
        public decimal SaldoData
        {
            get
            {
                return this.mSaldoData;
            }
            set
            {
                // Stored as given, not derived from the amount columns. It reflects them only if
                // the code filling the row computed it that way.
                if (this.mSaldoData != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(SaldoData));
                    this.mSaldoData = value;
                    this.RaiseNotifyPropertyChanged(nameof(SaldoData));
                }
            }
        }
        /// <summary>
        /// Agente dell'anagrafica, dell'agente nei dati avanzati oppure a tavolino
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdAgente")]
        public int IdAgente
        {
            get
            {
                return this.mIdAgente;
            }
            set
            {
                // A plain int id. Which source it came from is decided by the code filling the
                // row, not by this setter.
                if (this.mIdAgente != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdAgente));
                    this.mIdAgente = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdAgente));
                }
            }
        }
        /// <summary>
        /// Importo chiusura per scadenza finanziaria, uso interno per le memorizzazioni temporanee
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "ImportoChiusuraProvvisoria")]
        public decimal ImportoChiusuraProvvisoria
        {
            get
            {
                return this.mImportoChiusuraProvvisoria;
            }
            set
            {
                // Independent of ChiusuraProvvisoria. Setting an amount does not set the flag, and
                // clearing the flag leaves the amount as it was.
                if (this.mImportoChiusuraProvvisoria != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(ImportoChiusuraProvvisoria));
                    this.mImportoChiusuraProvvisoria = value;
                    this.RaiseNotifyPropertyChanged(nameof(ImportoChiusuraProvvisoria));
                }
            }
        }
        /// <summary>
        /// Chiusura provvisoria dell'esposizione finanziaria, uso interno per le memorizzazioni temporanee
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "ChiusuraProvvisoria")]
        public bool ChiusuraProvvisoria
        {
            get
            {
                return this.mChiusuraProvvisoria;
            }
            set
            {
                // With only two values, each real toggle raises one changing/changed pair. Writing
                // true to a row already true raises none.
                if (this.mChiusuraProvvisoria != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(ChiusuraProvvisoria));
                    this.mChiusuraProvvisoria = value;
                    this.RaiseNotifyPropertyChanged(nameof(ChiusuraProvvisoria));
                }
            }
        }
        /// <summary>
        /// Condizione di pagamento
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "CodPagamento")]
        public string CodPagamento
        {
            get
            {
                return this.mCodPagamento;
            }
            set
            {
                // CodPagamento and DescrizioneCondizionePagamento are separate strings. Changing
                // the code does not update the description.
                if (this.mCodPagamento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodPagamento));
                    this.mCodPagamento = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodPagamento));
                }
            }
        }
        /// <summary>
        /// Descrizione della condizione di pagamento
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DescrizioneCondizionePagamento")]
        public string DescrizioneCondizionePagamento
        {
            get
            {
                return this.mDescrizioneCondizionePagamento;
            }
            set
            {
                // Text compared by content, so the same description reloaded from storage stays
                // silent.
                if (this.mDescrizioneCondizionePagamento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DescrizioneCondizionePagamento));
                    this.mDescrizioneCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged(nameof(DescrizioneCondizionePagamento));
                }
            }
        }
        /// <summary>
        /// Descrizione della modalità di pagamento
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DescrizioneTipologiaPagamento")]
        public string DescrizioneTipologiaPagamento
        {
            get
            {
                return this.mDescrizioneTipologiaPagamento;
            }
            set
            {
                // Paired with IdTipologiaPagamento but never derived from it. Each property raises
                // only its own notifications.
                if (this.mDescrizioneTipologiaPagamento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DescrizioneTipologiaPagamento));
                    this.mDescrizioneTipologiaPagamento = value;
                    this.RaiseNotifyPropertyChanged(nameof(DescrizioneTipologiaPagamento));
                }
            }
        }
        /// <summary>
        /// Data di registrazione del documento
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }
            set
            {
                // Default DateTime.MinValue, like the other dates. A time-of-day difference alone
                // is enough to notify.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataRegistrazione));
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataRegistrazione));
                }
            }
        }
        /// <summary>
        /// Numero di protocollo IVA del documento sorgente
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "Protocollo")]
        public int Protocollo
        {
            get
            {
                return this.mProtocollo;
            }
            set
            {
                // An int, so it holds only whole numbers up to int.MaxValue. A textual protocol
                // with letters or leading zeros cannot be stored here.
                if (this.mProtocollo != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Protocollo));
                    this.mProtocollo = value;
                    this.RaiseNotifyPropertyChanged(nameof(Protocollo));
                }
            }
        }
        /// <summary>
        /// Sezionale IVA del documento
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva
        {
            get
            {
                return this.mSezionaleIva;
            }
            set
            {
                // Stored as text, unlike Protocollo. Case and surrounding spaces count in the
                // comparison.
                if (this.mSezionaleIva != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(SezionaleIva));
                    this.mSezionaleIva = value;
                    this.RaiseNotifyPropertyChanged(nameof(SezionaleIva));
                }
            }
        }
        /// <summary>
        /// Tipo dell'ultimo sollecito
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "TipoUltimoSollecito")]
        public int TipoUltimoSollecito
        {
            get
            {
                return this.mTipoUltimoSollecito;
            }
            set
            {
                // TipoUltimoSollecito and DataUltimoSollecito are set one at a time. Between the
                // two assignments, listeners can see a new type with the old date.
                if (this.mTipoUltimoSollecito != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(TipoUltimoSollecito));
                    this.mTipoUltimoSollecito = value;
                    this.RaiseNotifyPropertyChanged(nameof(TipoUltimoSollecito));
                }
            }
        }
        /// <summary>
        /// Data dell'ultimo sollecito
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "DataUltimoSollecito")]
        public DateTime DataUltimoSollecito
        {
            get
            {
                return this.mDataUltimoSollecito;
            }
            set
            {
                // Starts at DateTime.MinValue, so a row with no reminder shows that value rather
                // than null.
                if (this.mDataUltimoSollecito != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataUltimoSollecito));
                    this.mDataUltimoSollecito = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataUltimoSollecito));
                }
            }
        }
        /// <summary>
        /// Chiave tecnica della colonna nelle temporanee
        /// </summary>        
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "IdColumn")]
        public int IdColumn
        {
            // Read like every other column; the getter adds no lookup or generation of the key.
            get
            {
                return this.mIdColumn;
            }
            set
            {
                // The key is not generated here. Re-assigning the same value raises nothing, and
                // assigning a duplicate of another row's key is not detected.
                if (this.mIdColumn != value)
                {
                    // Same order as the other setters: changing notice with the old key still
                    // stored, then the store, then the changed notice.
                    this.RaiseNotifyPropertyChanging(nameof(IdColumn));
                    this.mIdColumn = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdColumn));
                }
            }
        }
        #endregion
    }
}
