/*
 * Carries the parameters and results of an action view entity: a year and two string filters
 * grouped as Refresh parameters, a WarningBloccanti switch grouped as a Save parameter, a
 * TempTable of contract rows and a MessageList. Each notifying setter raises its changing and
 * changed notifications only when the value actually differs from the stored one.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AggiornaValoriIstatEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Anno is an Int16 that starts at 0 until set; the Required attribute marks it for the
        /// framework, but no check in this class rejects 0 itself.
        /// </summary>
        private Int16 mAnno;
        private String mTipologiaContratto;
        private String mClasseContratto;
        private TempTable mTabellaDatiContratti;
        private Boolean mWarningBloccanti;

        public AggiornaValoriIstatEntity() { }

        [DataMember()]
        [Required]
        [DataParameter(Group = "Refresh", Name = "")]
        public Int16 Anno
        {
            get
            {
                return this.mAnno;
            }
            set
            {
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// TipologiaContratto and ClasseContratto carry no Required marker, unlike Anno, so they
        /// may stay null while still belonging to the Refresh group.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "")]
        public String TipologiaContratto
        {
            get
            {
                return this.mTipologiaContratto;
            }
            set
            {
                if (this.mTipologiaContratto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaContratto");
                    this.mTipologiaContratto = value;
                    this.RaiseNotifyPropertyChanged("TipologiaContratto");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh", Name = "")]
        public String ClasseContratto
        {
            get
            {
                return this.mClasseContratto;
            }
            set
            {
                if (this.mClasseContratto != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseContratto");
                    this.mClasseContratto = value;
                    this.RaiseNotifyPropertyChanged("ClasseContratto");
                }
            }
        }

        /// <summary>
        /// TabellaDatiContratti has no DataParameter attribute, so it sits in neither the Refresh
        /// nor the Save group and is only carried as serialized data.
        /// </summary>
        [DataMember()]
        public TempTable TabellaDatiContratti
        {
            get
            {
                return this.mTabellaDatiContratti;
            }
            set
            {
                if (this.mTabellaDatiContratti != value)
                {
                    this.RaiseNotifyPropertyChanging("TabellaDatiContratti");
                    this.mTabellaDatiContratti = value;
                    this.RaiseNotifyPropertyChanged("TabellaDatiContratti");
                }
            }
        }

        /// <summary>
        /// WarningBloccanti is the only property placed in the Save group here; it starts false.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Save", Name = "")]
        public Boolean WarningBloccanti
        {
            get
            {
                return this.mWarningBloccanti;
            }
            set
            {
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// MessageList is an auto-property, so assigning it raises no change notifications, unlike
        /// every other member of this class.
        /// </summary>
        [DataMember()]
        public MessageList MessageList { get; set; }
    }
}
