/*
 * Holds one row of a temporary table of modified due-date instalments, with each value in a
 * private field and exposed through a property that carries both a column mapping and a
 * data-contract member mark. Every setter follows the same path: compare the incoming value with
 * the stored one, and only on a difference raise the inherited changing notification, store the
 * value, then raise the changed notification. No property reads or writes any other property, so
 * the row keeps no rule linking its values. Amounts, flags and identifiers are stored exactly as
 * callers set them, and nothing here recomputes a balance.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// The namespace given here becomes part of the serialized data contract, so changing it makes
    /// payloads written before the change fail to match on the other side. Only members marked
    /// DataMember are serialized, which here means the properties and none of the private fields.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaTemporaneoScadenzeModificate : AbstractTempTableItem, IUpdatableEntity
    {
        #region Fields

        /// <summary>
        /// Fields are never initialized here, so a new row starts with language defaults: 0 for
        /// ints, shorts and decimals, false for bools, null for strings, DateTime.MinValue for
        /// dates, and the zero value for each enum even if that enum names no zero member.
        /// </summary>
        int mIdScadenza;
        int mIdDoc;
        int mIdPrimaNota;
        bool mProvvisoria;
        TipoRegistro mTipoRegIva;
        /// <summary>
        /// DataScadenza and the other DateTime fields stay at DateTime.MinValue until set, so code
        /// reading them cannot tell an unset date from that value.
        /// </summary>
        DateTime mDataScadenza;
        int mIdOrdine;
        Segno mSegnoIva;
        DateTime mDataOrdine;
        DateTime mDataOrdineChiusure;
        /// <summary>
        /// String fields start as null, not empty, and the setters treat null and empty as
        /// different values.
        /// </summary>
        string mPartita;
        string mCodCausale;
        DateTime mDataDoc;
        short mNumeroRata;
        /// <summary>
        /// The VB amounts are held apart from the plain Dare, Avere and Saldo amounts; no code here
        /// converts between the two sets or keeps them in step.
        /// </summary>
        decimal mImportoIrpefVB;
        decimal mDareVB;
        decimal mAvereVB;
        decimal mSaldoVB;
        decimal mDare;
        decimal mAvere;
        decimal mSaldo;
        TipoAnagrafica mTipoAnagrafica;
        string mDivisaApertura;
        string mAnnotazioni;
        int mIdAnagrafica;
        string mRagioneSociale;
        short mIdPagamento;
        string mDescrizionePagamento;
        string mNumeroDocumento;
        int mIdBancaDitta;
        string mDescrizioneBancaDitta;
        int mIdBancaCliente;
        string mDescrizioneBancaCliente;
        short mStatoEffetto;
        short mRataApertura;
        TipoRata mTipoRata;
        TipologiaDocumento mTipoDocumento;
        bool mScadenzaModificata;
        bool mRataDaInsoluto;
        bool mEffettoARischio;
        int mLinkApertura;
        StatoAutorizzazioneScadenze mStatoAutorizzazioneScadenza;
        decimal mSogliaSingolaScadenza;
        /// <summary>
        /// This flag is a plain stored value; none of the setters in this class sets it when
        /// another property changes.
        /// </summary>
        bool mRigaModificata;
        #endregion Fields

        #region Entity Properties

        /// <summary>
        /// Each property carries two attributes with separate jobs: DataMember names the serialized
        /// member after the property, and Column maps it to a table column by the Name given, which
        /// for several properties differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza
        {
            // The getter returns the field directly, with no lazy loading or default substitution.
            get { return mIdScadenza; }
            set
            {
                // The equality guard keeps notifications to real changes: setting IdScadenza to 5
                // when it already holds 5 raises nothing and writes nothing.
                if (mIdScadenza != value)
                {
                    // Changing is raised before the field is written so that listeners still read
                    // the old value, and changed after so that they read the new one; swapping
                    // these lines would hand both listeners the same value.
                    RaiseNotifyPropertyChanging("IdScadenza");
                    mIdScadenza = value;
                    // The name passed to both notifications is the property name, not the column
                    // name, which matters for the properties whose Column Name differs.
                    RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }
        /// <summary>
        /// For bool properties such as this one the guard means toggling false to true raises the
        /// pair once, and setting true again raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "Provvisoria")]
        public bool Provvisoria
        {
            get { return mProvvisoria; }
            set
            {
                if (mProvvisoria != value)
                {
                    RaiseNotifyPropertyChanging("Provvisoria");
                    mProvvisoria = value;
                    RaiseNotifyPropertyChanged("Provvisoria");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegIva
        {
            get { return mTipoRegIva; }
            set
            {
                if (mTipoRegIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegIva");
                    mTipoRegIva = value;
                    RaiseNotifyPropertyChanged("TipoRegIva");
                }
            }
        }
        /// <summary>
        /// DateTime inequality compares only ticks and ignores Kind, so setting a value with the
        /// same ticks but a different Kind counts as no change: the field keeps its old Kind and no
        /// notification is raised.
        /// </summary>
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return mDataScadenza; }
            set
            {
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdOrdine")]
        public int IdOrdine
        {
            get { return mIdOrdine; }
            set
            {
                if (mIdOrdine != value)
                {
                    RaiseNotifyPropertyChanging("IdOrdine");
                    mIdOrdine = value;
                    RaiseNotifyPropertyChanged("IdOrdine");
                }
            }
        }
        [DataMember]
        [Column(Name = "SegnoIva")]
        public Segno SegnoIva
        {
            get { return mSegnoIva; }
            set
            {
                if (mSegnoIva != value)
                {
                    RaiseNotifyPropertyChanging("SegnoIva");
                    mSegnoIva = value;
                    RaiseNotifyPropertyChanged("SegnoIva");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataOrdine")]
        public DateTime DataOrdine
        {
            get { return mDataOrdine; }
            set
            {
                if (mDataOrdine != value)
                {
                    RaiseNotifyPropertyChanging("DataOrdine");
                    mDataOrdine = value;
                    RaiseNotifyPropertyChanged("DataOrdine");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataOrdineChiusure")]
        public DateTime DataOrdineChiusure
        {
            get { return mDataOrdineChiusure; }
            set
            {
                if (mDataOrdineChiusure != value)
                {
                    RaiseNotifyPropertyChanging("DataOrdineChiusure");
                    mDataOrdineChiusure = value;
                    RaiseNotifyPropertyChanged("DataOrdineChiusure");
                }
            }
        }
        /// <summary>
        /// String inequality compares by value and is ordinal, so a change of letter case counts as
        /// a change, while assigning an equal string that is a different instance raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale
        {
            get { return mCodCausale; }
            set
            {
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDoc
        {
            get { return mDataDoc; }
            set
            {
                if (mDataDoc != value)
                {
                    RaiseNotifyPropertyChanging("DataDoc");
                    mDataDoc = value;
                    RaiseNotifyPropertyChanged("DataDoc");
                }
            }
        }
        /// <summary>
        /// The column is NrRata while notifications say NumeroRata, so listeners keyed on column
        /// names will not match this property.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public short NumeroRata
        {
            get { return mNumeroRata; }
            set
            {
                if (mNumeroRata != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRata");
                    mNumeroRata = value;
                    RaiseNotifyPropertyChanged("NumeroRata");
                }
            }
        }
        /// <summary>
        /// Decimal inequality ignores scale: with 10.0 stored, setting 10.00 is no change, so the
        /// field keeps 10.0 and no notification is raised, which matters if the stored scale is
        /// later formatted or persisted.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoIrpefVB")]
        public decimal ImportoIrpefVB
        {
            get { return mImportoIrpefVB; }
            set
            {
                if (mImportoIrpefVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIrpefVB");
                    mImportoIrpefVB = value;
                    RaiseNotifyPropertyChanged("ImportoIrpefVB");
                }
            }
        }
        /// <summary>
        /// DareVB maps to column ImportoDareVB and AvereVB to ImportoAvereVB; the property names
        /// and the notification names drop the Importo prefix.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal DareVB
        {
            get { return mDareVB; }
            set
            {
                if (mDareVB != value)
                {
                    RaiseNotifyPropertyChanging("DareVB");
                    mDareVB = value;
                    RaiseNotifyPropertyChanged("DareVB");
                }
            }
        }
        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal AvereVB
        {
            get { return mAvereVB; }
            set
            {
                if (mAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("AvereVB");
                    mAvereVB = value;
                    RaiseNotifyPropertyChanged("AvereVB");
                }
            }
        }
        /// <summary>
        /// SaldoVB is stored independently: setting DareVB or AvereVB does not update it, so for
        /// example DareVB 100 and AvereVB 40 leave SaldoVB at whatever was last assigned rather
        /// than 60.
        /// </summary>
        [DataMember]
        [Column(Name = "SaldoVB")]
        public decimal SaldoVB
        {
            get { return mSaldoVB; }
            set
            {
                if (mSaldoVB != value)
                {
                    RaiseNotifyPropertyChanging("SaldoVB");
                    mSaldoVB = value;
                    RaiseNotifyPropertyChanged("SaldoVB");
                }
            }
        }
        /// <summary>
        /// Dare maps to ImportoDare and Avere to ImportoAvere, while Saldo keeps its own name for
        /// both column and property.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDare")]
        public decimal Dare
        {
            get { return mDare; }
            set
            {
                if (mDare != value)
                {
                    RaiseNotifyPropertyChanging("Dare");
                    mDare = value;
                    RaiseNotifyPropertyChanged("Dare");
                }
            }
        }
        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal Avere
        {
            get { return mAvere; }
            set
            {
                if (mAvere != value)
                {
                    RaiseNotifyPropertyChanging("Avere");
                    mAvere = value;
                    RaiseNotifyPropertyChanged("Avere");
                }
            }
        }
        /// <summary>
        /// As with SaldoVB, Saldo is never derived from Dare and Avere here; any caller that
        /// changes one of them must set Saldo itself if the three are to agree.
        /// </summary>
        [DataMember]
        [Column(Name = "Saldo")]
        public decimal Saldo
        {
            get { return mSaldo; }
            set
            {
                if (mSaldo != value)
                {
                    RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        /// <summary>
        /// The property is DivisaApertura but the column is Divisa, so queries or mappings written
        /// against the column name must use Divisa.
        /// </summary>
        [DataMember]
        [Column(Name = "Divisa")]
        public string DivisaApertura
        {
            get { return mDivisaApertura; }
            set
            {
                if (mDivisaApertura != value)
                {
                    RaiseNotifyPropertyChanging("DivisaApertura");
                    mDivisaApertura = value;
                    RaiseNotifyPropertyChanged("DivisaApertura");
                }
            }
        }
        /// <summary>
        /// StringLen(50) is metadata only as far as this class goes; the setter itself applies no
        /// length check and stores a longer string unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "Annotazioni")]
        [StringLen(50)]
        public string Annotazioni
        {
            get { return mAnnotazioni; }
            set
            {
                if (mAnnotazioni != value)
                {
                    RaiseNotifyPropertyChanging("Annotazioni");
                    mAnnotazioni = value;
                    RaiseNotifyPropertyChanged("Annotazioni");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// A short holding the payment type identifier, mapped to column IdTipologiaPagamento, so
        /// the property, column and notification names all differ from the field's role in the
        /// table.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public short IdPagamento
        {
            get { return mIdPagamento; }
            set
            {
                if (mIdPagamento != value)
                {
                    RaiseNotifyPropertyChanging("IdPagamento");
                    mIdPagamento = value;
                    RaiseNotifyPropertyChanged("IdPagamento");
                }
            }
        }
        [DataMember]
        [Column(Name = "DescrizionePagamento")]
        public string DescrizionePagamento
        {
            get { return mDescrizionePagamento; }
            set
            {
                if (mDescrizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizionePagamento");
                    mDescrizionePagamento = value;
                    RaiseNotifyPropertyChanged("DescrizionePagamento");
                }
            }
        }
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdBancaDitta")]
        public int IdBancaDitta
        {
            get { return mIdBancaDitta; }
            set
            {
                if (mIdBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("IdBancaDitta");
                    mIdBancaDitta = value;
                    RaiseNotifyPropertyChanged("IdBancaDitta");
                }
            }
        }
        [DataMember]
        [Column(Name = "DescrizioneBancaDitta")]
        public string DescrizioneBancaDitta
        {
            get { return mDescrizioneBancaDitta; }
            set
            {
                if (mDescrizioneBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBancaDitta");
                    mDescrizioneBancaDitta = value;
                    RaiseNotifyPropertyChanged("DescrizioneBancaDitta");
                }
            }
        }
        /// <summary>
        /// Unlike the other setters, this guard reads the current value through the property getter
        /// rather than the field; since the getter returns mIdBancaCliente unchanged, the
        /// comparison and its outcome are the same.
        /// </summary>
        [DataMember]
        [Column(Name = "IdBancaCliente")]
        public int IdBancaCliente
        {
            get { return mIdBancaCliente; }
            set
            {
                if (IdBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("IdBancaCliente");
                    mIdBancaCliente = value;
                    RaiseNotifyPropertyChanged("IdBancaCliente");
                }
            }
        }
        [DataMember]
        [Column(Name = "DescrizioneBancaCliente")]
        public string DescrizioneBancaCliente
        {
            get { return mDescrizioneBancaCliente; }
            set
            {
                if (mDescrizioneBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBancaCliente");
                    mDescrizioneBancaCliente = value;
                    RaiseNotifyPropertyChanged("DescrizioneBancaCliente");
                }
            }
        }
        /// <summary>
        /// StatoEffetto and RataApertura are plain shorts, so any coding of their values lives
        /// outside this class and no range is enforced on set.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoEffetto")]
        public short StatoEffetto
        {
            get { return mStatoEffetto; }
            set
            {
                if (mStatoEffetto != value)
                {
                    RaiseNotifyPropertyChanging("StatoEffetto");
                    mStatoEffetto = value;
                    RaiseNotifyPropertyChanged("StatoEffetto");
                }
            }
        }
        [DataMember]
        [Column(Name = "RataApertura")]
        public short RataApertura
        {
            get { return mRataApertura; }
            set
            {
                if (mRataApertura != value)
                {
                    RaiseNotifyPropertyChanging("RataApertura");
                    mRataApertura = value;
                    RaiseNotifyPropertyChanged("RataApertura");
                }
            }
        }
        /// <summary>
        /// Enum-typed properties accept any underlying integer, including values with no named
        /// member, because the setter only compares for inequality before storing.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRata")]
        public TipoRata TipoRata
        {
            get { return mTipoRata; }
            set
            {
                if (mTipoRata != value)
                {
                    RaiseNotifyPropertyChanging("TipoRata");
                    mTipoRata = value;
                    RaiseNotifyPropertyChanged("TipoRata");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        /// <summary>
        /// ScadenzaModificata, RataDaInsoluto and EffettoARischio are independent flags; setting
        /// one never clears or sets another.
        /// </summary>
        [DataMember]
        [Column(Name = "ScadenzaModificata")]
        public bool ScadenzaModificata
        {
            get { return mScadenzaModificata; }
            set
            {
                if (mScadenzaModificata != value)
                {
                    RaiseNotifyPropertyChanging("ScadenzaModificata");
                    mScadenzaModificata = value;
                    RaiseNotifyPropertyChanged("ScadenzaModificata");
                }
            }
        }
        [DataMember]
        [Column(Name = "RataDaInsoluto")]
        public bool RataDaInsoluto
        {
            get { return mRataDaInsoluto; }
            set
            {
                if (mRataDaInsoluto != value)
                {
                    RaiseNotifyPropertyChanging("RataDaInsoluto");
                    mRataDaInsoluto = value;
                    RaiseNotifyPropertyChanged("RataDaInsoluto");
                }
            }
        }
        [DataMember]
        [Column(Name = "EffettoARischio")]
        public bool EffettoARischio
        {
            get { return mEffettoARischio; }
            set
            {
                if (mEffettoARischio != value)
                {
                    RaiseNotifyPropertyChanging("EffettoARischio");
                    mEffettoARischio = value;
                    RaiseNotifyPropertyChanged("EffettoARischio");
                }
            }
        }
        /// <summary>
        /// LinkApertura is a plain int with no lookup here, so a 0 stored by default is
        /// indistinguishable from an explicit 0.
        /// </summary>
        [DataMember]
        [Column(Name = "LinkApertura")]
        public int LinkApertura
        {
            get { return mLinkApertura; }
            set
            {
                if (mLinkApertura != value)
                {
                    RaiseNotifyPropertyChanging("LinkApertura");
                    mLinkApertura = value;
                    RaiseNotifyPropertyChanged("LinkApertura");
                }
            }
        }
        /// <summary>
        /// The property name is spelled out in full, but the column is the shorter
        /// StatoAutorizzScad; notifications use the full property name.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoAutorizzScad")]
        public StatoAutorizzazioneScadenze StatoAutorizzazioneScadenza
        {
            get { return mStatoAutorizzazioneScadenza; }
            set
            {
                if (mStatoAutorizzazioneScadenza != value)
                {
                    RaiseNotifyPropertyChanging("StatoAutorizzazioneScadenza");
                    mStatoAutorizzazioneScadenza = value;
                    RaiseNotifyPropertyChanged("StatoAutorizzazioneScadenza");
                }
            }
        }
        /// <summary>
        /// The threshold is stored as given and is not compared here with Saldo, SaldoVB or any
        /// other amount in the row.
        /// </summary>
        [DataMember]
        [Column(Name = "SogliaSingolaScadenza")]
        public decimal SogliaSingolaScadenza
        {
            get { return mSogliaSingolaScadenza; }
            set
            {
                if (mSogliaSingolaScadenza != value)
                {
                    RaiseNotifyPropertyChanging("SogliaSingolaScadenza");
                    mSogliaSingolaScadenza = value;
                    RaiseNotifyPropertyChanged("SogliaSingolaScadenza");
                }
            }
        }
        /// <summary>
        /// Being the last mapped property, RigaModificata follows the same guard-and-notify
        /// pattern: assigning true to a row already marked true raises no notification, so
        /// listeners see only the first transition.
        /// </summary>
        [DataMember]
        [Column(Name = "RigaModificata")]
        public bool RigaModificata
        {
            get { return mRigaModificata; }
            set
            {
                if (mRigaModificata != value)
                {
                    RaiseNotifyPropertyChanging("RigaModificata");
                    mRigaModificata = value;
                    RaiseNotifyPropertyChanged("RigaModificata");
                }
            }
        }

        #endregion Entity Properties.

    }
}
