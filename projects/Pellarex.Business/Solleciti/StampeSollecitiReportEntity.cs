/*
 * Abstract base for the reminder prints, shared by ElencoSollecitiReportEntity and
 * LetteraSollecitoReportEntity. It adds a reminder id and a date range whose defaults are named by
 * DynamicDate attributes as FirstDayOfMonth and LastDayOfMonth. It also adds a reminder-type range
 * and an IdAnagrafica override that becomes an equality record selection on COGSollecitiRighe.
 * Subclasses must supply TipoStampa. Every setter stores its value and notifies only when the
 * value changes.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class StampeSollecitiReportEntity : InvioMailBaseReportEntity
    {
        private int mIdSollecito;
        private DateTime mDataDa;
        private DateTime mDataA;
        private int mTipoSollecitoDa;
        private int mTipoSollecitoA;

        [DataMember]
		public int IdSollecito
		{
			get
			{
				return this.mIdSollecito;
			}
			set
			{
				if (this.mIdSollecito != value)
				{
					this.RaiseNotifyPropertyChanging("IdSollecito");
					this.mIdSollecito = value;
					this.RaiseNotifyPropertyChanged("IdSollecito");
				}
			}
		}
        /// <summary>
        /// Neither setter checks that DataDa precedes DataA; the two are stored independently.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataDa
		{
			get
			{
				return this.mDataDa;
			}
			set
			{
				if (this.mDataDa != value)
				{
					this.RaiseNotifyPropertyChanging("DataDa");
					this.mDataDa = value;
					this.RaiseNotifyPropertyChanged("DataDa");
				}
			}
		}
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime DataA
		{
			get
			{
				return this.mDataA;
			}
			set
			{
				if (this.mDataA != value)
				{
					this.RaiseNotifyPropertyChanging("DataA");
					this.mDataA = value;
					this.RaiseNotifyPropertyChanged("DataA");
				}
			}
		}
        /// <summary>
        /// TipoSollecitoDa and TipoSollecitoA carry no DataParameter attribute, unlike
        /// IdAnagrafica, and the setters do not keep them in order.
        /// </summary>
        [DataMember]
		public int TipoSollecitoDa
		{
			get
			{
				return this.mTipoSollecitoDa;
			}
			set
			{
				if (this.mTipoSollecitoDa != value)
				{
					this.RaiseNotifyPropertyChanging("TipoSollecitoDa");
					this.mTipoSollecitoDa = value;
					this.RaiseNotifyPropertyChanged("TipoSollecitoDa");
				}
			}
		}
        [DataMember]
		public int TipoSollecitoA
		{
			get
			{
				return this.mTipoSollecitoA;
			}
			set
			{
				if (this.mTipoSollecitoA != value)
				{
					this.RaiseNotifyPropertyChanging("TipoSollecitoA");
					this.mTipoSollecitoA = value;
					this.RaiseNotifyPropertyChanged("TipoSollecitoA");
				}
			}
		}
        private int mIdAnagrafica;

        /// <summary>
        /// Overrides the base IdAnagrafica so the selection attribute can point at IdAnagrafica in
        /// COGSollecitiRighe. IgnoreIfDefault is set, and for this int the default is 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", TableName = "COGSollecitiRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica == value) return;
                this.RaiseNotifyPropertyChanging("IdAnagrafica");
                this.mIdAnagrafica = value;
                this.RaiseNotifyPropertyChanged("IdAnagrafica");
            }
        }

        /// <summary>
        /// Each concrete print returns a fixed value: ElencoSollecitiReportEntity returns
        /// ElencoSolleciti and LetteraSollecitoReportEntity returns LetteraSollecito.
        /// </summary>
        public abstract TipoStampaSolleciti TipoStampa { get; }

        #region IValidable
        /// <summary>
        /// Implement a rule that must be validated on "Modifica/Duplica/Ricerca/Cancella/Txs" operations
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion
    }
}
