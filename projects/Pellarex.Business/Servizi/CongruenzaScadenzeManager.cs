/*
 * Manages a screen that lists deadline records in the Errori grid. It sends two actions, "Refresh"
 * and "CancellaScadenze", to a server data-view command together with the current entity. The
 * delete request reaches the server only when the grid has rows and the user answers Yes to a
 * confirmation. OnInit must run before any action, because it creates the command that both paths
 * use.
 */
namespace Pellarex.Servizi
{
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;

	/// <summary>
	///		DataManager per CongruenzaScadenzeManager
	/// </summary>
	public class CongruenzaScadenzeManager : UIManagerBase
	{
		#region Properties and Fields

		/// <summary>
		///		Server Command
		/// </summary>
		protected DataViewCommand mServerCommand;

		#endregion Properties and Fields

		public new CongruenzaScadenzeEntity Entity
		{
			get{ return (CongruenzaScadenzeEntity)this.mEntity; }
		}

		public CongruenzaScadenzeManager()
		{
		}

		#region UIManagerBase implementation

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<DataViewCommand>();
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Refresh":
					this.RefreshDati();
					break;
				case "CancellaScadenze":
					this.CancellaScadenze();
					break;
			}
		}

		private void CancellaScadenze()
		{
			// An empty grid stops here with a message, so the server is never asked to delete
			// nothing.
			if(this.Entity.Errori.IsEmpty)
			{
				this.ClientCommand.ShowUserMessage(new TextItem("La griglia delle scadenze da cancellare è vuota", -1));
				return;
			}

			// Any answer other than Yes leaves the data untouched and sends nothing to the server.
			if(this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! L'operazione cancellerà le scadenze riportate nella griglia. Si desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
			{
				this.mServerCommand.ExecuteAction("CancellaScadenze", this.Entity);
			}
		}

		private void RefreshDati()
		{
			this.mServerCommand.ExecuteAction("Refresh", this.Entity);
		}

		#endregion UIManagerBase implementation

	}
}
