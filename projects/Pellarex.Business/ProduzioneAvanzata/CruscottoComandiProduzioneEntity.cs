/*
 * Holds a set of filter values (description, reference, command type, two date ranges, stand-by
 * and outcome values, an order id and an order number) together with two paged result lists, as
 * one data-contract entity. Each property pairs a private field with a setter that does nothing
 * when the new value equals the stored one. Otherwise the setter raises a changing notification,
 * stores the value and raises a changed notification, in that order. The DataMember and Column
 * attributes give each scalar value two names: a short wire name for serialization and a column
 * name for mapping. The two paged lists carry no Column attribute.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// The contract namespace becomes part of every serialized element name, so changing it stops
    /// peers that use the old namespace from reading or writing this entity.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoComandiProduzioneEntity : AbstractDataViewEntity 
    {
        #region MEMBERS

        private string mDescrizione;
        private string mRiferimento;
        private TipoComandoProduzioneReport mTipoComandoProduzione;
        /// <summary>
        /// Each Da/A date pair is stored as two independent fields; no setter checks that the from
        /// value precedes the to value, so an inverted range is kept exactly as given.
        /// </summary>
        private DateTime mDataComandoDa;
        private DateTime mDataComandoA;
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataRegistrazioneA;
        private StandByReport mStandBy;
        private EsitoReport mEsitoComandoProduzione;
        private Int32 mIdDocOrdineProduzione;
        private string mNumeroOrdineProduzione;

        /// <summary>
        /// The error list is typed AbstractPagedData and the command list AbstractPagedData1N; they
        /// are separate references, and neither setter reads or replaces the other.
        /// </summary>
        private AbstractPagedData mComandiProduzioneErrori;
        private AbstractPagedData1N mComandiProduzione;
        #endregion

        #region CTOR e DTOR

        /// <summary>
        /// Does nothing beyond the base constructor, so fields start at their type defaults: null
        /// for the strings and paged lists, DateTime.MinValue for the dates, 0 for the id and the
        /// zero value of each enum.
        /// </summary>
        public CruscottoComandiProduzioneEntity() : base() { }

        #endregion

        #region PROPERTIES
        /// <summary>
        /// Proprietà Descrizione
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "C1")]
        [Column(Name="Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String != compares contents, so assigning an equal but distinct string raises no
                // notifications; null and the empty string differ, so switching between them does
                // raise both.
                if (mDescrizione != value)
                {
                    // Changing is raised before the assignment, so whatever runs on it still reads
                    // the old value through the getter; Changed follows the assignment and sees
                    // the new one. Reordering these calls would swap what each notification
                    // observes.
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Proprietà Riferimento
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [EstroAF.Column(Name = "Riferimento")]
        public string Riferimento
        {
            // Riferimento's DataMember has no Name, so it is serialized under its property name
            // while its neighbours use C1 to C10; with no Order set, members are written in
            // ordinal name order, which puts C10 straight after C1.
            get { return mRiferimento; }
            set
            {
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        /// <summary>
        /// Proprietà TipoComandoProduzione
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "C2")]
        [Column(Name = "TipoComando")]
        public TipoComandoProduzioneReport TipoComandoProduzione
        {
            get { return mTipoComandoProduzione; }
            set
            {
                if (mTipoComandoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoComandoProduzione");
                    mTipoComandoProduzione = value;
                    RaiseNotifyPropertyChanged("TipoComandoProduzione");
                }
            }
        }

        /// <summary>
        /// Proprietà DataComandoDa
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "C3")]
        [Column(Name = "DataComandoDa")]
        public DateTime DataComandoDa
        {
            get { return mDataComandoDa; }
            set
            {
                // DateTime != compares ticks only and ignores Kind, so assigning a UTC value whose
                // ticks equal a stored local value raises nothing and leaves the old Kind in
                // place.
                if (mDataComandoDa != value)
                {
                    RaiseNotifyPropertyChanging("DataComandoDa");
                    mDataComandoDa = value;
                    RaiseNotifyPropertyChanged("DataComandoDa");
                }
            }
        }

        /// <summary>
        /// Proprietà DataComandoA
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "C4")]
        [Column(Name = "DataComandoA")]
        public DateTime DataComandoA
        {
            get { return mDataComandoA; }
            set
            {
                if (mDataComandoA != value)
                {
                    RaiseNotifyPropertyChanging("DataComandoA");
                    mDataComandoA = value;
                    RaiseNotifyPropertyChanged("DataComandoA");
                }
            }
        }

        /// <summary>
        /// Proprietà DataRegistrazioneDa
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "C5")]
        [Column(Name = "DataRegistrazioneDa")]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// Proprietà DataRegistrazioneA
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "C6")]
        [Column(Name = "DataRegistrazioneA")]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// Proprietà StandBy
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "C7")]
        [Column(Name = "TipoStatoComando")]
        public StandByReport StandBy
        {
            // Serialized as C7 but bound to the column TipoStatoComando, so renaming the property
            // changes neither name; the attribute arguments must be edited to change them.
            get { return mStandBy; }
            set
            {
                if (mStandBy != value)
                {
                    RaiseNotifyPropertyChanging("StandBy");
                    mStandBy = value;
                    RaiseNotifyPropertyChanged("StandBy");
                }
            }
        }

        /// <summary>
        /// Proprietà EsitoComandoProduzione
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "C8")]
        [Column(Name = "EsitoComando")]
        public EsitoReport EsitoComandoProduzione
        {
            get { return mEsitoComandoProduzione; }
            set
            {
                if (mEsitoComandoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("EsitoComandoProduzione");
                    mEsitoComandoProduzione = value;
                    RaiseNotifyPropertyChanged("EsitoComandoProduzione");
                }
            }
        }

        /// <summary>
        /// Proprietà IdDocOrdineProduzione
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="C9")]
        [Column(Name="IdDoc")]
        public Int32 IdDocOrdineProduzione
        {
            get { return mIdDocOrdineProduzione; }
            set
            {
                // 0 is both the default and a storable value, so an unset id and an explicit 0
                // look the same to callers.
                if (mIdDocOrdineProduzione != value)
                {
                    RaiseNotifyPropertyChanging("IdDocOrdineProduzione");
                    mIdDocOrdineProduzione = value;
                    RaiseNotifyPropertyChanged("IdDocOrdineProduzione");
                }
            }
        }

        /// <summary>
        /// Proprietà NumeroOrdineProduzione
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="C10")]
        [Column(Name="NumeroOrdine")]
        public string NumeroOrdineProduzione
        {
            get { return mNumeroOrdineProduzione; }
            set
            {
                if (mNumeroOrdineProduzione != value)
                {
                    RaiseNotifyPropertyChanging("NumeroOrdineProduzione");
                    mNumeroOrdineProduzione = value;
                    RaiseNotifyPropertyChanged("NumeroOrdineProduzione");
                }
            }
        }

        /// <summary>
        /// Proprietà ComandiProduzioneErrori
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public AbstractPagedData ComandiProduzioneErrori
        {
            get
            {
                return mComandiProduzioneErrori;
            }
            set
            {
                // The check reads through the getter, which returns the field directly, so it
                // behaves like comparing the field. It uses the == operator of AbstractPagedData,
                // which is reference identity unless that type overloads it, so a different
                // instance with the same contents still raises both notifications.
                if (ComandiProduzioneErrori != value)
                {
                    RaiseNotifyPropertyChanging("ComandiProduzioneErrori");
                    mComandiProduzioneErrori = value;
                    RaiseNotifyPropertyChanged("ComandiProduzioneErrori");
                }
            }
        }

        /// <summary>
        /// Proprietà ComandiProduzione
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public AbstractPagedData1N ComandiProduzione
        {
            get
            {
                return mComandiProduzione;
            }
            set
            {
                // Same pattern as ComandiProduzioneErrori; assigning null clears the list and
                // raises both notifications only when a list was set.
                if (ComandiProduzione != value)
                {
                    RaiseNotifyPropertyChanging("ComandiProduzione");
                    mComandiProduzione = value;
                    RaiseNotifyPropertyChanged("ComandiProduzione");
                }
            }
        }
        #endregion

    }
}
