/*
 * Report form listing inventory articles. On load it warns when the entity carries no article
 * rows, it locks the sort choice while physical quantities are shown, and it disallows the Preview
 * and PreviewNew actions.
 */
namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;

	public class ListaArticoliInventarioManager : UIManagerBase
	{
		public ListaArticoliInventarioManager() : base()
		{

		}

		protected ReportCommand mServerCommand;

		public ListaArticoliInventarioEntity Entity
		{
			get { return (ListaArticoliInventarioEntity)mEntity; }
		}

		public ComboControlDescriptor TipoOrdinamentoCombo { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ReportCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// A null RigheArticoli triggers the message that printing is possible only from the
			// warehouse inventory. The message is shown as a warning and loading continues.
			if (Entity.RigheArticoli == null)
			{
				MessageList lMessageList = new MessageList();
				lMessageList.Add(new MessageItem("La stampa può essere eseguita esclusivamente dall'Inventario di Magazzino."));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), lMessageList);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "VisualizzaQuantitaFisica":
					if (Entity.VisualizzaQuantitaFisica)
					{
						// Showing the physical quantity forces sort type 0 and locks the combo.
						// Turning it off only unlocks the combo and keeps the last value.
						TipoOrdinamentoCombo.IsReadOnly = true;
						Entity.TipoOrdinamento = 0;
					}
					else
					{
						TipoOrdinamentoCombo.IsReadOnly = false;						
					}
					break;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "Preview":
				case "PreviewNew":
					return false;
			}
			return base.OnAllowAction(action);
		}
	}
}
