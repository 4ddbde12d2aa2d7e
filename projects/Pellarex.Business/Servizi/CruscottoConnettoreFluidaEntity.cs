/*
 * Holds the filter and result state of a synchronization dashboard view: a report sync type, an
 * execution date range, the ids of the current synchronization and row, and two paged collections
 * for errors and production commands. It derives from AbstractDataViewEntity and has no logic
 * beyond its properties. Every property has the same shape: a private backing field, and a setter
 * that raises a changing notification, stores the value, then raises a changed notification.
 * Notifications fire only when the new value differs under !=, so assigning the value already held
 * changes nothing and notifies no one.
 */
namespace Pellarex.Servizi
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoConnettoreFluidaEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// Typed with the Report enum, while RigaCruscottoConnettoreFluida uses the non-Report
        /// enum, so a value moving between the dashboard and its rows needs an explicit cast.
        /// </summary>
        private TipoSincronizzazioneConnettoreFluidaReport mTipoSincronizzazione;
        /// <summary>
        /// The short names F1 to F5 are what serialized data carries, so renaming the property
        /// keeps the contract, but changing a Name value makes it stop matching data written under
        /// the old name.
        /// </summary>
        [DataMember(Name = "F1")]
        [Column(Name = "TipoSincronizzazione")]
        public TipoSincronizzazioneConnettoreFluidaReport TipoSincronizzazione
        {
            get { return mTipoSincronizzazione; }
            set
            {
                // Changing is raised before the field is written and Changed after it, so a
                // changing handler that reads the property sees the old value.
                if (mTipoSincronizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSincronizzazione");
                    mTipoSincronizzazione = value;
                    this.RaiseNotifyPropertyChanged("TipoSincronizzazione");
                }
            }
        }

        /// <summary>
        /// Both bounds of the range carry the same DynamicDate default, and nothing in this class
        /// checks that DataEsecuzioneDa is not later than DataEsecuzioneA.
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
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // raises no notification and is not stored.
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
        /// A new instance holds 0 here, the int default, until a caller assigns an id.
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
        /// Unlike F1 to F5, this has no Column attribute and no explicit Name, so it is serialized
        /// under its property name.
        /// </summary>
        private AbstractPagedData mCruscottoConnettoreFluidaErrori;
        [DataMember]
        public AbstractPagedData CruscottoConnettoreFluidaErrori
        {
            get { return mCruscottoConnettoreFluidaErrori; }
            set
            {
                // The setter uses != on the paged-data object, so assigning the instance it
                // already holds raises no notifications.
                if (mCruscottoConnettoreFluidaErrori != value)
                {
                    this.RaiseNotifyPropertyChanging("CruscottoConnettoreFluidaErrori");
                    mCruscottoConnettoreFluidaErrori = value;
                    this.RaiseNotifyPropertyChanged("CruscottoConnettoreFluidaErrori");
                }
            }
        }

        /// <summary>
        /// Declared as AbstractPagedData1N, while the error collection above uses
        /// AbstractPagedData.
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
