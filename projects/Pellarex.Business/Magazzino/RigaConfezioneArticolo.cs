/*
 * Describes one packaging row for an article: packaging type code, a maximum number of packages, a
 * tolerance and a package volume. TipologiaConfezioneArticolo keeps a list of these in
 * DatiConfezione. Each setter raises changing and changed notifications only when the value
 * actually differs.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaConfezioneArticolo : AbstractUpdatableEntity
    {
        #region ctor

        public RigaConfezioneArticolo()
            : base()
        {
        }


        #endregion
        #region CodTipologiaConfezione

        private System.String mCodTipologiaConfezione = default(System.String);

        [DataMember]
        [Column(Name = "CodTipologiaConfezione")]
        public System.String CodTipologiaConfezione
        {
            get { return mCodTipologiaConfezione; }
            set
            {
                if (mCodTipologiaConfezione != value)
                {
                    RaiseNotifyPropertyChanging("CodTipologiaConfezione");
                    mCodTipologiaConfezione = value;
                    RaiseNotifyPropertyChanged("CodTipologiaConfezione");
                }
            }
        }

        #endregion
        #region NrMassumoConfezioni

        /// <summary>
        /// Int32 that defaults to 0 until assigned. This class enforces no range on it.
        /// </summary>
        private System.Int32 mNrMassumoConfezioni = default(System.Int32);

        [DataMember]
        [Column(Name = "NrMassumoConfezioni")]
        public System.Int32 NrMassumoConfezioni
        {
            get { return mNrMassumoConfezioni; }
            set
            {
                if (mNrMassumoConfezioni != value)
                {
                    RaiseNotifyPropertyChanging("NrMassumoConfezioni");
                    mNrMassumoConfezioni = value;
                    RaiseNotifyPropertyChanged("NrMassumoConfezioni");
                }
            }
        }

        #endregion
        #region Tolleranza

        private System.Decimal mTolleranza = default(System.Decimal);

        /// <summary>
        /// Serialized as Tolleranza but mapped to column PercTolleranza. This class does not check
        /// the range of the value.
        /// </summary>
        [DataMember]
        [Column(Name = "PercTolleranza")]
        public System.Decimal Tolleranza
        {
            get { return mTolleranza; }
            set
            {
                // Decimal equality is numeric. Assigning 5.00 over a stored 5.0 therefore counts
                // as unchanged: no notification fires, and the field keeps 5.0 with its original
                // scale.
                if (mTolleranza != value)
                {
                    RaiseNotifyPropertyChanging("Tolleranza");
                    mTolleranza = value;
                    RaiseNotifyPropertyChanged("Tolleranza");
                }
            }
        }
        #endregion

        #region VolumeConfezione

        private System.Decimal mVolumeConfezione = default(System.Decimal);

        [DataMember]
        [Column(Name = "VolumeConfezione")]
        public System.Decimal VolumeConfezione
        {
            get { return mVolumeConfezione; }
            set
            {
                if (mVolumeConfezione != value)
                {
                    RaiseNotifyPropertyChanging("VolumeConfezione");
                    mVolumeConfezione = value;
                    RaiseNotifyPropertyChanged("VolumeConfezione");
                }
            }
        }

        #endregion



    }
}
