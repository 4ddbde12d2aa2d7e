using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    /// <summary>
    /// Entity per finestra dettaglio scadenze
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioScadenzeSollecitiEntity : AbstractModalEntity
    {
		
		/// <summary>
		/// Replacing the table goes through the setter and notifies. Editing rows inside the same
		/// table does not pass through here and raises no DettaglioScadenze notification.
		/// </summary>
		private TempTable mDettaglioScadenze;

        [DataMember]
		public TempTable DettaglioScadenze
		{
			get { return mDettaglioScadenze; }
			set
			{
				if (mDettaglioScadenze != value)
				{
					RaiseNotifyPropertyChanging("DettaglioScadenze");
					mDettaglioScadenze = value;
					RaiseNotifyPropertyChanged("DettaglioScadenze");
				}
			}
		}

        #region Override Methods
		/// <summary>
		/// Consente di apportare ulteriori validazioni su questa entità.
		/// </summary>
		/// <param name="messageList"> messaggi di errore risultanti dalle validazioni.</param>
		protected override void OnIsValid(MessageList messageList)
		{
			return;
		}
		#endregion

    }
}
