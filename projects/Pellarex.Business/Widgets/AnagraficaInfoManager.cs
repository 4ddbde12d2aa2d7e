/*
 * Drives a widget that shows one anagrafica record. When IdAnagrafica changes, ReadData either
 * empties the rows for id 0 or runs the server-side ReadData action on the entity and reports any
 * errors. OnAction maps three action names to client commands (mail, map search and opening the
 * record's card) and passes every other name to the base class. Opening the card goes through
 * GetTipoAnagraficaOperativa, whose result picks the card name.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;


namespace Pellarex.Widgets
{
	public class AnagraficaInfoManager : UIWidgetManagerBase
	{
		/// <summary>
		/// Created in OnInit. ReadData dereferences it, so it must be set before an IdAnagrafica
		/// change reaches ReadData.
		/// </summary>
		private WidgetCommand mServerCommand;

		public AnagraficaInfoEntity Entity { get { return (AnagraficaInfoEntity)mEntity; } }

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
			// Id 0 means no record is selected: the rows are cleared locally and no server call is
			// made.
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

		/// <summary>
		/// Visualizza la scheda dell'anagrafica selezionata 
		/// </summary>
		private void ApriAnagrafica()
		{
			string scheda = string.Empty;
			// Types outside the three cases leave scheda as string.Empty, and ShowCard then
			// receives that value.
			switch (GetTipoAnagraficaOperativa())
			{
				case TipoAnagraficaOperativa.Cliente:
					scheda = "AnagraficaClienti";
					break;
				case TipoAnagraficaOperativa.Fornitore:
					scheda = "AnagraficaFornitori";
					break;
				case TipoAnagraficaOperativa.Leads:
					scheda = "AnagraficaLeads";
					break;
			}

			ClientCommand.ShowCard(scheda, this.Entity.IdAnagrafica);
		}

		/// <summary>
		/// Get tipo anagrafica operativa from anagrafiche unificate
		/// </summary>
		private TipoAnagraficaOperativa GetTipoAnagraficaOperativa()
		{
			// Starts at Nessuna, so any TipoAnagrafica without a case below comes back as Nessuna.
			// Lead maps to Leads.
			var result = TipoAnagraficaOperativa.Nessuna;
			switch (this.Entity.TipoAnagrafica)
			{
				case TipoAnagrafica.Cliente:
					result = TipoAnagraficaOperativa.Cliente;
					break;
				case TipoAnagrafica.Fornitore:
					result = TipoAnagraficaOperativa.Fornitore;
					break;
				case TipoAnagrafica.Lead:
					result = TipoAnagraficaOperativa.Leads;
					break;
			}
			return result;
		}

		/// <summary>
		/// check action type and call the proper action
		/// </summary>
		protected override void OnAction(string action)
		{
			switch (action)
			{ 
				case "InviaMail":
					ClientCommand.SendMail(this.Entity.E_mail);
					break;
				case "ApriMappa":
					// The address is escaped with Uri.EscapeDataString before it goes into the
					// query string, so spaces or commas in it stay inside the q parameter.
					ClientCommand.StartProcess($"https://maps.google.it/maps?prmd=ivm&wrapid=tlif12923359231531&um=1&ie=UTF-8&sa=N&tab=wl&q={Uri.EscapeDataString(this.Entity.IndirizzoPerMappa)}");
					break;
				case "ApriAnagrafica":
					ApriAnagrafica();
					break;
				default:
					base.OnAction(action);
					break;
			}
		}


	}
}
