/*
 * Collects the parameters of one price and discount query for a Prodotto and returns its rows, as
 * a serializable AbstractModalEntity. The query parameters cover listino, dates, deposito, units,
 * divisa, anagrafica, document types, quantity and causale. Results come back through
 * PrezziScontiArticolo as RigaPrezziSconti items. Most properties use the guarded setter: an equal
 * value is ignored, otherwise changing is raised, the field is stored, and changed is raised. The
 * trailing auto-properties (Aliquota through FattoreConversione) skip notification entirely.
 * RigaPrezziSconti is the row type, one Valore with its TipoValore and DataUltimoPrezzo.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// KnownType registers RigaPrezziSconti with the data contract serializer so those row objects
    /// can be written and read as part of this entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaPrezziSconti))]
    public class PrezziScontiArticoloEntity : AbstractModalEntity
    {
        #region constructor

        public PrezziScontiArticoloEntity()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Defaults to false; only a real change of the flag raises notifications.
        /// </summary>
        bool mDettaglioSconti;
        [DataMember]
        public bool DettaglioSconti
        {
            get
            {
                return this.mDettaglioSconti;
            }
            set
            {
                if (this.mDettaglioSconti != value)
                {
                    this.RaiseNotifyPropertyChanging("DettaglioSconti");
                    this.mDettaglioSconti = value;
                    this.RaiseNotifyPropertyChanged("DettaglioSconti");
                }
            }
        }

        /// <summary>
        /// Defaults to 0 and accepts any int, including negatives; nothing here checks that the id
        /// exists.
        /// </summary>
        int mIdListino;
        [DataMember]
        public int IdListino
        {
            get
            {
                return this.mIdListino;
            }
            set
            {
                if (this.mIdListino != value)
                {
                    this.RaiseNotifyPropertyChanging("IdListino");
                    this.mIdListino = value;
                    this.RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        /// <summary>
        /// Until assigned this is DateTime.MinValue; the != check compares ticks, so a value
        /// differing only in Kind is ignored.
        /// </summary>
        DateTime mDataListino;
        [DataMember]
        public DateTime DataListino
        {
            get
            {
                return this.mDataListino;
            }
            set
            {
                if (this.mDataListino != value)
                {
                    this.RaiseNotifyPropertyChanging("DataListino");
                    this.mDataListino = value;
                    this.RaiseNotifyPropertyChanged("DataListino");
                }
            }
        }

        /// <summary>
        /// StringLen(50) attaches a limit as metadata only; this setter stores longer strings
        /// unchanged, so enforcement, if any, happens wherever the attribute is read.
        /// </summary>
        string mProdotto;
        [DataMember]
        [StringLen(50)]
        public string Prodotto
        {
            get
            {
                return this.mProdotto;
            }
            set
            {
                if (this.mProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("Prodotto");
                    this.mProdotto = value;
                    this.RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }

        /// <summary>
        /// Same metadata-only length attribute, here 10, shared with UnitaMisura, Proprieta, Divisa
        /// and CausaleMagazzino.
        /// </summary>
        string mDeposito;
        [DataMember]
        [StringLen(10)]
        public string Deposito
        {
            get
            {
                return this.mDeposito;
            }
            set
            {
                if (this.mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        string mUnitaMisura;
        [DataMember]
        [StringLen(10)]
        public string UnitaMisura
        {
            get
            {
                return this.mUnitaMisura;
            }
            set
            {
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        string mProprieta;
        [DataMember]
        [StringLen(10)]
        public string Proprieta
        {
            get
            {
                return this.mProprieta;
            }
            set
            {
                if (this.mProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("Proprieta");
                    this.mProprieta = value;
                    this.RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        string mDivisa;
        [DataMember]
        [StringLen(10)]
        public string Divisa
        {
            get
            {
                return this.mDivisa;
            }
            set
            {
                if (this.mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Enum comparison is by underlying value, so casting an undefined number to TipoAnagrafica
        /// is still stored and notified.
        /// </summary>
        Enum.TipoAnagrafica mTipoAnagrafica;
        [DataMember]
        public Enum.TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return this.mTipoAnagrafica;
            }
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        int mIdAnagrafica;
        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: with 1.5m stored, assigning 1.50m counts as equal, so no
        /// events fire and the stored scale stays 1.5.
        /// </summary>
        decimal mValoreCorrente;
        [DataMember]
        public decimal ValoreCorrente
        {
            get
            {
                return this.mValoreCorrente;
            }
            set
            {
                if (this.mValoreCorrente != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreCorrente");
                    this.mValoreCorrente = value;
                    this.RaiseNotifyPropertyChanged("ValoreCorrente");
                }
            }
        }

        /// <summary>
        /// TipoFamiglia and TipoDocumento carry identical DataParameter arguments, unlike the other
        /// properties.
        /// </summary>
        Enum.TipoFamigliaDocumento mTipoFamiglia;
        [DataMember]
        [DataParameter(Name = " ", Group = " ")]
        public Enum.TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                return this.mTipoFamiglia;
            }
            set
            {
                if (this.mTipoFamiglia != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoFamiglia");
                    this.mTipoFamiglia = value;
                    this.RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }

        Enum.TipologiaDocumento mTipoDocumento;
        [DataMember]
        [DataParameter(Name = " ", Group = " ")]
        public Enum.TipologiaDocumento TipoDocumento
        {
            get
            {
                return this.mTipoDocumento;
            }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Any decimal is accepted, including zero or negative quantities; the setter only filters
        /// out equal values.
        /// </summary>
        decimal mQuantita;
        [DataMember]
        public decimal Quantita
        {
            get
            {
                return this.mQuantita;
            }
            set
            {
                if (this.mQuantita != value)
                {
                    this.RaiseNotifyPropertyChanging("Quantita");
                    this.mQuantita = value;
                    this.RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        string mCausaleMagazzino;
        [DataMember]
        [StringLen(10)]
        public string CausaleMagazzino
        {
            get
            {
                return this.mCausaleMagazzino;
            }
            set
            {
                if (this.mCausaleMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleMagazzino");
                    this.mCausaleMagazzino = value;
                    this.RaiseNotifyPropertyChanged("CausaleMagazzino");
                }
            }
        }

        /// <summary>
        /// Same decimal equality rule as ValoreCorrente, so 10m and 10.00m are one value here.
        /// </summary>
        decimal mScontoCorrente;
        [DataMember]
        public decimal ScontoCorrente
        {
            get
            {
                return this.mScontoCorrente;
            }
            set
            {
                if (this.mScontoCorrente != value)
                {
                    this.RaiseNotifyPropertyChanging("ScontoCorrente");
                    this.mScontoCorrente = value;
                    this.RaiseNotifyPropertyChanged("ScontoCorrente");
                }
            }
        }

        /// <summary>
        /// A short, so values lie between -32768 and 32767; wider numbers must be cast by the
        /// caller, which wraps in unchecked context.
        /// </summary>
        short mNumeroSconto;
        [DataMember]
        public short NumeroSconto
        {
            get
            {
                return this.mNumeroSconto;
            }
            set
            {
                if (this.mNumeroSconto != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroSconto");
                    this.mNumeroSconto = value;
                    this.RaiseNotifyPropertyChanged("NumeroSconto");
                }
            }
        }

        /// <summary>
        /// Only replacing the whole list raises notifications here; adding or removing
        /// RigaPrezziSconti items bypasses this setter and relies on the list's own notifications,
        /// if any.
        /// </summary>
        ObservableList<RigaPrezziSconti> mPrezziScontiArticolo;
        [DataMember]
        public ObservableList<RigaPrezziSconti> PrezziScontiArticolo
        {
            get
            {
                return this.mPrezziScontiArticolo;
            }
            set
            {
                if (this.mPrezziScontiArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("PrezziScontiArticolo");
                    this.mPrezziScontiArticolo = value;
                    this.RaiseNotifyPropertyChanged("PrezziScontiArticolo");
                }
            }
        }

        /// <summary>
        /// From here on the properties are plain auto-properties: they serialize but never call
        /// RaiseNotifyPropertyChanging or RaiseNotifyPropertyChanged, so listeners do not see their
        /// updates.
        /// </summary>
        [DataMember]
        public decimal Aliquota { get; set; }

        [DataMember]
        public bool ValoreUnitarioIvato { get; set; }

        /// <summary>
        /// A reference type that stays null until assigned, and it is serialized as whatever
        /// instance is set.
        /// </summary>
        [DataMember]
        public Cambio CambioDocumento { get; set; }

        [DataMember]
        public TipoListino TipoListino { get; set; }
        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }
        [DataMember]
        public string Categoria { get; set; }
        /// <summary>
        /// Defaults to 0m; nothing here prevents a zero or negative factor.
        /// </summary>
        [DataMember]
        public decimal FattoreConversione { get; set; }
        #endregion
    }

    /// <summary>
    /// One result row stored in a TempTable-style list via AbstractTempTableItem. Each property
    /// maps to a column of the same name and raises no change notifications, because they are
    /// auto-properties.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaPrezziSconti : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "Valore")]
        public decimal Valore { get; set; }
        /// <summary>
        /// Int16, so the same -32768 to 32767 range applies as for NumeroSconto.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoValore")]
        public Int16 TipoValore { get; set; }
        /// <summary>
        /// Holds DateTime.MinValue when the row source leaves it unassigned.
        /// </summary>
        [DataMember]
        [Column(Name = "DataUltimoPrezzo")]
        public DateTime DataUltimoPrezzo { get; set; }
    }
}
