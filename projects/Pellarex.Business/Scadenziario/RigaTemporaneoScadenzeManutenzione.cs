/*
 * Holds one row of a temporary table of due dates as a serializable entity that raises change
 * notifications, with every column read and written through a property backed by a private field.
 * Each property carries a DataMember attribute, so DataContractSerializer includes it, and a
 * ColumnAttribute naming its table column, which sometimes differs from the property name. Every
 * setter follows the same sequence: compare the incoming value with the stored one, and only if
 * they differ raise RaiseNotifyPropertyChanging, store the value, then raise
 * RaiseNotifyPropertyChanged. No member links one field to another, so totals, identifiers and
 * flags are kept exactly as they were assigned.
 */
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
namespace Pellarex.Scadenziario
{
    /// <summary>
    /// The contract namespace becomes part of every serialized element name, so changing it makes
    /// this row unreadable to any peer that still expects the current name. Fields carry no
    /// DataMember and are not serialized directly; only the properties marked below are.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/entity")]
    public class RigaTemporaneoScadenzeManutenzione : AbstractTempTableItem, IUpdatableEntity
    {
        #region Private používáno pro implementaci proměnných
        /// <summary>
        /// Until a setter runs, every backing field keeps its CLR default: 0 for numbers, false for
        /// flags, null for strings, DateTime.MinValue for dates and the zero value for enums. A row
        /// that was never filled therefore looks the same as one loaded with exactly those values.
        /// </summary>
        private int mIdScadenza;
        private int mIdDoc;
        private int mIdPrimaNota;
        private bool mProvvisoria;
        private TipoRegistro mTipoRegIva;
        /// <summary>
        /// DataScadenza is stored as given; nothing in this class compares it with DataDoc or
        /// DataOrdine or orders it against them.
        /// </summary>
        private DateTime mDataScadenza;
        private int mIdOrdine;
        private Segno mSegnoIva;
        private DateTime mDataOrdine;
        /// <summary>
        /// DataOrdineChiusure is kept apart from mDataOrdine, and the two are never synchronised,
        /// so each has to be set on its own.
        /// </summary>
        private DateTime mDataOrdineChiusure;
        private string mPartita;
        private string mCodCausale;
        private DateTime mDataDoc;
        /// <summary>
        /// As a short, the instalment number is limited to -32768 through 32767, and it maps to the
        /// column NrRata rather than to the property name.
        /// </summary>
        private short mNumeroRata;
        /// <summary>
        /// The amounts come in two parallel sets, those with the VB suffix and those without. Each
        /// of the eight decimals is stored on its own, so the class never checks that a balance
        /// matches its dare and avere figures.
        /// </summary>
        private decimal mImportoIrpefVB;
        private decimal mDareVB;
        private decimal mAvereVB;
        private decimal mSaldoVB;
        private decimal mDare;
        private decimal mAvere;
        private decimal mSaldo;
        /// <summary>
        /// The enum-typed fields hold whatever underlying value they are given, including a cast
        /// number that matches no named member.
        /// </summary>
        private TipoAnagrafica mTipoAnagrafica;
        private string mDivisaApertura;
        private string mAnnotazioni;

        private int mIdAnagrafica;
        private string mRagioneSociale;

        /// <summary>
        /// IdPagamento is a short, unlike the int identifiers around it, so callers converting from
        /// an int id must keep within the short range.
        /// </summary>
        private short mIdPagamento;
        private string mDescrizionePagamento;

        private string mNumeroDocumento;

        private int mIdBancaDitta;
        private string mDescrizioneBancaDitta;
        private int mIdBancaCliente;
        private string mDescrizioneBancaCliente;
        /// <summary>
        /// StatoEffetto and RataApertura are plain shorts with no enum behind them here, so any
        /// value in the short range is accepted and stored.
        /// </summary>
        private short mStatoEffetto;
        private short mRataApertura;
        private TipoRata mTipoRata;
        private TipologiaDocumento mTipoDocumento;

        /// <summary>
        /// These flags default to false. Nothing in this class sets them when other properties
        /// change; they change only when something assigns them directly.
        /// </summary>
        private bool mScadenzaModificata;
        private bool mRataDaInsoluto;
        private bool mEffettoARischio;
        private int mLinkApertura;
        private StatoAutorizzazioneScadenze mStatoAutorizzazioneScadenza;
        /// <summary>
        /// SogliaSingolaScadenza is stored as a plain decimal; this class never compares it with
        /// any amount.
        /// </summary>
        private decimal mSogliaSingolaScadenza;
        private bool mRigaModificata;
        #endregion

        #region Public pro implementaci vlastností
        /// <summary>
        /// DataContractSerializer fills DataMember properties through their setters, so
        /// notifications can fire as a row is deserialized. A new field added without this
        /// attribute would be silently dropped from the serialized form.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdScadenza")]
        public int IdScadenza
        {
            get
            {
                return mIdScadenza;
            }
            set
            {
                // Changing is raised while the field still holds the old id, so a listener reading
                // IdScadenza during that notification sees the previous value. Changed follows the
                // assignment, so the new value is visible by then. Reordering these three steps
                // breaks that guarantee.
                if ((mIdScadenza != value))
                {
                    // The literal must match the property name exactly. A misspelt name would
                    // notify listeners about a property that does not exist, while the real one
                    // appeared unchanged.
                    this.RaiseNotifyPropertyChanging("IdScadenza");
                    mIdScadenza = value;
                    this.RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                // With an int field starting at 0, assigning IdDoc = 0 to a new row fails this
                // test, so no notification is raised at all.
                if ((mIdDoc != value))
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get
            {
                return mIdPrimaNota;
            }
            set
            {
                if ((mIdPrimaNota != value))
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Provvisoria")]
        public bool Provvisoria
        {
            get
            {
                return mProvvisoria;
            }
            set
            {
                // For a bool there are only two cases: assigning the stored value does nothing,
                // and assigning the other value raises both notifications once.
                if ((mProvvisoria != value))
                {
                    this.RaiseNotifyPropertyChanging("Provvisoria");
                    mProvvisoria = value;
                    this.RaiseNotifyPropertyChanged("Provvisoria");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoRegIva")]
        public TipoRegistro TipoRegIva
        {
            get
            {
                return mTipoRegIva;
            }
            set
            {
                // Enum comparison works on underlying values, so setting TipoRegIva to a cast
                // number with no named member still counts as a change and is stored.
                if ((mTipoRegIva != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoRegIva");
                    mTipoRegIva = value;
                    this.RaiseNotifyPropertyChanged("TipoRegIva");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get
            {
                return mDataScadenza;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. A Utc value with the
                // same ticks as the stored Local value therefore counts as unchanged, and the
                // stored Kind stays Local.
                if ((mDataScadenza != value))
                {
                    this.RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    this.RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdOrdine")]
        public int IdOrdine
        {
            get
            {
                return mIdOrdine;
            }
            set
            {
                if ((mIdOrdine != value))
                {
                    this.RaiseNotifyPropertyChanging("IdOrdine");
                    mIdOrdine = value;
                    this.RaiseNotifyPropertyChanged("IdOrdine");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "SegnoIva")]
        public Segno SegnoIva
        {
            get
            {
                return mSegnoIva;
            }
            set
            {
                if ((mSegnoIva != value))
                {
                    this.RaiseNotifyPropertyChanging("SegnoIva");
                    mSegnoIva = value;
                    this.RaiseNotifyPropertyChanged("SegnoIva");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataOrdine")]
        public DateTime DataOrdine
        {
            get
            {
                return mDataOrdine;
            }
            set
            {
                if ((mDataOrdine != value))
                {
                    this.RaiseNotifyPropertyChanging("DataOrdine");
                    mDataOrdine = value;
                    this.RaiseNotifyPropertyChanged("DataOrdine");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataOrdineChiusure")]
        public DateTime DataOrdineChiusure
        {
            get
            {
                return mDataOrdineChiusure;
            }
            set
            {
                if ((mDataOrdineChiusure != value))
                {
                    this.RaiseNotifyPropertyChanging("DataOrdineChiusure");
                    mDataOrdineChiusure = value;
                    this.RaiseNotifyPropertyChanged("DataOrdineChiusure");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Partita")]
        public string Partita
        {
            get
            {
                return mPartita;
            }
            set
            {
                // String != compares contents, so an equal string from another instance is a
                // no-op. Null and empty count as different: moving Partita from null to "" raises
                // both notifications.
                if ((mPartita != value))
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodCausale")]
        public string CodCausale
        {
            get
            {
                return mCodCausale;
            }
            set
            {
                if ((mCodCausale != value))
                {
                    this.RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    this.RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DataDoc")]
        public DateTime DataDoc
        {
            get
            {
                return mDataDoc;
            }
            set
            {
                if ((mDataDoc != value))
                {
                    this.RaiseNotifyPropertyChanging("DataDoc");
                    mDataDoc = value;
                    this.RaiseNotifyPropertyChanged("DataDoc");
                }
            }
        }

        /// <summary>
        /// The column is NrRata, but listeners receive "NumeroRata"; notification names always
        /// follow the property, not the column.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NrRata")]
        public short NumeroRata
        {
            get
            {
                return mNumeroRata;
            }
            set
            {
                if ((mNumeroRata != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroRata");
                    mNumeroRata = value;
                    this.RaiseNotifyPropertyChanged("NumeroRata");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ImportoIrpefVB")]
        public decimal ImportoIrpefVB
        {
            get
            {
                return mImportoIrpefVB;
            }
            set
            {
                // Decimal equality compares numeric value, not scale. With 1.0m stored, assigning
                // 1.00m is seen as equal, so nothing is raised and the stored value keeps its
                // single decimal place.
                if ((mImportoIrpefVB != value))
                {
                    this.RaiseNotifyPropertyChanging("ImportoIrpefVB");
                    mImportoIrpefVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoIrpefVB");
                }
            }
        }

        /// <summary>
        /// DareVB maps to ImportoDareVB, so the column name differs from the property name; queries
        /// or mappings written against column names must use the Importo prefix.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ImportoDareVB")]
        public decimal DareVB
        {
            get
            {
                return mDareVB;
            }
            set
            {
                if ((mDareVB != value))
                {
                    this.RaiseNotifyPropertyChanging("DareVB");
                    mDareVB = value;
                    this.RaiseNotifyPropertyChanged("DareVB");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ImportoAvereVB")]
        public decimal AvereVB
        {
            get
            {
                return mAvereVB;
            }
            set
            {
                if ((mAvereVB != value))
                {
                    this.RaiseNotifyPropertyChanging("AvereVB");
                    mAvereVB = value;
                    this.RaiseNotifyPropertyChanged("AvereVB");
                }
            }
        }

        /// <summary>
        /// SaldoVB is never derived here from DareVB and AvereVB. With DareVB 100 and AvereVB 40,
        /// SaldoVB stays at whatever was last assigned, not 60, unless the caller sets it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "SaldoVB")]
        public decimal SaldoVB
        {
            get
            {
                return mSaldoVB;
            }
            set
            {
                if (mSaldoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("SaldoVB");
                    mSaldoVB = value;
                    this.RaiseNotifyPropertyChanged("SaldoVB");
                }
            }
        }

        /// <summary>
        /// Dare, Avere and Saldo map to ImportoDare, ImportoAvere and Saldo, so only the balance
        /// keeps its property name as the column name.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ImportoDare")]
        public decimal Dare
        {
            get
            {
                return mDare;
            }
            set
            {
                if ((mDare != value))
                {
                    this.RaiseNotifyPropertyChanging("Dare");
                    mDare = value;
                    this.RaiseNotifyPropertyChanged("Dare");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ImportoAvere")]
        public decimal Avere
        {
            get
            {
                return mAvere;
            }
            set
            {
                if ((mAvere != value))
                {
                    this.RaiseNotifyPropertyChanging("Avere");
                    mAvere = value;
                    this.RaiseNotifyPropertyChanged("Avere");
                }
            }
        }

        /// <summary>
        /// As with SaldoVB, Saldo is an independent stored value that is not recomputed when Dare
        /// or Avere change.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Saldo")]
        public decimal Saldo
        {
            get
            {
                return mSaldo;
            }
            set
            {
                if ((mSaldo != value))
                {
                    this.RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    this.RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                if ((mTipoAnagrafica != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// The property is DivisaApertura but the column is Divisa, and notifications carry
        /// "DivisaApertura".
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Divisa")]
        public string DivisaApertura
        {
            get
            {
                return mDivisaApertura;
            }
            set
            {
                if ((mDivisaApertura != value))
                {
                    this.RaiseNotifyPropertyChanging("DivisaApertura");
                    mDivisaApertura = value;
                    this.RaiseNotifyPropertyChanged("DivisaApertura");
                }
            }
        }

        /// <summary>
        /// StringLenAttribute(50) is metadata only as far as this class goes. The setter below
        /// neither checks nor trims the length, so a 60-character note is stored whole on the
        /// entity.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Annotazioni")]
        [Pellarex.EstroAF.StringLenAttribute(50)]
        public string Annotazioni
        {
            get
            {
                return mAnnotazioni;
            }
            set
            {
                if ((mAnnotazioni != value))
                {
                    this.RaiseNotifyPropertyChanging("Annotazioni");
                    mAnnotazioni = value;
                    this.RaiseNotifyPropertyChanged("Annotazioni");
                }
            }
        }

        /// <summary>
        /// IdAnagrafica and RagioneSociale are separate columns; changing one never refreshes the
        /// other, so a caller switching the counterparty must assign both.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if ((mIdAnagrafica != value))
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if ((mRagioneSociale != value))
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// IdPagamento maps to the column IdTipologiaPagamento, and DescrizionePagamento is stored
        /// alongside without being looked up from it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdTipologiaPagamento")]
        public short IdPagamento
        {
            get
            {
                return mIdPagamento;
            }
            set
            {
                if ((mIdPagamento != value))
                {
                    this.RaiseNotifyPropertyChanging("IdPagamento");
                    mIdPagamento = value;
                    this.RaiseNotifyPropertyChanged("IdPagamento");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DescrizionePagamento")]
        public string DescrizionePagamento
        {
            get
            {
                return mDescrizionePagamento;
            }
            set
            {
                if ((mDescrizionePagamento != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizionePagamento");
                    mDescrizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("DescrizionePagamento");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if ((mNumeroDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Each bank identifier has a description stored next to it, and assigning an id does not
        /// update its description.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdBancaDitta")]
        public int IdBancaDitta
        {
            get
            {
                return mIdBancaDitta;
            }
            set
            {
                if ((mIdBancaDitta != value))
                {
                    this.RaiseNotifyPropertyChanging("IdBancaDitta");
                    mIdBancaDitta = value;
                    this.RaiseNotifyPropertyChanged("IdBancaDitta");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DescrizioneBancaDitta")]
        public string DescrizioneBancaDitta
        {
            get
            {
                return mDescrizioneBancaDitta;
            }
            set
            {
                if ((mDescrizioneBancaDitta != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneBancaDitta");
                    mDescrizioneBancaDitta = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneBancaDitta");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdBancaCliente")]
        public int IdBancaCliente
        {
            get
            {
                return mIdBancaCliente;
            }
            set
            {
                // This setter compares through the IdBancaCliente getter instead of the field. The
                // getter returns the field directly, so it behaves like the other setters; if the
                // getter were ever changed, this comparison would change with it.
                if ((this.IdBancaCliente != value))
                {
                    this.RaiseNotifyPropertyChanging("IdBancaCliente");
                    mIdBancaCliente = value;
                    this.RaiseNotifyPropertyChanged("IdBancaCliente");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DescrizioneBancaCliente")]
        public string DescrizioneBancaCliente
        {
            get
            {
                return mDescrizioneBancaCliente;
            }
            set
            {
                if ((mDescrizioneBancaCliente != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneBancaCliente");
                    mDescrizioneBancaCliente = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneBancaCliente");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "StatoEffetto")]
        public short StatoEffetto
        {
            get
            {
                return mStatoEffetto;
            }
            set
            {
                if ((mStatoEffetto != value))
                {
                    this.RaiseNotifyPropertyChanging("StatoEffetto");
                    mStatoEffetto = value;
                    this.RaiseNotifyPropertyChanged("StatoEffetto");
                }
            }
        }

        /// <summary>
        /// RataApertura and LinkApertura are stored independently of NumeroRata and of the row's
        /// own ids; nothing here checks that they point to an existing row.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "RataApertura")]
        public short RataApertura
        {
            get
            {
                return mRataApertura;
            }
            set
            {
                if ((mRataApertura != value))
                {
                    this.RaiseNotifyPropertyChanging("RataApertura");
                    mRataApertura = value;
                    this.RaiseNotifyPropertyChanged("RataApertura");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoRata")]
        public TipoRata TipoRata
        {
            get
            {
                return mTipoRata;
            }
            set
            {
                if ((mTipoRata != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoRata");
                    mTipoRata = value;
                    this.RaiseNotifyPropertyChanged("TipoRata");
                }
            }
        }

        /// <summary>
        /// TipoDocumento is an enum column like TipoRata, so the same underlying-value comparison
        /// applies and unnamed values are kept.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                if ((mTipoDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// ScadenzaModificata is only a stored flag: changing DataScadenza or any amount leaves it
        /// untouched unless a caller sets it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "ScadenzaModificata")]
        public bool ScadenzaModificata
        {
            get
            {
                return mScadenzaModificata;
            }
            set
            {
                if ((mScadenzaModificata != value))
                {
                    this.RaiseNotifyPropertyChanging("ScadenzaModificata");
                    mScadenzaModificata = value;
                    this.RaiseNotifyPropertyChanged("ScadenzaModificata");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "RataDaInsoluto")]
        public bool RataDaInsoluto
        {
            get
            {
                return mRataDaInsoluto;
            }
            set
            {
                if ((mRataDaInsoluto != value))
                {
                    this.RaiseNotifyPropertyChanging("RataDaInsoluto");
                    mRataDaInsoluto = value;
                    this.RaiseNotifyPropertyChanged("RataDaInsoluto");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "EffettoARischio")]
        public bool EffettoARischio
        {
            get
            {
                return mEffettoARischio;
            }
            set
            {
                if ((mEffettoARischio != value))
                {
                    this.RaiseNotifyPropertyChanging("EffettoARischio");
                    mEffettoARischio = value;
                    this.RaiseNotifyPropertyChanged("EffettoARischio");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "LinkApertura")]
        public int LinkApertura
        {
            get
            {
                return mLinkApertura;
            }
            set
            {
                if ((mLinkApertura != value))
                {
                    this.RaiseNotifyPropertyChanging("LinkApertura");
                    mLinkApertura = value;
                    this.RaiseNotifyPropertyChanged("LinkApertura");
                }
            }
        }

        /// <summary>
        /// The column name is the shortened StatoAutorizzScad, while both the property and its
        /// notifications use StatoAutorizzazioneScadenza.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "StatoAutorizzScad")]
        public StatoAutorizzazioneScadenze StatoAutorizzazioneScadenza
        {
            get
            {
                return mStatoAutorizzazioneScadenza;
            }
            set
            {
                if ((mStatoAutorizzazioneScadenza != value))
                {
                    this.RaiseNotifyPropertyChanging("StatoAutorizzazioneScadenza");
                    mStatoAutorizzazioneScadenza = value;
                    this.RaiseNotifyPropertyChanged("StatoAutorizzazioneScadenza");
                }
            }
        }

        /// <summary>
        /// With the field starting at 0m, assigning 0.00m on a new row counts as equal because of
        /// decimal value equality, so no notification is raised.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "SogliaSingolaScadenza")]
        public decimal SogliaSingolaScadenza
        {
            get
            {
                return mSogliaSingolaScadenza;
            }
            set
            {
                if ((mSogliaSingolaScadenza != value))
                {
                    this.RaiseNotifyPropertyChanging("SogliaSingolaScadenza");
                    mSogliaSingolaScadenza = value;
                    this.RaiseNotifyPropertyChanged("SogliaSingolaScadenza");
                }
            }
        }

        /// <summary>
        /// RigaModificata is set only by direct assignment. No setter in this class sets it, so
        /// editing other columns does not mark the row as modified on its own.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "RigaModificata")]
        public bool RigaModificata
        {
            get
            {
                return mRigaModificata;
            }
            set
            {
                // A true assigned over true is a no-op here, so listeners see the flag change only
                // on a real transition, not on every assignment.
                if ((mRigaModificata != value))
                {
                    this.RaiseNotifyPropertyChanging("RigaModificata");
                    mRigaModificata = value;
                    this.RaiseNotifyPropertyChanged("RigaModificata");
                }
            }
        }
        #endregion
    }
}
