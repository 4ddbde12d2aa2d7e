/*
 * Carries the data for a modal view of reminder detail: a customer id, a total already reminded,
 * the name of the table the detail rows come from, and a temp table of rows. Each setter stores
 * its value and raises the changing and changed notifications only when the new value differs from
 * the current one. OnIsValid adds no messages, so this entity never fails its own validation.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GenerazioneSollecitiDettaglioEntity : AbstractModalEntity
    {
        #region Override Methods
            /// <summary>
        /// Implement a rule that must be validated on "Modifica/Duplica/Ricerca/Cancella/Txs" operations
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

        private int mIdAnagrafica;
        private decimal mTotaleGiaSollecitato;
        private string mSlaveTableName;
        private TempTable mDettaglioSolleciti;

        #region Public Properties

        ///<summary>
        /// Id Anagrafica
        ///</summary>
        [DataMember]
		public int IdAnagrafica
		{
			get
			{
				return this.mIdAnagrafica;
			}
			set
			{
				if (this.mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					this.mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
          ///<summary>
        /// Totale importi sollecitato
        ///</summary>
        [DataMember]
		public decimal TotaleGiaSollecitato
		{
			get
			{
				return this.mTotaleGiaSollecitato;
			}
			set
			{
				// Decimal equality ignores scale, so assigning 10.00 when 10.0 is stored counts as
				// no change. The stored value keeps its old scale.
				if (this.mTotaleGiaSollecitato != value)
				{
					this.RaiseNotifyPropertyChanging("TotaleGiaSollecitato");
					this.mTotaleGiaSollecitato = value;
					this.RaiseNotifyPropertyChanged("TotaleGiaSollecitato");
				}
			}
		}
          ///<summary>
        /// Nome della tabella da dove prelevare le righe del dettaglio
        ///</summary>
        [DataMember]
		public string SlaveTableName
		{
			get
			{
				return this.mSlaveTableName;
			}
			set
			{
				// Compared by string content, so a null name and an empty name count as different
				// values.
				if (this.mSlaveTableName != value)
				{
					this.RaiseNotifyPropertyChanging("SlaveTableName");
					this.mSlaveTableName = value;
					this.RaiseNotifyPropertyChanged("SlaveTableName");
				}
			}
		}
        [DataMember]
		public TempTable DettaglioSolleciti
		{
			get
			{
				return this.mDettaglioSolleciti;
			}
			set
			{
				if (this.mDettaglioSolleciti != value)
				{
					this.RaiseNotifyPropertyChanging("DettaglioSolleciti");
					this.mDettaglioSolleciti = value;
					this.RaiseNotifyPropertyChanged("DettaglioSolleciti");
				}
			}
		}
          #endregion
    }
}
