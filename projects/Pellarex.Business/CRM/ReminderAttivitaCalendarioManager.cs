/*
 * Runs a modal that lists calendar reminders. The grid itself cannot add or delete rows; rows are
 * removed one at a time or all at once through actions. Moving the grid cursor refreshes the
 * subject and start-time texts. Ok sends the entity to the server and stores the reply in Result.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	public class ReminderAttivitaCalendarioManager : UIManagerBase
	{
		#region Properties
		public ReminderAttivitaCalendarioEntity Entity => (ReminderAttivitaCalendarioEntity)mEntity;

		public GridControlDescriptor Reminder { get; protected set; }

		protected ModalCommand mServerCommand;
		#endregion

		#region Costruttori
		public ReminderAttivitaCalendarioManager() : base()
		{
		}
		#endregion

		#region Eventi

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();

			Reminder.AllowAddNew = false;
			Reminder.AllowDelete = false;
			this.Reminder.CurrentPositionChanged = Reminder_CurrentPositionChanged;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Rimuovi":
					var riga = this.Reminder.CurrentItem as RigaReminder;
					this.RimuoviRiga(riga);
					break;

				case "DismissAll":
					this.RimuoviTutti();
					break;

				case "Ok":
					Entity.Result = mServerCommand.ExecuteAction("Ok", Entity);
					break;

				case "Cancel":
					break;
			}
		}
		#endregion

		#region Metodi
		private void Reminder_CurrentPositionChanged(CurrentPositionArg arg)
		{
			if (arg.CurrentItem != null)
			{
				var rigaReminder = arg.CurrentItem as RigaReminder;
				if (rigaReminder != null)
				{
					// The doubled braces produce the literal text {0}, and the subject is passed
					// as a separate argument rather than placed inside the string.
					this.Entity.Subject = new TextItem($"{{0}}", -1, rigaReminder.Subject);
					// The pattern gives day/month/year with 24-hour time and seconds.
					this.Entity.StartDate = new TextItem($"Ora Inizio: {rigaReminder.StartDate.ToString("dd/MM/yyyy HH:mm:ss")}", -1);
				}
			}
			else
			{
				// When no row is current, both texts are reset to empty.
				this.Entity.Subject = new TextItem(string.Empty, -1);
				this.Entity.StartDate = new TextItem(string.Empty, -1);
			}
		}

		private void RimuoviRiga(RigaReminder riga)
		{
			this.Entity.Reminder.Remove(riga);
		}

		private void RimuoviTutti()
		{
			this.Entity.Reminder.Clear();
		}
		#endregion Metodi
	}

}
