/*
 * Keeps the widget's rows in step with IdAnagrafica. Each change calls ReadData, which clears the
 * rows when the id is 0 and otherwise sends the entity to the server-side ReadData action, showing
 * any errors.
 */
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
	public class NoteAnagraficheManager : UIWidgetManagerBase
	{
		private WidgetCommand mServerCommand;

		public NoteAnagraficheEntity Entity { get { return (NoteAnagraficheEntity)mEntity; } }

		protected override void OnInit()
		{
			this.mServerCommand = CreateCommand<WidgetCommand>();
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

		private void ReadData()
		{
			if (this.Entity.IdAnagrafica == 0)
			{
				this.Entity.Rows.Clear();
				return;
			}

			mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
			{
				if (result.MessageList.HasErrors)
				{
					ClientCommand.ShowUserMessage(new TextItem("Widget Anagrafica"), result.MessageList);
				}
			});
		}

	}
}
