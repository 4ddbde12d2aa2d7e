/*
 * Describes one item derived from AbstractTempTableItem, whose properties each carry an EstroAF
 * Column name and are serialized as data members. Setters share one pattern and write only when
 * the value differs. They call RaiseNotifyPropertyChanging before the write and
 * RaiseNotifyPropertyChanged after it. Several Column names differ from their property names. No
 * value is derived or validated here: GGRitardo, CostiRitardo and ScadenzaIncassata are stored as
 * supplied, not computed from the dates or amounts.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglio : AbstractTempTableItem
    {
        /// <summary>
        /// The int fields start at 0 and the DateTime fields at DateTime.MinValue. A date that was
        /// never set therefore cannot be told apart from an explicit assignment of
        /// DateTime.MinValue.
        /// </summary>
        private int mIdAnagrafica;
        private int mIdPrimaNota;
        private TipologiaDocumento mTipoDocumento;
        private decimal mGGRitardo;
        private DateTime mDataScadenza;
        private DateTime mDataPagInc;
        private DateTime mDataDocumento;
        private decimal mImportoApertura;
        private decimal mImportiIncassati;
        private string mNote;
        private decimal mCostiRitardo;
        private string mStatoEffetto;
        private bool mScadenzaIncassata;
        private TipoRegistro mTipoRegistro;

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// The Column name is "IdDoc", not "IdPrimaNota"; renaming the property leaves the column
        /// name unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (this.mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdPrimaNota));
                    this.mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdPrimaNota));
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
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(TipoDocumento));
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged(nameof(TipoDocumento));
                }
            }
        }
        /// <summary>
        /// GGRitardo is a decimal, so fractional values are kept as given. Decimal equality ignores
        /// scale, so replacing 5m with 5.0m counts as no change and raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "GGRitardo")]
        public decimal GGRitardo
        {
            get { return mGGRitardo; }
            set
            {
                if (this.mGGRitardo != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(GGRitardo));
                    this.mGGRitardo = value;
                    this.RaiseNotifyPropertyChanged(nameof(GGRitardo));
                }
            }
        }
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return mDataScadenza; }
            set
            {
                // DateTime != compares ticks only and ignores Kind. Assigning the same instant
                // with a different Kind, Local versus Utc, therefore counts as equal, and the
                // stored Kind is kept.
                if (this.mDataScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataScadenza));
                    this.mDataScadenza = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataScadenza));
                }
            }
        }
        [DataMember]
        [Column(Name = "DataPagInc")]
        public DateTime DataPagInc
        {
            get { return mDataPagInc; }
            set
            {
                if (this.mDataPagInc != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataPagInc));
                    this.mDataPagInc = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataPagInc));
                }
            }
        }
        /// <summary>
        /// The Column name "DataDoc" differs from the property name DataDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataDocumento));
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataDocumento));
                }
            }
        }
        [DataMember]
        [Column(Name = "ImportoApertura")]
        public decimal ImportoApertura
        {
            get { return mImportoApertura; }
            set
            {
                if (this.mImportoApertura != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(ImportoApertura));
                    this.mImportoApertura = value;
                    this.RaiseNotifyPropertyChanged(nameof(ImportoApertura));
                }
            }
        }
        /// <summary>
        /// ImportiIncassati is stored independently of ImportoApertura; no check here keeps it
        /// within that amount, so either can be negative or larger than the other.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportiIncassati")]
        public decimal ImportiIncassati
        {
            get { return mImportiIncassati; }
            set
            {
                if (this.mImportiIncassati != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(ImportiIncassati));
                    this.mImportiIncassati = value;
                    this.RaiseNotifyPropertyChanged(nameof(ImportiIncassati));
                }
            }
        }
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return mNote; }
            set
            {
                if (this.mNote != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Note));
                    this.mNote = value;
                    this.RaiseNotifyPropertyChanged(nameof(Note));
                }
            }
        }
        /// <summary>
        /// The property is CostiRitardo but the Column name is "CostoRitardo"; match columns by the
        /// attribute string, not the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CostoRitardo")]
        public decimal CostiRitardo
        {
            get { return mCostiRitardo; }
            set
            {
                if (this.mCostiRitardo != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CostiRitardo));
                    this.mCostiRitardo = value;
                    this.RaiseNotifyPropertyChanged(nameof(CostiRitardo));
                }
            }
        }
        [DataMember]
        [Column(Name = "StatoEffetto")]
        public string StatoEffetto
        {
            get { return mStatoEffetto; }
            set
            {
                // String comparison is ordinal and case-sensitive, and null differs from the empty
                // string, so switching between them raises both calls.
                if (this.mStatoEffetto != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(StatoEffetto));
                    this.mStatoEffetto = value;
                    this.RaiseNotifyPropertyChanged(nameof(StatoEffetto));
                }
            }
        }
        /// <summary>
        /// Nothing here ties this flag to ImportiIncassati or DataPagInc, so callers must set it
        /// consistently with those values.
        /// </summary>
        [DataMember]
        [Column(Name = "ScadenzaIncassata")]
        public bool ScadenzaIncassata
        {
            get { return mScadenzaIncassata; }
            set
            {
                if (this.mScadenzaIncassata != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(ScadenzaIncassata));
                    this.mScadenzaIncassata = value;
                    this.RaiseNotifyPropertyChanged(nameof(ScadenzaIncassata));
                }
            }
        }
        /// <summary>
        /// The Column name "TipoRegIva" differs from the property name TipoRegistro, which uses the
        /// same enum type as TipoRegistro on DettaglioCreditoMargineEntity.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegistro
        {
            get { return mTipoRegistro; }
            set
            {
                if (this.mTipoRegistro != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(TipoRegistro));
                    this.mTipoRegistro = value;
                    this.RaiseNotifyPropertyChanged(nameof(TipoRegistro));
                }
            }
        }
    }
}
