/*
 * Holds the sale-document fields of a class derived from Operativi.CodaDocumentoOperativo as a
 * serializable entity. Nearly every value sits in a private backing field behind a property whose
 * setter compares the incoming value with the stored one. Only when they differ does it call
 * RaiseNotifyPropertyChanging, assign, and then call RaiseNotifyPropertyChanged with the
 * property's own name. Each such property also carries a DataMember name of the form CV plus a
 * number and a Column attribute naming its column. Three auto-properties have a DataMember but no
 * Column and raise no notifications, and no setter validates ranges or rejects null.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// The Namespace string is part of the serialized contract, so changing it stops existing
    /// payloads and clients from matching. No member sets Order, so DataContractSerializer writes
    /// the base class members first and then these in ordinal name order:
    /// AziendaSoggettoRitenutaAccontoAttiva, CV01 through CV40, GenerazioneArticoliSeparatore1,
    /// then PercentualeRitenutaAccontoAttivaAzienda.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CodaDocumentoVendita : Operativi.CodaDocumentoOperativo
    {
        /// <summary>
        /// The wire name CV01, not the property name, appears in serialized data. Renaming the
        /// property leaves the contract intact, but changing this Name breaks compatibility with
        /// data written under the old one. IsRequired defaults to false, so a payload without this
        /// element leaves the value false.
        /// </summary>
        [DataMember(Name = "CV01")]
        [Column(Name = "AbilitaSchedaDiTrasporto")]
        public bool AbilitaSchedaDiTrasporto
        {
            get { return mAbilitaSchedaDiTrasporto; }
            set
            {
                // The guard makes assigning the current value a no-op with no events. Because a
                // bool has only two values, each raised pair marks a real flip.
                if (mAbilitaSchedaDiTrasporto != value)
                {
                    // Changing is raised while the field still holds the old value, so its
                    // handlers read the previous state; Changed follows the assignment and sees
                    // the new one. The literal must equal the property name exactly, because
                    // nothing ties it to the property at compile time and a missed rename leaves
                    // listeners watching a name that never fires.
                    RaiseNotifyPropertyChanging("AbilitaSchedaDiTrasporto");
                    mAbilitaSchedaDiTrasporto = value;
                    RaiseNotifyPropertyChanged("AbilitaSchedaDiTrasporto");
                }
            }
        }
        /// <summary>
        /// Defaults to false; the setter is the only writer in this class, so it is the only path
        /// that raises the notifications.
        /// </summary>
        private bool mAbilitaSchedaDiTrasporto;


        [DataMember(Name = "CV02")]
        [Column(Name = "DatiVettore")]
        public string DatiVettore
        {
            get { return mDatiVettore; }
            set
            {
                // For strings, != compares contents, so assigning an equal but distinct instance
                // raises nothing. A switch from null to empty text, or a difference only in case
                // or trailing spaces, counts as a change and is stored exactly as given.
                if (mDatiVettore != value)
                {
                    RaiseNotifyPropertyChanging("DatiVettore");
                    mDatiVettore = value;
                    RaiseNotifyPropertyChanged("DatiVettore");
                }
            }
        }
        /// <summary>
        /// Starts as null, so a fresh instance returns null rather than empty text.
        /// </summary>
        private string mDatiVettore;


        /// <summary>
        /// The enum is compared by its underlying value. An integer cast to the enum that matches
        /// no named member is still accepted and stored.
        /// </summary>
        [DataMember(Name = "CV03")]
        [Column(Name = "TipoCommittente")]
        public TipoAnagraficaSchedaTrasporto TipoCommittente
        {
            get { return mTipoCommittente; }
            set
            {
                if (mTipoCommittente != value)
                {
                    RaiseNotifyPropertyChanging("TipoCommittente");
                    mTipoCommittente = value;
                    RaiseNotifyPropertyChanged("TipoCommittente");
                }
            }
        }
        private TipoAnagraficaSchedaTrasporto mTipoCommittente;


        /// <summary>
        /// The property name Committente differs from its column IdCommittente. The notifications
        /// use the property name and the Column attribute uses the column name, so renaming either
        /// leaves the other untouched. The value is 0 until set.
        /// </summary>
        [DataMember(Name = "CV04")]
        [Column(Name = "IdCommittente")]
        public int Committente
        {
            get { return mCommittente; }
            set
            {
                if (mCommittente != value)
                {
                    RaiseNotifyPropertyChanging("Committente");
                    mCommittente = value;
                    RaiseNotifyPropertyChanged("Committente");
                }
            }
        }
        private int mCommittente;


        /// <summary>
        /// Setting Committente neither clears nor updates this text, and the reverse is also true;
        /// callers must keep the Id and the Dati text in step.
        /// </summary>
        [DataMember(Name = "CV05")]
        [Column(Name = "DatiCommittente")]
        public string DatiCommittente
        {
            get { return mDatiCommittente; }
            set
            {
                if (mDatiCommittente != value)
                {
                    RaiseNotifyPropertyChanging("DatiCommittente");
                    mDatiCommittente = value;
                    RaiseNotifyPropertyChanged("DatiCommittente");
                }
            }
        }
        private string mDatiCommittente;


        /// <summary>
        /// TipoCaricatore, Caricatore and DatiCaricatore repeat the Tipo, Id and Dati triple of the
        /// committente fields under CV06 to CV08, and each is set independently.
        /// </summary>
        [DataMember(Name = "CV06")]
        [Column(Name = "TipoCaricatore")]
        public TipoAnagraficaSchedaTrasporto TipoCaricatore
        {
            get { return mTipoCaricatore; }
            set
            {
                if (mTipoCaricatore != value)
                {
                    RaiseNotifyPropertyChanging("TipoCaricatore");
                    mTipoCaricatore = value;
                    RaiseNotifyPropertyChanged("TipoCaricatore");
                }
            }
        }
        private TipoAnagraficaSchedaTrasporto mTipoCaricatore;


        [DataMember(Name = "CV07")]
        [Column(Name = "IdCaricatore")]
        public int Caricatore
        {
            get { return mCaricatore; }
            set
            {
                if (mCaricatore != value)
                {
                    RaiseNotifyPropertyChanging("Caricatore");
                    mCaricatore = value;
                    RaiseNotifyPropertyChanged("Caricatore");
                }
            }
        }
        private int mCaricatore;


        [DataMember(Name = "CV08")]
        [Column(Name = "DatiCaricatore")]
        public string DatiCaricatore
        {
            get { return mDatiCaricatore; }
            set
            {
                if (mDatiCaricatore != value)
                {
                    RaiseNotifyPropertyChanging("DatiCaricatore");
                    mDatiCaricatore = value;
                    RaiseNotifyPropertyChanged("DatiCaricatore");
                }
            }
        }
        private string mDatiCaricatore;


        /// <summary>
        /// This is the same triple for ProprietarioMerce under CV09 to CV11; its Id property again
        /// drops the Id prefix that the column IdProprietarioMerce keeps.
        /// </summary>
        [DataMember(Name = "CV09")]
        [Column(Name = "TipoProprietarioMerce")]
        public TipoAnagraficaSchedaTrasporto TipoProprietarioMerce
        {
            get { return mTipoProprietarioMerce; }
            set
            {
                if (mTipoProprietarioMerce != value)
                {
                    RaiseNotifyPropertyChanging("TipoProprietarioMerce");
                    mTipoProprietarioMerce = value;
                    RaiseNotifyPropertyChanged("TipoProprietarioMerce");
                }
            }
        }
        private TipoAnagraficaSchedaTrasporto mTipoProprietarioMerce;


        [DataMember(Name = "CV10")]
        [Column(Name = "IdProprietarioMerce")]
        public int ProprietarioMerce
        {
            get { return mProprietarioMerce; }
            set
            {
                if (mProprietarioMerce != value)
                {
                    RaiseNotifyPropertyChanging("ProprietarioMerce");
                    mProprietarioMerce = value;
                    RaiseNotifyPropertyChanged("ProprietarioMerce");
                }
            }
        }
        private int mProprietarioMerce;


        [DataMember(Name = "CV11")]
        [Column(Name = "DatiProprietarioMerce")]
        public string DatiProprietarioMerce
        {
            get { return mDatiProprietarioMerce; }
            set
            {
                if (mDatiProprietarioMerce != value)
                {
                    RaiseNotifyPropertyChanging("DatiProprietarioMerce");
                    mDatiProprietarioMerce = value;
                    RaiseNotifyPropertyChanged("DatiProprietarioMerce");
                }
            }
        }
        private string mDatiProprietarioMerce;


        /// <summary>
        /// A free-text field; as with the other strings, null and empty are different values, and
        /// switching between them raises both events.
        /// </summary>
        [DataMember(Name = "CV12")]
        [Column(Name = "Dichiarazioni")]
        public string Dichiarazioni
        {
            get { return mDichiarazioni; }
            set
            {
                if (mDichiarazioni != value)
                {
                    RaiseNotifyPropertyChanging("Dichiarazioni");
                    mDichiarazioni = value;
                    RaiseNotifyPropertyChanged("Dichiarazioni");
                }
            }
        }
        private string mDichiarazioni;


        [DataMember(Name = "CV13")]
        [Column(Name = "TipologiaMerce")]
        public string TipologiaMerce
        {
            get { return mTipologiaMerce; }
            set
            {
                if (mTipologiaMerce != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaMerce");
                    mTipologiaMerce = value;
                    RaiseNotifyPropertyChanged("TipologiaMerce");
                }
            }
        }
        private string mTipologiaMerce;


        /// <summary>
        /// Decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal, raises
        /// nothing and keeps 1.0 with its original scale; a new scale is stored only when the
        /// numeric value also changes. There is no sign or range check, so a negative quantity is
        /// stored as given.
        /// </summary>
        [DataMember(Name = "CV14")]
        [Column(Name = "QuantitaMerce")]
        public decimal QuantitaMerce
        {
            get { return mQuantitaMerce; }
            set
            {
                if (mQuantitaMerce != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaMerce");
                    mQuantitaMerce = value;
                    RaiseNotifyPropertyChanged("QuantitaMerce");
                }
            }
        }
        private decimal mQuantitaMerce;


        /// <summary>
        /// Uses the same comparison as QuantitaMerce: assigning 2.50 over a stored 2.5 is skipped.
        /// </summary>
        [DataMember(Name = "CV15")]
        [Column(Name = "PesoMerce")]
        public decimal PesoMerce
        {
            get { return mPesoMerce; }
            set
            {
                if (mPesoMerce != value)
                {
                    RaiseNotifyPropertyChanging("PesoMerce");
                    mPesoMerce = value;
                    RaiseNotifyPropertyChanged("PesoMerce");
                }
            }
        }
        private decimal mPesoMerce;


        /// <summary>
        /// LuogoCarico and LuogoScarico are independent strings, and no check ties one to the
        /// other.
        /// </summary>
        [DataMember(Name = "CV16")]
        [Column(Name = "LuogoCarico")]
        public string LuogoCarico
        {
            get { return mLuogoCarico; }
            set
            {
                if (mLuogoCarico != value)
                {
                    RaiseNotifyPropertyChanging("LuogoCarico");
                    mLuogoCarico = value;
                    RaiseNotifyPropertyChanged("LuogoCarico");
                }
            }
        }
        private string mLuogoCarico;


        [DataMember(Name = "CV17")]
        [Column(Name = "LuogoScarico")]
        public string LuogoScarico
        {
            get { return mLuogoScarico; }
            set
            {
                if (mLuogoScarico != value)
                {
                    RaiseNotifyPropertyChanging("LuogoScarico");
                    mLuogoScarico = value;
                    RaiseNotifyPropertyChanged("LuogoScarico");
                }
            }
        }
        private string mLuogoScarico;


        [DataMember(Name = "CV18")]
        [Column(Name = "Osservazioni")]
        public string Osservazioni
        {
            get { return mOsservazioni; }
            set
            {
                if (mOsservazioni != value)
                {
                    RaiseNotifyPropertyChanging("Osservazioni");
                    mOsservazioni = value;
                    RaiseNotifyPropertyChanged("Osservazioni");
                }
            }
        }
        private string mOsservazioni;


        [DataMember(Name = "CV19")]
        [Column(Name = "Istruzioni")]
        public string Istruzioni
        {
            get { return mIstruzioni; }
            set
            {
                if (mIstruzioni != value)
                {
                    RaiseNotifyPropertyChanging("Istruzioni");
                    mIstruzioni = value;
                    RaiseNotifyPropertyChanged("Istruzioni");
                }
            }
        }
        private string mIstruzioni;


        /// <summary>
        /// Maps to column IdVettoreSchedaTrasporto. It is an int kept separate from the DatiVettore
        /// text, and neither setter touches the other.
        /// </summary>
        [DataMember(Name = "CV20")]
        [Column(Name = "IdVettoreSchedaTrasporto")]
        public int VettoreSchedaTrasporto
        {
            get { return mVettoreSchedaTrasporto; }
            set
            {
                if (mVettoreSchedaTrasporto != value)
                {
                    RaiseNotifyPropertyChanging("VettoreSchedaTrasporto");
                    mVettoreSchedaTrasporto = value;
                    RaiseNotifyPropertyChanged("VettoreSchedaTrasporto");
                }
            }
        }
        private int mVettoreSchedaTrasporto;

        

        /// <summary>
        /// Any new member needs a DataMember name not already used in this class, because duplicate
        /// member names within one data contract make serialization fail.
        /// </summary>
        [DataMember(Name = "CV24", IsRequired = false)]
        [Column(Name = "SoggettoARitenutaAccontoAttiva")]
        public bool SoggettoARitenutaAccontoAttiva
        {
            get { return mSoggettoARitenutaAccontoAttiva; }
            set
            {
                if (mSoggettoARitenutaAccontoAttiva != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoARitenutaAccontoAttiva");
                    mSoggettoARitenutaAccontoAttiva = value;
                    RaiseNotifyPropertyChanged("SoggettoARitenutaAccontoAttiva");
                }
            }
        }
        private bool mSoggettoARitenutaAccontoAttiva;


        /// <summary>
        /// Stored as given, with no bound check. Nothing here derives it from the
        /// SoggettoARitenutaAccontoAttiva flag or from PercentualeRitenutaAccontoAttivaAzienda, and
        /// clearing the flag does not reset it.
        /// </summary>
        [DataMember(Name = "CV25", IsRequired = false)]
        [Column(Name = "PercentualeRitenutaAccontoAttiva")]
        public decimal PercentualeRitenutaAccontoAttiva
        {
            get { return mPercentualeRitenutaAccontoAttiva; }
            set
            {
                if (mPercentualeRitenutaAccontoAttiva != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRitenutaAccontoAttiva");
                    mPercentualeRitenutaAccontoAttiva = value;
                    RaiseNotifyPropertyChanged("PercentualeRitenutaAccontoAttiva");
                }
            }
        }
        private decimal mPercentualeRitenutaAccontoAttiva;


        /// <summary>
        /// Whatever this flag holds, nothing in this class recomputes Ritenuta from ImponibileIrpef
        /// and the percentage.
        /// </summary>
        [DataMember(Name = "CV26", IsRequired = false)]
        [Column(Name = "RitenutaAccontoManuale")]
        public bool RitenutaAccontoManuale
        {
            get { return mRitenutaAccontoManuale; }
            set
            {
                if (mRitenutaAccontoManuale != value)
                {
                    RaiseNotifyPropertyChanging("RitenutaAccontoManuale");
                    mRitenutaAccontoManuale = value;
                    RaiseNotifyPropertyChanged("RitenutaAccontoManuale");
                }
            }
        }
        private bool mRitenutaAccontoManuale;


        /// <summary>
        /// ImponibileIrpef and ImponibileIrpefVB are separate stored decimals. A change to one
        /// raises events only under its own name and leaves the other unchanged.
        /// </summary>
        [DataMember(Name = "CV27", IsRequired = false)]
        [Column(Name = "ImponibileIrpef")]
        public decimal ImponibileIrpef
        {
            get { return mImponibileIrpef; }
            set
            {
                if (mImponibileIrpef != value)
                {
                    RaiseNotifyPropertyChanging("ImponibileIrpef");
                    mImponibileIrpef = value;
                    RaiseNotifyPropertyChanged("ImponibileIrpef");
                }
            }
        }
        private decimal mImponibileIrpef;


        [DataMember(Name = "CV28", IsRequired = false)]
        [Column(Name = "ImponibileIrpefVB")]
        public decimal ImponibileIrpefVB
        {
            get { return mImponibileIrpefVB; }
            set
            {
                if (mImponibileIrpefVB != value)
                {
                    RaiseNotifyPropertyChanging("ImponibileIrpefVB");
                    mImponibileIrpefVB = value;
                    RaiseNotifyPropertyChanged("ImponibileIrpefVB");
                }
            }
        }
        private decimal mImponibileIrpefVB;


        /// <summary>
        /// Stored, not derived. For example, with ImponibileIrpef at 1000 and
        /// PercentualeRitenutaAccontoAttiva at 20, Ritenuta keeps whatever was last assigned, 0 on
        /// a new instance, until a caller sets it.
        /// </summary>
        [DataMember(Name = "CV29", IsRequired = false)]
        [Column(Name = "Ritenuta")]
        public decimal Ritenuta
        {
            get { return mRitenuta; }
            set
            {
                if (mRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("Ritenuta");
                    mRitenuta = value;
                    RaiseNotifyPropertyChanged("Ritenuta");
                }
            }
        }
        private decimal mRitenuta;


        /// <summary>
        /// Independent of Ritenuta; setting one does not change the other.
        /// </summary>
        [DataMember(Name = "CV30", IsRequired = false)]
        [Column(Name = "RitenutaVB")]
        public decimal RitenutaVB
        {
            get { return mRitenutaVB; }
            set
            {
                if (mRitenutaVB != value)
                {
                    RaiseNotifyPropertyChanging("RitenutaVB");
                    mRitenutaVB = value;
                    RaiseNotifyPropertyChanged("RitenutaVB");
                }
            }
        }
        private decimal mRitenutaVB;


        /// <summary>
        /// Unlike the surrounding members, it has no explicit Name, so it is serialized under its
        /// property name. It has no Column attribute, and its auto-implemented setter makes no
        /// RaiseNotifyPropertyChanging or RaiseNotifyPropertyChanged call.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool AziendaSoggettoRitenutaAccontoAttiva { get; set; }

        /// <summary>
        /// This auto-property sits beside PercentualeRitenutaAccontoAttiva, but nothing in this
        /// class copies one value into the other.
        /// </summary>
        [DataMember(IsRequired = false)]
        public decimal PercentualeRitenutaAccontoAttivaAzienda { get; set; }

        /// <summary>
        /// A plain string auto-property that is null until assigned.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string GenerazioneArticoliSeparatore1 { get; set; }

        /// <summary>
        /// Both attributes share one bracket pair, which is the same as separate brackets. Renaming
        /// this property means updating both notification literals but not the Column Name, which
        /// is an independent string.
        /// </summary>
        [DataMember(Name = "CV31"), Column(Name = "IdAnagraficaRiferimento")]
        public int IdAnagraficaRiferimento
        {
            get { return mIdAnagraficaRiferimento; }
            set
            {
                if (mIdAnagraficaRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaRiferimento");
                    mIdAnagraficaRiferimento = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaRiferimento");
                }
            }
        }
        private int mIdAnagraficaRiferimento;

        /// <summary>
        /// Independent of IdAnagraficaRiferimento and TipoIndirizzoSpedizioneOrdine; no setter here
        /// adjusts another.
        /// </summary>
        [DataMember(Name = "CV32"), Column(Name = "IdAnagraficaSpedizione")]
        public int IdAnagraficaSpedizione
        {
            get { return mIdAnagraficaSpedizione; }
            set
            {
                if (mIdAnagraficaSpedizione != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaSpedizione");
                    mIdAnagraficaSpedizione = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaSpedizione");
                }
            }
        }
        private int mIdAnagraficaSpedizione;

        [DataMember(Name = "CV33")]
        [Column(Name = "NumeroOrdineCliente")]
        public string NumeroOrdineCliente
        {
            get { return mNumeroOrdineCliente; }
            set
            {
                if (mNumeroOrdineCliente != value)
                {
                    RaiseNotifyPropertyChanging("NumeroOrdineCliente");
                    mNumeroOrdineCliente = value;
                    RaiseNotifyPropertyChanged("NumeroOrdineCliente");
                }
            }
        }
        private string mNumeroOrdineCliente;

        /// <summary>
        /// DateTime != compares ticks and ignores Kind, so a replacement with the same ticks but a
        /// different Kind raises nothing and keeps the old Kind. An unset value reads as
        /// DateTime.MinValue, never null.
        /// </summary>
        [DataMember(Name = "CV34")]
        [Column(Name = "DataNumeroOrdineCliente")]
        public DateTime DataNumeroOrdineCliente
        {
            get { return mDataNumeroOrdineCliente; }
            set
            {
                if (mDataNumeroOrdineCliente != value)
                {
                    RaiseNotifyPropertyChanging("DataNumeroOrdineCliente");
                    mDataNumeroOrdineCliente = value;
                    RaiseNotifyPropertyChanged("DataNumeroOrdineCliente");
                }
            }
        }
        private DateTime mDataNumeroOrdineCliente;

        [DataMember(Name = "CV35", IsRequired = false)]
        [Column(Name = "TipoRitenuta")]
        public string TipoRitenuta
        {
            get { return mTipoRitenuta; }
            set
            {
                if (mTipoRitenuta != value)
                {
                    RaiseNotifyPropertyChanging("TipoRitenuta");
                    mTipoRitenuta = value;
                    RaiseNotifyPropertyChanged("TipoRitenuta");
                }
            }
        }
        private string mTipoRitenuta;


        /// <summary>
        /// The property CausalePagamento is stored in column CausalePagamentoRA, so searching for
        /// the column name will not find the property.
        /// </summary>
        [DataMember(Name = "CV36")]
        [Column(Name = "CausalePagamentoRA")]
        public string CausalePagamento
        {
            get { return mCausalePagamento; }
            set
            {
                if (mCausalePagamento != value)
                {
                    RaiseNotifyPropertyChanging("CausalePagamento");
                    mCausalePagamento = value;
                    RaiseNotifyPropertyChanged("CausalePagamento");
                }
            }
        }
        private string mCausalePagamento;

        /// <summary>
        /// When unset, the value is the enum's zero value, whether or not that value has a named
        /// member.
        /// </summary>
        [DataMember(Name = "CV37"), Column(Name = "TipoIndirizzoSpedizioneOrdine")]
        public Pellarex.Enum.TipoIndirizzoSpedizioneOrdine TipoIndirizzoSpedizioneOrdine
        {
            get { return mTipoIndirizzoSpedizioneOrdine; }
            set
            {
                if (mTipoIndirizzoSpedizioneOrdine != value)
                {
                    RaiseNotifyPropertyChanging("TipoIndirizzoSpedizioneOrdine");
                    mTipoIndirizzoSpedizioneOrdine = value;
                    RaiseNotifyPropertyChanged("TipoIndirizzoSpedizioneOrdine");
                }
            }
        }
        private TipoIndirizzoSpedizioneOrdine mTipoIndirizzoSpedizioneOrdine;


        /// <summary>
        /// This property, OraConsegnaVettore and TipologiaConsegna carry NoTemplate alongside
        /// Column, and no other member here does. An unset date reads as DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "CV38")]
        [Column(Name = "DataConsegnaVettore"), NoTemplate]
        public DateTime DataConsegnaVettore
        {
            get { return mDataConsegnaVettore; }
            set
            {
                if (mDataConsegnaVettore != value)
                {
                    RaiseNotifyPropertyChanging("DataConsegnaVettore");
                    mDataConsegnaVettore = value;
                    RaiseNotifyPropertyChanged("DataConsegnaVettore");
                }
            }
        }
        private DateTime mDataConsegnaVettore;


        /// <summary>
        /// The time is held as a string apart from the DataConsegnaVettore date, with no parsing or
        /// format check, so any text, null included, is stored.
        /// </summary>
        [DataMember(Name = "CV39")]
        [Column(Name = "OraConsegnaVettore"), NoTemplate]
        public string OraConsegnaVettore
        {
            get { return mOraConsegnaVettore; }
            set
            {
                if (mOraConsegnaVettore != value)
                {
                    RaiseNotifyPropertyChanging("OraConsegnaVettore");
                    mOraConsegnaVettore = value;
                    RaiseNotifyPropertyChanged("OraConsegnaVettore");
                }
            }
        }
        private string mOraConsegnaVettore;


        /// <summary>
        /// The property TipologiaConsegna is stored in column CodTipoConsegna.
        /// </summary>
        [DataMember(Name = "CV40")]
        [Column(Name = "CodTipoConsegna"), NoTemplate]
        public string TipologiaConsegna
        {
            get { return mTipologiaConsegna; }
            set
            {
                if (mTipologiaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaConsegna");
                    mTipologiaConsegna = value;
                    RaiseNotifyPropertyChanged("TipologiaConsegna");
                }
            }
        }
        /// <summary>
        /// A member added below should follow the same order as the others (compare, Changing,
        /// assign, Changed) so that its notifications behave like theirs.
        /// </summary>
        private string mTipologiaConsegna;
    }
}
