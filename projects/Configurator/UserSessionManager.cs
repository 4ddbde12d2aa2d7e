/*
 * Shows the list of active user sessions and refreshes it every 30 s or on request. The timer only
 * flips ForceRefreshData; OnDataChanged then reloads through ReloadData, which stops the timer
 * around the server call. ExpireSession asks for confirmation first, then expires the selected
 * session and reloads the list from the same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using System.Timers;

namespace Configurator
{

	public class UserSessionManager : UIManagerBase
	{
		/// <summary>
		/// In seconds: OnInit converts it to 30000 ms, and the same number appears in the LastRead
		/// text.
		/// </summary>
		const int TIMER_INTERVAL = 30;
		private ActionViewCommand mServerCommand;
		private Timer mTimer;

		public UserSessionEntity Entity { get { return (UserSessionEntity)mEntity; } }
		public ListViewControlDescriptor Sessions { get; protected set; }

		#region OnEvent

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<ActionViewCommand>();

			mTimer = new Timer();
			mTimer.Interval = TimeSpan.FromSeconds(TIMER_INTERVAL).TotalMilliseconds;
			mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			this.Entity.LastRead = ComposeLastRead();
			this.mTimer.Enabled = true;
			this.mTimer.Start();
		}

		protected override MessageList OnBeforeAction(string action)
		{
			if (action == "ExpireSession")
			{
				// Answering No returns an info message, "Operazione annullata", instead of the
				// base result.
				if (this.ClientCommand.ShowUserMessage(new TextItem("Terminando la sessione, l'utente sarà disconnesso dall'applicazione, vuoi continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
					return new MessageList { new MessageItem("Operazione annullata", -1, MessageType.Info) };
			}
			return base.OnBeforeAction(action);
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "ExpireSession":
				case "RefreshData":
					return true;

				// Templates are never allowed in this window, whatever the base rule says.
				case "SelectTemplate":
				case "SaveTemplate":
				case "DeleteTemplate":
					return false;

				default:
					return base.OnAllowAction(action);
			}
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "RefreshData":
					ReloadData();
					break;
				case "ExpireSession":
					// The timer is paused so an automatic refresh cannot run during the expire
					// call.
					this.mTimer.Stop();
					// The as cast leaves Session null if the current row is not a SessionEntity.
					this.Entity.Session = this.Sessions.CurrentItem as SessionEntity;

					ResultEntity result = mServerCommand.ExecuteAction("ExpireSession", this.Entity);

					this.RefreshDataCallback(result);
					this.mTimer.Start();
					break;
			}
		}

		private void RefreshDataCallback(ResultEntity result)
		{
			// The session list arrives as a data-contract serialized string and is shown ordered
			// by DBSource.
			List<SessionEntity> tmpList = (List<SessionEntity>)SerializeHelper.DataContractDeserialize(result.Data.Get<string>("SessionList"));
			Entity.Sessions = new ObservableList<SessionEntity>(tmpList.OrderBy(a=>a.DBSource).ToList());
			Entity.LastRead = this.ComposeLastRead();
		}

		private TextItem ComposeLastRead()
		{
			string dateTime = DateTime.Now.ToLongFormat(this.FormatInfoList["Data"]);


			return new TextItem("L'elenco si aggiorna automaticamente ogni {0} secondi oppure su richiesta premendo il tasto F5 (Ultima lettura: {1})", -1, TIMER_INTERVAL.ToString(), dateTime);
		}

		private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The flag value has no meaning; flipping it raises the ForceRefreshData change that
			// triggers ReloadData.
			this.Entity.ForceRefreshData = !this.Entity.ForceRefreshData;
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case nameof(Entity.ForceRefreshData):
					this.ReloadData();
					break;
			}
			base.OnDataChanged(e);
		}

		private void ReloadData()
		{
			// Stopping and restarting around the call also restarts the 30 s countdown from the
			// end of the reload.
			this.mTimer.Stop();

			ResultEntity result = mServerCommand.ExecuteAction("RefreshData", this.Entity);

			this.RefreshDataCallback(result);
			this.mTimer.Start();
		}

		#endregion

		public override void Dispose()
		{
			base.Dispose();
			mTimer.Stop();
			// The handler is detached before the reference is dropped, so the entity is no longer
			// touched by ticks.
			mTimer.Elapsed -= new ElapsedEventHandler(mTimer_Elapsed);
			mTimer = null;
		}
	}
}
