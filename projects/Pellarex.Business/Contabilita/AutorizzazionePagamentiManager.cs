/*
 * Authorizes or de-authorizes supplier payment installments. "Refresh" searches through the server
 * command and copies VisualizzaRateAutorizzate into RefreshSoloRateAutorizzate. That flag then
 * decides which of the two actions is enabled, and only when the result list is not empty.
 * Selecting a row opens its source document, and the payment-batch lookup is filtered by state.
 */
using Pellarex.EstroAF;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	public class AutorizzazionePagamentiManager : UIManagerBase
	{
		protected ActionViewCommand mServerCommand;

		new public AutorizzazionePagamentiEntity Entity { get { return mEntity as AutorizzazionePagamentiEntity; } }

		public AutorizzazionePagamentiManager()
		{

		}

		public CodeControlDescriptor Fornitore { get; protected set; }
		public CodeControlDescriptor Distinta { get; protected set; }
		public ListViewControlDescriptor Scadenze { get; protected set; }
		public DateControlDescriptor DaDataScadenza { get; protected set; }
		public DateControlDescriptor ADataScadenza { get; protected set; }
		public DateControlDescriptor DaDataDoc { get; protected set; }
		public DateControlDescriptor ADataDoc { get; protected set; }
		public NumericControlDescriptor Rata { get; protected set; }
		public NumericControlDescriptor ImportoScadenza { get; protected set; }
		public ControlDescriptor SoloRateAutorizzate { get; protected set; }
		public ControlDescriptor ConsideraProvvisorie { get; protected set; }



		public override void OnInit()
		{
			// Wires the lookup views and callbacks that the later handlers rely on.
			this.mServerCommand = base.CreateCommand<ActionViewCommand>();
			Fornitore.ViewName = "AnagraficaFornitori";
			Scadenze.UserSelect = Scadenze_UserSelect;
			Distinta.ViewName = "GestionePagamenti";
			Distinta.BrowserFilter = Distinta_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}



		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "Autorizzazione":
					// Example: after a refresh with VisualizzaRateAutorizzate on, a non-empty list
					// enables only Deautorizzazione; with it off, only Autorizzazione.
					if (Entity.Scadenze != null && !Entity.Scadenze.IsEmpty)
					{
						return !Entity.RefreshSoloRateAutorizzate;
					}

					return false;

				case "Deautorizzazione":
					if (Entity.Scadenze != null && !Entity.Scadenze.IsEmpty)
					{
						return Entity.RefreshSoloRateAutorizzate;
					}

					return false;


				default:
					return base.OnAllowAction(action);
			}
		}

		protected override void OnAction(string action)
		{
			ResultEntity result;

			switch (action)
			{
				case "Refresh":
					// bottone che esegue la ricerca
					mServerCommand.ExecuteAction("Refresh", Entity);
					// The flag is captured at search time, so toggling the option without a new
					// refresh does not change which action is enabled.
					Entity.RefreshSoloRateAutorizzate = Entity.VisualizzaRateAutorizzate;
					break;

				case "Autorizzazione":
					result = mServerCommand.ExecuteAction("Autorizzazione", Entity);
					MessaggioAutorizzaDisautorizza(result, action);
					break;

				case "Deautorizzazione":
					// The client action "Deautorizzazione" maps to the server action
					// "Disautorizzazione".
					result = mServerCommand.ExecuteAction("Disautorizzazione", Entity);
					MessaggioAutorizzaDisautorizza(result, action);
					break;

				default:
					break;
			}

			// The base handler runs after every action, handled or not.
			base.OnAction(action);
		}

		// filtro solo le distinte di stato gestito
		private void Distinta_BrowserFilter(BrowserFilterArg obj)
		{
			obj.Filters.Add(new DataParameter("DistinteAutorizzazioni", "StatoDistinta", "COGDistinte", DataType.Decimal, Operator.Equal, TipoStatoDistinteIncassiPagamenti.Gestito));
		}

		private void Scadenze_UserSelect(UserSelectArg arg)
		{
			if (arg.CurrentItem != null)
			{
				// The list stays open while the document card opens.
				arg.CloseWindow = false;

				RigaScadenzaDaAutorizzare riga = arg.CurrentItem as RigaScadenzaDaAutorizzare;

				switch (riga.TipoDocumento)
				{
					case TipologiaDocumento.PrimaNotaCassa:
						// A cash prime note with no register opens the accounting prime note card,
						// otherwise the document prime note card; a payment batch opens its active
						// card by IdDoc; any other document type opens nothing.
						if (riga.TipoRegistro == TipoRegistro.Nessuno)
						{
							base.ClientCommand.ShowCard("PrimeNoteContabili", riga.IdPrimaNota);
							break;
						}
						base.ClientCommand.ShowCard("PrimeNoteDocumenti", riga.IdPrimaNota);
						break;

					case TipologiaDocumento.DistintaIncassoPagamento:
						base.ClientCommand.ShowActiveCard("GestionePagamenti", riga.IdDoc);
						break;
				}
			}
		}

		private void MessaggioAutorizzaDisautorizza(ResultEntity result, string action)
		{
			if (result != null && !result.HasMessages)
			{
				// The message is built from the client action name, e.g. "Autorizzazione avvenuta
				// con successo", and no message is shown for a null result or one with messages.
				base.ClientCommand.ShowUserMessage(new TextItem(action + " avvenuta con successo", -1));
			}
		}
	}
}
