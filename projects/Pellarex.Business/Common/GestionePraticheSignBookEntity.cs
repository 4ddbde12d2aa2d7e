/*
 * Holds the state of a screen that manages signing procedures. Four paged data sets split the
 * procedures into to-process, in-execution, completed and in-error groups, four flags block the
 * mask for different reasons, one value selects the dynamic view shown, and one flag forces
 * actions to be allowed. The paged sets and ForzaAllowAction raise a changing notification before
 * the field is written and a changed one after it, only when the new value differs. The remaining
 * auto-properties raise neither notification. Every public member is a DataMember, so all of them
 * cross the data contract.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace=EntityHelper.NAMESPACE)]
    public class GestionePraticheSignBookEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// Backing field for the to-process group; it stays null until a set is assigned.
        /// </summary>
        private AbstractPagedData mTemporaneoPraticheDaProcessare;
        [DataMember]
        public AbstractPagedData TemporaneoPraticheDaProcessare
        {
            get { return mTemporaneoPraticheDaProcessare; }
            set
            {
                // AbstractPagedData is a class, so unless it overloads the operator this compares
                // references. Assigning a different object with equal content still raises both
                // notifications, while re-assigning the same object raises none.
                if (mTemporaneoPraticheDaProcessare != value)
                {
                    RaiseNotifyPropertyChanging("TemporaneoPraticheDaProcessare");
                    mTemporaneoPraticheDaProcessare = value;
                    RaiseNotifyPropertyChanged("TemporaneoPraticheDaProcessare");
                }
            }
        }

        private AbstractPagedData mTemporaneoPraticheInEsecuzione;
        [DataMember]
        public AbstractPagedData TemporaneoPraticheInEsecuzione
        {
            get { return mTemporaneoPraticheInEsecuzione; }
            set
            {
                if (mTemporaneoPraticheInEsecuzione != value)
                {
                    RaiseNotifyPropertyChanging("TemporaneoPraticheInEsecuzione");
                    mTemporaneoPraticheInEsecuzione = value;
                    RaiseNotifyPropertyChanged("TemporaneoPraticheInEsecuzione");
                }
            }
        }

        private AbstractPagedData mTemporaneoPraticheCompletate;
        [DataMember]
        public AbstractPagedData TemporaneoPraticheCompletate
        {
            get { return mTemporaneoPraticheCompletate; }
            set
            {
                if (mTemporaneoPraticheCompletate != value)
                {
                    RaiseNotifyPropertyChanging("TemporaneoPraticheCompletate");
                    mTemporaneoPraticheCompletate = value;
                    RaiseNotifyPropertyChanged("TemporaneoPraticheCompletate");
                }
            }
        }

        private AbstractPagedData mTemporaneoPraticheInErrore;
        [DataMember]
        public AbstractPagedData TemporaneoPraticheInErrore
        {
            get { return mTemporaneoPraticheInErrore; }
            set
            {
                if (mTemporaneoPraticheInErrore != value)
                {
                    RaiseNotifyPropertyChanging("TemporaneoPraticheInErrore");
                    mTemporaneoPraticheInErrore = value;
                    RaiseNotifyPropertyChanged("TemporaneoPraticheInErrore");
                }
            }
        }

        /// <summary>
        /// The four block flags below are plain auto-properties, so setting them raises no
        /// property-change notification and a bound view is not told when they change.
        /// </summary>
        [DataMember]
        public bool BloccaMascheraCredenzialiErrate { get; set; }

        [DataMember]
        public bool BloccaMascheraOperatoreSignBook { get; set; }

        [DataMember]
        public bool BloccaMascheraLicenza { get; set; }

        [DataMember]
        public bool BloccaMascheraNoDMS { get; set; }

        /// <summary>
        /// Holds which TipoDynamicSignBook value is displayed; it holds the enum's zero value until
        /// set.
        /// </summary>
        [DataMember]
        public Enum.TipoDynamicSignBook DynamicVisualizzato { get; set; }

        private bool mForzaAllowAction;
        [DataMember]
        public bool ForzaAllowAction
        {
            get { return mForzaAllowAction; }
            set
            {
                // For a bool this check means setting true twice raises the notifications only the
                // first time.
                if(mForzaAllowAction != value)
                {
                    RaiseNotifyPropertyChanging("ForzaAllowAction");
                    mForzaAllowAction = value;
                    RaiseNotifyPropertyChanged("ForzaAllowAction");
                }
            }
        }
    }
}
