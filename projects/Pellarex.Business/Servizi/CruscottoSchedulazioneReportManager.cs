/*
 * Backs a report scheduling log screen. It creates a data-view server command, hides the Nessuno
 * state from the row state combo and links the log list's detail view to an error entity. Refresh
 * is checked first in OnBeforeAction, which rejects an end date earlier than the start date, and
 * is then run on the server.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
	public class CruscottoSchedulazioneReportManager: UIManagerBase
	{
		protected DataViewCommand mServerCommand;

		public CruscottoSchedulazioneReportEntity Entity { get { return (CruscottoSchedulazioneReportEntity)mEntity; } }

		public CruscottoSchedulazioneReportManager() : base()
		{
		}
		
		
		public ListViewControlDescriptor RigheLog  { get; protected set; }

		public ComboControlDescriptor Riga_Stato  { get; protected set; }

		#region Implementazione UICommandBase

		public override void OnInit()
		{
			base.OnInit ();
			this.mServerCommand = this.CreateCommand <DataViewCommand>();

			// Impostazioni della list view
			this.RigheLog.DetailItemName = "ErroreSchedulazioneReport";
			// The detail handler runs when the user opens a log row and decides whether an error
			// entity is shown.
			this.RigheLog.OnDetailGetEntity = RigheLog_OnDetailGetEntity;

			// Set up di eventuali parametri
			this.Riga_Stato.HiddenValues.Add((int)ReportScheduleExecutionState.Nessuno);
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList lMessages = new MessageList();

			if (action == "Refresh")
			{
				// Equal dates are accepted; only an end date strictly before the start date
				// produces the error.
				if( this.Entity.DataInvioA != this.Entity.DataInvioDa && this.Entity.DataInvioA < this.Entity.DataInvioDa)
				{
					lMessages.Add(new MessageItem("'Data Invio Da' deve precedere 'Data Invio A'", -1, MessageType.Error));
				}

				return lMessages;
			}

			return lMessages;
		}

		protected override void OnAction(string action)
		{
			// The base handler runs first for every action; only Refresh adds a server call here.
			base.OnAction(action);
			
			switch (action)
			{
				case "Refresh":
				{
					this.mServerCommand.ExecuteAction("Refresh", this.Entity);
					break;
				}
			}
		}

		#endregion

		#region Utility


		/// <summary>
		/// Evento scatenato quando si cerca di accedere al dettaglio
		/// </summary>
		/// <param name="arg">Argomento dell'evento</param>
		private void RigheLog_OnDetailGetEntity(OpenDetailArg arg)
		{
			RigaSchedulazione lRigaSchedulazione = this.RigheLog.CurrentItem as RigaSchedulazione;
			// A row without a reason is cancelled only when its state is Ok; for any other state
			// neither a cancel message nor an input entity is set.
			if (String.IsNullOrEmpty(lRigaSchedulazione.Reason))
			{
				if( lRigaSchedulazione.ScheduleState == ReportScheduleExecutionState.Ok)
				{
					arg.CancelMessage = new MessageItem("Nessun errore da visualizzare", -1, MessageType.Warning);
				}
			}
			else
			{
				// The entity is requested under the same name assigned to DetailItemName, then
				// filled with the row's reason text.
				ErroreSchedulazioneReportEntity lErroreSchedulazioneReport = this.mServerCommand.GetEntity<ErroreSchedulazioneReportEntity>("ErroreSchedulazioneReport");
				lErroreSchedulazioneReport.Errore = lRigaSchedulazione.Reason;

				arg.InputEntity = lErroreSchedulazioneReport;
			}
		}


		#endregion
		
	}
	
}
