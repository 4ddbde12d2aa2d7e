/*
 * One row of a reminder that ended badly, held in a temp table: the reminder id, a message text
 * and its MessageType. Each is mapped to a column of the same name, and the setters notify only
 * when the value changes.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSollecitoEsitoNegativo : AbstractTempTableItem
    {
        private int mIdSollecito;
        private string mMessaggio;
        /// <summary>
        /// Until assigned, this holds the MessageType value whose underlying number is 0.
        /// </summary>
        private MessageType mTipoErrore;

        #region Public Properties

        ///<summary>
        /// IdSollecito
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
        /// Messaggio
        ///</summary>
        [DataMember]
        [Column(Name = "Messaggio")]
		public string Messaggio
		{
			get
			{
				return this.mMessaggio;
			}
			set
			{
				if (this.mMessaggio != value)
				{
					this.RaiseNotifyPropertyChanging("Messaggio");
					this.mMessaggio = value;
					this.RaiseNotifyPropertyChanged("Messaggio");
				}
			}
		}
          ///<summary>
        /// TipoErrore
        ///</summary>
        [DataMember]
        [Column(Name = "TipoErrore")]
		public MessageType TipoErrore
		{
			get
			{
				return this.mTipoErrore;
			}
			set
			{
				// Enum values compare by their underlying number, so two member names that share a
				// number count as the same value here.
				if (this.mTipoErrore != value)
				{
					this.RaiseNotifyPropertyChanging("TipoErrore");
					this.mTipoErrore = value;
					this.RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}
        #endregion
    }
}
