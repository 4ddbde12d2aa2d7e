/*
 * Runs a widget bound to one anagrafica. A change of IdAnagrafica triggers ReadData, which clears
 * the rows for id 0 and otherwise sends the entity to the server-side ReadData action and shows
 * any errors. The ApriAnagrafica action opens the card for clients or suppliers.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Widgets
{
	public class CreditScoreManager : UIWidgetManagerBase
	{
		private WidgetCommand mServerCommand;

		public CreditScoreEntity Entity { get { return (CreditScoreEntity)mEntity; } }		

		protected override void OnInit()
		{
			this.mServerCommand = CreateCommand<WidgetCommand>();
		}

		protected override void OnAction(string action)
		{
			if (action == "ApriAnagrafica")
			{
				ApriAnagrafica();
			}
			else
			{
				base.OnAction(action);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case "IdAnagrafica":					
					ReadData();
					break;
			}
		}

		/// <summary>
		/// Visualizza la scheda dell'anagrafica selezionata 
		/// </summary>
		private void ApriAnagrafica()
		{
			string scheda = string.Empty;
			// Only Cliente and Fornitore have a card here; any other type reaches ShowCard with
			// string.Empty.
			switch (this.Entity.TipoAnagrafica)
			{
				case TipoAnagrafica.Cliente:
					scheda = "AnagraficaClienti";
					break;
				case TipoAnagrafica.Fornitore:
					scheda = "AnagraficaFornitori";
					break;
			}

			ClientCommand.ShowCard(scheda, this.Entity.IdAnagrafica);
		}

		private void ReadData()
		{
			// Id 0 clears the rows and skips the server call.
			if (this.Entity.IdAnagrafica == 0)
			{
				this.Entity.Rows.Clear();
				return;
			}

			mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
			{
				if (result.MessageList.HasErrors)
				{
					ClientCommand.ShowUserMessage(new TextItem("Widget Anagrafica Arricchita"), result.MessageList);
				}
			});			
		}
	}
}
