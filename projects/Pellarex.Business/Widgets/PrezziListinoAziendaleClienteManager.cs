/*
 * Refreshes the widget whenever CodArt changes by sending the entity to the server-side ReadData
 * action. A blank CodArt skips the call, and the callback ignores the result.
 */
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
	public class PrezziListinoAziendaleClienteManager : UIWidgetManagerBase
	{
		private WidgetCommand mServerCommand;

		public PrezziListinoAziendaleClienteEntity Entity { get { return (PrezziListinoAziendaleClienteEntity)mEntity; } }

		#region [ UIManagerBase Members ]

		protected override void OnInit()
		{
			mServerCommand = CreateCommand<WidgetCommand>();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case "CodArt":
					ReadData();
					break;
			}
		}

		#endregion [ UIManagerBase Members ]

		private void ReadData()
		{
			if (!string.IsNullOrWhiteSpace(this.Entity.CodArt))
				mServerCommand.ExecuteAction("ReadData", this.Entity, (result) => { });
		}

	}
}
