using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using System;

namespace Pellarex.CRM
{
	/// <summary>
	/// Manager dei cruscotti di attivit
	/// </summary>
	public class CruscottoGestioneAssistenzaManager : UIManagerBase
	{
		#region Campi protetti
		/// <summary>
		/// Comando server.
		/// </summary>
		protected DataViewCommand mServerCommand;
		#endregion

		#region Costruttori
		public CruscottoGestioneAssistenzaManager()
		{
		}
		#endregion

		#region Metodi pubblici
		/// <summary>
		/// Entit del manager
		/// </summary>
		public new CruscottoGestioneAssistenzaEntity Entity
		{
			get { return (CruscottoGestioneAssistenzaEntity)mEntity; }
		}
		#endregion

		#region Controlli UI

		/// <summary>
		/// Anagrafica
		/// </summary>
		public CodeControlDescriptor IdAnagrafica
		{
			get;
			protected set;
		}

		/// <summary>
		/// Stato ticket
		/// </summary>
		public CodeControlDescriptor StatoTicket
		{
			get;
			protected set;
		}

		/// <summary>
		/// Ticket
		/// </summary>
		public ListViewControlDescriptor Ticket
		{
			get;
			protected set;
		}

		/// <summary>
		/// Dettaglio attivit
		/// </summary>
		public ListViewControlDescriptor AttivitaTicket
		{
			get;
			protected set;
		}

		/// <summary>
		/// Interventi
		/// </summary>
		public ListViewControlDescriptor Interventi
		{
			get;
			protected set;
		}

		/// <summary>
		/// TicketInterventi
		/// </summary>
		public ListViewControlDescriptor TicketInterventi
		{
			get;
			protected set;
		}

		/// <summary>
		/// Contratto
		/// </summary>
		public CodeControlDescriptor Contratto
		{
			get;
			protected set;
		}

		#endregion

		#region Metodi protetti
		/// <summary>
		/// Inizializzazione
		/// </summary>
		public override void OnInit()
		{
			// The server command is created before any handler is wired, because the detail and
			// refresh handlers all call through it.
			mServerCommand = CreateCommand<DataViewCommand>();

			IdAnagrafica.ViewName = "AnagraficaClienti";
			IdAnagrafica.BrowserStart = Common.UIUtility.BrowserStartAnagrafiche;

			Ticket.AllowFilterBar = true;
			Ticket.DetailItemName = "DescrizioneTicket";
			Ticket.OnDetailGetEntity = Ticket_OnDetailGetEntity;

			AttivitaTicket.AllowFilterBar = true;
			Interventi.AllowFilterBar = true;
			TicketInterventi.AllowFilterBar = true;
			TicketInterventi.DetailItemName = "DescrizioneTicket";
			TicketInterventi.OnDetailGetEntity = TicketInterventi_OnDetailGetEntity;

			StatoTicket.ViewName = "StatiTicket";
			Contratto.ViewName = "Contratti";
			Contratto.BrowserFilter = Contratto_BrowserFilter;
		}
		/// <summary>
		/// Azioni al termine del caricamento dei dati
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// This runs after the base load, so values passed by the opening dashboard overwrite
			// the loaded ones. With no parameter the loaded values stay unchanged. The contract is
			// not passed in.
			if (ClientParam != null)
			{
				ParametriAperturaCruscottoGestioneAssistenza entity = ClientParam as ParametriAperturaCruscottoGestioneAssistenza;
				Entity.IdAnagrafica = entity.IdAnagrafica;
				Entity.DataInizio = entity.DataInizio;
				Entity.DataFine = entity.DataFine;
				Entity.IdStatoTicket = entity.IdStatoTicket;
			}
		}

		/// <summary>
		/// Builds the detail page entity from the selected row of the Ticket list, through the
		/// server view "DescrizioneTicket".
		/// </summary>
		private void Ticket_OnDetailGetEntity(OpenDetailArg arg)
		{
			RigaTicketCruscottoGestioneAssistenza row = Ticket.CurrentItem as RigaTicketCruscottoGestioneAssistenza;
			DescrizioneTicketParamEntity param = GeneraDescrizioneTicketParamEntity(row);
			DescrizioneTicketEntity entity = mServerCommand.GetEntity<DescrizioneTicketEntity>("DescrizioneTicket", param);
			arg.InputEntity = entity;
		}

		/// <summary>
		/// Builds the detail page entity from the selected row of the TicketInterventi list.
		/// </summary>
		private void TicketInterventi_OnDetailGetEntity(OpenDetailArg arg)
		{
			RigaTicketCruscottoGestioneAssistenza row = TicketInterventi.CurrentItem as RigaTicketCruscottoGestioneAssistenza;
			DescrizioneTicketParamEntity param = GeneraDescrizioneTicketParamEntity(row);
			arg.InputEntity = mServerCommand.GetEntity<DescrizioneTicketEntity>("DescrizioneTicket", param);
		}

		/// <summary>
		/// Contracts are limited to the chosen customer. When IdAnagrafica is 0 no filter is added
		/// and every contract is listed.
		/// </summary>
		private void Contratto_BrowserFilter(BrowserFilterArg filters)
		{
			if (Entity != null && Entity.IdAnagrafica != 0)
				filters.Filters.Add(new DataParameter("IdAnagrafica", "CRMContratti.IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
		}

		/// <summary>
		/// Eventi da eseguire quando cambia un campo dell'entit
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			if (e.Property == "IdAnagrafica")
			{
				// Changing the customer clears the contract, because the contract lookup is
				// filtered by customer and the old contract may belong to someone else.
				Entity.IdDocContratto = 0;
			}
		}
		/// <summary>
		/// Validazione della action
		/// </summary>
		/// <param name="action">Action</param>
		/// <returns>Errori di validazione</returns>
		protected override MessageList OnBeforeAction(string action)
		{
			// No action is validated here, so the list is returned empty for every action.
			MessageList messages = new MessageList();
			switch (action)
			{
				default:
					break;
			}
			return messages;
		}
		/// <summary>
		/// Azioni da eseguire dopo la Action.
		/// </summary>
		/// <param name="action">Action.</param>
		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Refresh":
					mServerCommand.ExecuteAction("Refresh", Entity);
					break;
				case "CMVisualizzaTicket":
					VisualizzaTicket();
					break;
				case "CMVisualizzaIntervento":
					VisualizzaIntervento();
					break;
				// The customer dashboard receives only the customer and the date range. It uses
				// the activity/opportunity parameter type, not this screen's type.
				case "CruscottoCliente":
					ParametriAperturaCruscottoAttivitaOpportunita parametriCruscottoAttivitaOpportunita = new ParametriAperturaCruscottoAttivitaOpportunita();
					parametriCruscottoAttivitaOpportunita.IdAnagrafica = Entity.IdAnagrafica;
					parametriCruscottoAttivitaOpportunita.DataInizio = Entity.DataInizio;
					parametriCruscottoAttivitaOpportunita.DataFine = Entity.DataFine;
					ClientCommand.ShowDataView("CruscottoCliente", null, parametriCruscottoAttivitaOpportunita, null);
					break;
				// The contract dashboard gets the customer and the date range. The ticket status
				// filter is not carried over.
				case "CruscottoContratti":
					ParametriAperturaCruscottoGestioneAssistenza parametriCrusGestAss = new ParametriAperturaCruscottoGestioneAssistenza();
					parametriCrusGestAss.IdAnagrafica = Entity.IdAnagrafica;
					parametriCrusGestAss.DataInizio = Entity.DataInizio;
					parametriCrusGestAss.DataFine = Entity.DataFine;
					ClientCommand.ShowDataView("CruscottoContratti", null, parametriCrusGestAss, null);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Genera il %parametro di DescrizioneTicket utilizzato per apertura pagina di dettaglio
		/// </summary>
		/// <param name="riga">Il dato necessario per istanziare il %parametro di DescrizioneTicket utilizzato per apertura pagina di dettaglio</param>
		/// <returns>%Parametro di DescrizioneTicket</returns>
		public DescrizioneTicketParamEntity GeneraDescrizioneTicketParamEntity(RigaTicketCruscottoGestioneAssistenza riga)
		{
			DescrizioneTicketParamEntity param = new DescrizioneTicketParamEntity();
			// Only the header fields of the row are passed. The activity rows are left null.
			param.FromCruscotto = true;
			param.IdTicket = riga.IdTicket;
			param.Descrizione = riga.Descrizione;
			param.Titolo = riga.Titolo;
			param.Risposta = riga.Risposta;
			param.RigheAttivitaTicket = null;
			return param;
		}

		#endregion

		#region Metodi privati
		private void VisualizzaTicket()
		{
			// Does nothing when no ticket row is selected.
			RigaTicketCruscottoGestioneAssistenza riga = Ticket.CurrentItem as RigaTicketCruscottoGestioneAssistenza;
			if (riga != null)
				ClientCommand.ShowCard("Ticket", riga.IdTicket);
		}

		private void VisualizzaIntervento()
		{
			// Does nothing when no intervention row is selected. The card is opened by the row's
			// document id.
			RigaInterventoCruscottoGestioneAssistenza riga = Interventi.CurrentItem as RigaInterventoCruscottoGestioneAssistenza;
			if (riga != null)
				ClientCommand.ShowCard("Interventi", riga.IdDocumento);
		}
		#endregion
	}
}
