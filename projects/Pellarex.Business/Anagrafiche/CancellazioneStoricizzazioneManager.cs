/*
 * Drives a form where the user picks a registry type and a record, then runs the server-side
 * "Cancella" action on the entity. After data loads, and whenever TipoAnagrafica changes,
 * ImpostaTipoAnagrafica points the Anagrafica lookup at a matching view and resets the chosen id.
 * Save runs "Cancella" through mServerCommand, confirms success and clears
 * CancellazioneStoricizzazione.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	public class CancellazioneStoricizzazioneManager : UIManagerBase
	{
		protected ActionViewCommand mServerCommand;

		public CodeControlDescriptor Anagrafica { get; protected set; }

		public new CancellazioneStoricizzazioneEntity Entity { get { return (CancellazioneStoricizzazioneEntity)this.mEntity; } }

		public CancellazioneStoricizzazioneManager()
		{

		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ActionViewCommand>();
			Anagrafica.ViewName = "Anagrafiche";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			ImpostaTipoAnagrafica();
		}

		protected override void OnAction(string action)
		{
			DataParameters dp = new DataParameters();
			switch (action)
			{
				case UIActions.Command.Cancel:
					// Cancel only clears the field locally; no server call is made.
					Entity.CancellazioneStoricizzazione = null;
					break;
				case UIActions.Command.Refresh:
					mServerCommand.ExecuteAction(UIActions.Command.Refresh, Entity); break;
				case UIActions.Command.Save:
					ResultEntity res = mServerCommand.ExecuteAction("Cancella", Entity);
					// A null result, or one carrying messages, counts as failure, so the field
					// keeps its value.
					if (res != null && !res.HasMessages)
					{
						ClientCommand.ShowUserMessage(new TextItem("Cancellazione avvenuta con successo"));
						Entity.CancellazioneStoricizzazione = null;
					}
					break;
				default: break;
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			if (e.Property == "TipoAnagrafica")
				ImpostaTipoAnagrafica();
		}

		public void ImpostaTipoAnagrafica()
		{
			switch (Entity.TipoAnagrafica)
			{
				case TipoAnagrafica.Tutti:
					Anagrafica.ViewName = "Anagrafiche";
					Anagrafica.IsReadOnly = true;
					break;
				case TipoAnagrafica.Cliente:
					Anagrafica.IsReadOnly = false;
					Anagrafica.ViewName = "AnagraficaClienti";
					break;
				case TipoAnagrafica.Fornitore:
					Anagrafica.IsReadOnly = false;
					Anagrafica.ViewName = "AnagraficaFornitori";
					break;
			}

			// Runs for every type, including Tutti and any unmatched value, so an id from the
			// previously bound view never survives a type change.
			Entity.IdAnagrafica = 0;
		}
	}
}
