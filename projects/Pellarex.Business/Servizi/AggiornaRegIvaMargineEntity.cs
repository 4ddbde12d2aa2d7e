/*
 * Holds the inputs of the AggiornaRegIvaMargine action: a year, a period and its tabulated
 * counterpart, a quarterly flag, and a temp table of document rows. Every setter follows the same
 * pattern. It compares the value with the stored field and, only when they differ, raises a
 * changing notice, stores the value, then raises a changed notice. Anno and Trimestrale carry the
 * Refresh data-parameter group. Periodo and PeriodoTabellato carry column mappings instead, and
 * only Anno and PeriodoTabellato are marked Required.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	[DataContract(Namespace= "http://www.pellarex.it/entity")]
	
    public class AggiornaRegIvaMargineEntity : AbstractActionViewEntity
    {
        #region Members

        /// <summary>
        /// Int16 fields start at 0 until set and can hold values from -32768 to 32767, so a year or
        /// period outside that range cannot be stored.
        /// </summary>
        private Int16 mAnno;
        private TempTable mRigheDocumentiIvaMargine;
        private Int16 mPeriodo;
        private Int16 mPeriodoTabellato;
        private Boolean mTrimestrale;
        /// <summary>
        /// The validation hook is overridden with an empty body. It adds nothing to messageList and
        /// does not call the base implementation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion
        #region Properties

        [DataMember]
		[DataParameter(Group="Refresh")]
        [Required(Title="Anno")]
        public Int16 Anno
        {
            get { return this.mAnno; }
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
        [DataMember]
        public TempTable RigheDocumentiIvaMargine
        {
            get { return this.mRigheDocumentiIvaMargine; }
            set
            {
                // Assigning the very same TempTable instance raises no notifications and leaves
                // the field untouched.
                if (this.mRigheDocumentiIvaMargine != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheDocumentiIvaMargine");
                    this.mRigheDocumentiIvaMargine = value;
                    this.RaiseNotifyPropertyChanged("RigheDocumentiIvaMargine");
                }
            }
        }
        [DataMember]
        [Column(Name="Periodo")]
        public Int16 Periodo
        {
            get { return this.mPeriodo; }
            set
            {
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }
        [DataMember]
        [Column(Name="PeriodoTabellato")]
        [Required]
        public Int16 PeriodoTabellato
        {
            get { return this.mPeriodoTabellato; }
            set
            {
                if (this.mPeriodoTabellato != value)
                {
                    this.RaiseNotifyPropertyChanging("PeriodoTabellato");
                    this.mPeriodoTabellato = value;
                    this.RaiseNotifyPropertyChanged("PeriodoTabellato");
                }
            }
        }
        /// <summary>
        /// Trimestrale starts as false, so a new entity is non-quarterly until this property is
        /// set.
        /// </summary>
        [DataMember]
		[DataParameter(Group="Refresh")]
        public Boolean Trimestrale
        {
            get { return this.mTrimestrale; }
            set
            {
                if (this.mTrimestrale != value)
                {
                    this.RaiseNotifyPropertyChanging("Trimestrale");
                    this.mTrimestrale = value;
                    this.RaiseNotifyPropertyChanged("Trimestrale");
                }
            }
        }

        #endregion
    }
}
