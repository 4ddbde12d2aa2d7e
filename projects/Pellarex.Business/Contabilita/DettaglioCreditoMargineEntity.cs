/*
 * Carries a year and period as short values, two enum selections, five decimal amounts and a
 * TextItem as a serializable data-contract entity with no logic of its own. Every property follows
 * one setter pattern. The setter compares the value with the stored field and, only on a
 * difference, calls RaiseNotifyPropertyChanging, assigns, then calls RaiseNotifyPropertyChanged.
 * The class declares no OnIsValid override and derives no value from another.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Contabilita{
[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioCreditoMargineEntity : AbstractModalEntity
    {
        /// <summary>
        /// short limits Anno and Periodo to -32768..32767; callers holding an int must cast, and in
        /// an unchecked context a larger int wraps silently rather than failing.
        /// </summary>
        private short mAnno;
        private short mPeriodo;
        private TipoLiquidazioneIva mTipoLiquidazioneIva;
        private TipoRegistro mTipoRegistro;
        /// <summary>
        /// The field is spelled mCreditoprecedente with a lower-case p while its property is
        /// CreditoPrecedente, so search for both spellings when tracing it.
        /// </summary>
        private decimal mCreditoprecedente;
        private decimal mFattureEmessePeriodo;
        private decimal mFattureRicevutePeriodo;
        private decimal mEsportazioniPeriodo;
        private decimal mCreditoMargine;
        private TextItem mInfoCreditoZero;

        [DataMember]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Anno));
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged(nameof(Anno));
                }
            }
        }

        [DataMember]
        public short Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Periodo));
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged(nameof(Periodo));
                }
            }
        }

        [DataMember]
        public TipoLiquidazioneIva TipoLiquidazioneIva
        {
            get { return mTipoLiquidazioneIva; }
            set
            {
                // Enum setters compare underlying values only, so a value cast from an undefined
                // integer is accepted and stored like any defined member.
                if (this.mTipoLiquidazioneIva != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(TipoLiquidazioneIva));
                    this.mTipoLiquidazioneIva = value;
                    this.RaiseNotifyPropertyChanged(nameof(TipoLiquidazioneIva));
                }
            }
        }

        [DataMember]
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

        [DataMember]
        public decimal CreditoPrecedente
        {
            get { return mCreditoprecedente; }
            set
            {
                // Decimal equality ignores scale. With 10.5m stored, assigning 10.50m compares
                // equal, so the field keeps 10.5m and neither call is made. This holds for every
                // decimal setter in this class and matters wherever trailing zeros are expected to
                // survive.
                if (this.mCreditoprecedente != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CreditoPrecedente));
                    this.mCreditoprecedente = value;
                    this.RaiseNotifyPropertyChanged(nameof(CreditoPrecedente));
                }
            }
        }

        [DataMember]
        public decimal FattureEmessePeriodo
        {
            get { return mFattureEmessePeriodo; }
            set
            {
                if (this.mFattureEmessePeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(FattureEmessePeriodo));
                    this.mFattureEmessePeriodo = value;
                    this.RaiseNotifyPropertyChanged(nameof(FattureEmessePeriodo));
                }
            }
        }

        [DataMember]
        public decimal FattureRicevutePeriodo
        {
            get { return mFattureRicevutePeriodo; }
            set
            {
                if (this.mFattureRicevutePeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(FattureRicevutePeriodo));
                    this.mFattureRicevutePeriodo = value;
                    this.RaiseNotifyPropertyChanged(nameof(FattureRicevutePeriodo));
                }
            }
        }

        [DataMember]
        public decimal EsportazioniPeriodo
        {
            get { return mEsportazioniPeriodo; }
            set
            {
                if (this.mEsportazioniPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(EsportazioniPeriodo));
                    this.mEsportazioniPeriodo = value;
                    this.RaiseNotifyPropertyChanged(nameof(EsportazioniPeriodo));
                }
            }
        }

        /// <summary>
        /// CreditoMargine is stored as given; nothing here recomputes it when CreditoPrecedente,
        /// FattureEmessePeriodo, FattureRicevutePeriodo or EsportazioniPeriodo change, so callers
        /// must keep these figures consistent themselves.
        /// </summary>
        [DataMember]
        public decimal CreditoMargine
        {
            get { return mCreditoMargine; }
            set
            {
                if (this.mCreditoMargine != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CreditoMargine));
                    this.mCreditoMargine = value;
                    this.RaiseNotifyPropertyChanged(nameof(CreditoMargine));
                }
            }
        }

        [DataMember]
        public TextItem InfoCreditoZero
        {
            get { return mInfoCreditoZero; }
            set
            {
                if (this.mInfoCreditoZero != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(InfoCreditoZero));
                    this.mInfoCreditoZero = value;
                    this.RaiseNotifyPropertyChanged(nameof(InfoCreditoZero));
                }
            }
        }
    }
}
