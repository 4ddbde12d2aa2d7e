/*
 * One row of a reminder already sent, held in a temp table: its id, the send date and the
 * statement date. Each is mapped by the Column attribute to a column of the same name, and the
 * setters store and notify only on a change.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSollecitiEffettuati : AbstractTempTableItem
    {
        private int mIdSollecito;
        /// <summary>
        /// Both dates stay at DateTime.MinValue until assigned.
        /// </summary>
        private DateTime mDataInvio;
        private DateTime mDataEstrattoConto;

        #region Public Properties

        ///<summary>
        /// Id del sollecito effettuato
        ///</summary>
        [DataMember]
        [Column(Name = "IdSollecito")]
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
          ///<summary>
        /// Data invio
        ///</summary>
        [DataMember]
        [Column(Name = "DataInvio")]
        public DateTime DataInvio
		{
			get
			{
				return this.mDataInvio;
			}
			set
			{
				// DateTime equality looks at ticks alone, so a date that differs only in Kind (for
				// example Local versus Utc with the same ticks) is not stored and raises nothing.
				if (this.mDataInvio != value)
				{
					this.RaiseNotifyPropertyChanging("DataInvio");
					this.mDataInvio = value;
					this.RaiseNotifyPropertyChanged("DataInvio");
				}
			}
		}
          ///<summary>
        /// Data dell'estratto conto.
        ///</summary>
        [DataMember]
        [Column(Name = "DataEstrattoConto")]
        public DateTime DataEstrattoConto
		{
			get
			{
				return this.mDataEstrattoConto;
			}
			set
			{
				if (this.mDataEstrattoConto != value)
				{
					this.RaiseNotifyPropertyChanging("DataEstrattoConto");
					this.mDataEstrattoConto = value;
					this.RaiseNotifyPropertyChanged("DataEstrattoConto");
				}
			}
		}
        #endregion
    }
}
