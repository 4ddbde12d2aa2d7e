/*
 * Holds the filter and result state for a second synchronization dashboard, and its members mirror
 * CruscottoConnettoreFluidaEntity one for one. It carries a report sync type, an execution date
 * range, ids for the current synchronization and row, a paged error list and paged production
 * commands. Each setter fires a changing notification, writes the backing field and fires a
 * changed notification, but only when != reports a difference. The type has no validation or other
 * logic. A change to either dashboard class usually has to be made in the other as well, or the
 * two will drift apart.
 */
namespace Pellarex.Servizi
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoConnettoreTilbyEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// Uses the Tilby Report enum. RigaCruscottoConnettoreTilby holds the non-Report enum, so
        /// the two types cannot be assigned to each other without a cast.
        /// </summary>
        private TipoSincronizzazioneConnettoreTilbyReport mTipoSincronizzazione;
        /// <summary>
        /// The serialized names F1 to F5 match the other dashboard class, so clients see the same
        /// field names for both connectors.
        /// </summary>
        [DataMember(Name = "F1")]
        [Column(Name = "TipoSincronizzazione")]
        public TipoSincronizzazioneConnettoreTilbyReport TipoSincronizzazione
        {
            get { return mTipoSincronizzazione; }
            set
            {
                // Raising Changing before the write and Changed after it lets listeners compare
                // the old value with the new one.
                if (mTipoSincronizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSincronizzazione");
                    mTipoSincronizzazione = value;
                    this.RaiseNotifyPropertyChanged("TipoSincronizzazione");
                }
            }
        }

        /// <summary>
        /// Same DynamicDate default as DataEsecuzioneA. No ordering between the two bounds is
        /// enforced here.
        /// </summary>
        private DateTime mDataEsecuzioneDa;
        [DataMember(Name = "F2")]
        [Column(Name = "DataEsecuzioneDa")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfLastMonth)]
        public DateTime DataEsecuzioneDa
        {
            get { return mDataEsecuzioneDa; }
            set
            {
                // The comparison goes by DateTime ticks, so two values with equal ticks but a
                // different Kind count as equal and the setter does nothing.
                if (mDataEsecuzioneDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataEsecuzioneDa");
                    mDataEsecuzioneDa = value;
                    this.RaiseNotifyPropertyChanged("DataEsecuzioneDa");
                }
            }
        }

        private DateTime mDataEsecuzioneA;
        [DataMember(Name = "F3")]
        [Column(Name = "DataEsecuzioneA")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfLastMonth)]
        public DateTime DataEsecuzioneA
        {
            get { return mDataEsecuzioneA; }
            set
            {
                if (mDataEsecuzioneA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataEsecuzioneA");
                    mDataEsecuzioneA = value;
                    this.RaiseNotifyPropertyChanged("DataEsecuzioneA");
                }
            }
        }

        /// <summary>
        /// An int id with no range check; a fresh instance holds 0 until a caller sets it.
        /// </summary>
        private int mIdSincronizzazioneCorrente;
        [DataMember(Name = "F4")]
        [Column(Name = "IdSincronizzazioneCorrente")]
        public int IdSincronizzazioneCorrente
        {
            get { return mIdSincronizzazioneCorrente; }
            set
            {
                if (mIdSincronizzazioneCorrente != value)
                {
                    this.RaiseNotifyPropertyChanging("IdSincronizzazioneCorrente");
                    mIdSincronizzazioneCorrente = value;
                    this.RaiseNotifyPropertyChanged("IdSincronizzazioneCorrente");
                }
            }
        }

        private int mIdRigaCorrente;
        [DataMember(Name = "F5")]
        [Column(Name = "IdRigaCorrente")]
        public int IdRigaCorrente
        {
            get { return mIdRigaCorrente; }
            set
            {
                if (mIdRigaCorrente != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaCorrente");
                    mIdRigaCorrente = value;
                    this.RaiseNotifyPropertyChanged("IdRigaCorrente");
                }
            }
        }

        /// <summary>
        /// Carries no explicit DataMember Name and no Column attribute, so it is serialized under
        /// its own property name rather than a short code.
        /// </summary>
        private AbstractPagedData mCruscottoConnettoreTilbyErrori;
        [DataMember]
        public AbstractPagedData CruscottoConnettoreTilbyErrori
        {
            get { return mCruscottoConnettoreTilbyErrori; }
            set
            {
                // Reassigning the same paged-data instance is silent because the setter compares
                // with != before notifying.
                if (mCruscottoConnettoreTilbyErrori != value)
                {
                    this.RaiseNotifyPropertyChanging("CruscottoConnettoreTilbyErrori");
                    mCruscottoConnettoreTilbyErrori = value;
                    this.RaiseNotifyPropertyChanged("CruscottoConnettoreTilbyErrori");
                }
            }
        }

        /// <summary>
        /// Typed AbstractPagedData1N, a different type from the error list, even though both are
        /// paged collections.
        /// </summary>
        private AbstractPagedData1N mComandiProduzione;
        [DataMember]
        public AbstractPagedData1N ComandiProduzione
        {
            get { return mComandiProduzione; }
            set
            {
                if (mComandiProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("ComandiProduzione");
                    mComandiProduzione = value;
                    this.RaiseNotifyPropertyChanged("ComandiProduzione");
                }
            }
        }
    }
}
