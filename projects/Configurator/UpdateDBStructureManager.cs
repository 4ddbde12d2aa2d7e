/*
 * Runs a database structure update from the configurator UI and shows its progress. Timer ticks
 * only flip entity flags, and OnDataChanged turns each flag change into work, so server calls run
 * from data-change handling rather than in the Elapsed handlers. After loading, a 200 ms one-shot
 * tick starts the server-side update and then starts two timers. One polls the server for log
 * items every 5 s and queues them in mMessages. The other drains that queue one message per 200 ms
 * tick until an Error or EndOperation item closes the operation. The queue is the state both paths
 * share, always accessed under mLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using System.Threading;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Diagnostics;
using System.Timers;
using System.IO;
using System.Text;
using Timer = System.Timers.Timer;

namespace Configurator
{
	public class UpdateDBStructureManager : UIManagerBase
	{
		/// <summary>
		/// Server-side command used for the "UpdateDBStructure", "ReadFeedback" and
		/// "GetFeedbackLog" actions.
		/// </summary>
		private ActionViewCommand mServerCommand;
		/// <summary>
		/// Created only in InitMessageTimers, so it stays null unless the update was actually
		/// started.
		/// </summary>
		private Timer mReadFeedbackTimer;
		/// <summary>
		/// Drains mMessages; it stops itself at the start of each tick and restarts only while no
		/// terminal message has been handled.
		/// </summary>
		private Timer mShowDataTimer;
		/// <summary>
		/// Start trigger for the update, started by OnDataLoaded and stopped on its first handled
		/// tick.
		/// </summary>
		private Timer mUpdateDBTimer;
		/// <summary>
		/// Written by ReadFeedback and consumed by ShowDataTimer_Elapsed on different threads,
		/// hence every access goes through mLock.
		/// </summary>
		private List<UpdateStructureLogItemEntity> mMessages;
		private UpdateAppConfigToken mUpdateAppConfigToken;
		private readonly object mLock = new object();

		public UpdateDBStructureManager() : base() { }


		public UpdateDBStructureEntity Entity { get { return (UpdateDBStructureEntity)mEntity; } }
		public ListViewControlDescriptor FeedbackControlDescriptor { get; protected set; }

		#region OnEvent

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<ActionViewCommand>();
			this.FeedbackControlDescriptor.UserSelect = FeedbackUserSelected;

			// The principal is captured here because Elapsed fires on a thread-pool thread; each
			// handler assigns it to Thread.CurrentPrincipal before touching the entity.
			UserContext userContext = UserContext.Current;
			this.mUpdateDBTimer = new Timer(200);
			this.mUpdateDBTimer.Elapsed += (s, e) => UpdateDBTimer_Elapsed(userContext);
		}

		protected override bool OnAllowAction(string action)
		{
			//visibilità per template
			if (action == "SelectTemplate" || action == "SaveTemplate" || action == "DeleteTemplate")
			{
				// The template actions are allowed only for tenant 1; every other action goes
				// straight to the base rule.
				if (UserContextCore.Current.IdTenant != 1)
					return false;
				return base.OnAllowAction(action);
			}
			return base.OnAllowAction(action);
		}
		#endregion

		#region OnFeedbackUserSelect

		private void FeedbackUserSelected(UserSelectArg arg)
		{
			// Selecting a feedback row keeps the window open and just shows the full log.
			arg.CloseWindow = false;
			this.ShowLog();
		}

		private void ShowLog()
		{
			// The server returns the whole log as UTF-8 bytes under the "FeedbackLog" key.
			byte[] logData = this.mServerCommand.ExecuteAction("GetFeedbackLog", this.Entity).Data.Get<byte[]>("FeedbackLog");

			// A random file name in the temp folder; the text is written through ClientCommand and
			// then notepad is started with that path.
			string tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

			string log = Encoding.UTF8.GetString(logData);

			this.ClientCommand.CreateFile(tempFilePath, log);

			ProcessStartInfo startInfo = new ProcessStartInfo
			{
				Arguments = tempFilePath,
				FileName = "notepad.exe"

			};
			Process.Start(startInfo);
		}
		#endregion

		#region UpdateStructure

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// A token passed as ClientParam switches the window to updating the "AppConfig"
			// application database, and the token is forwarded to the client.
			mUpdateAppConfigToken = this.ClientParam as UpdateAppConfigToken;

			if (mUpdateAppConfigToken != null)
			{
				this.Entity.TargetDB = "AppConfig";
				this.Entity.IsApplicationDatabase = true;
				this.ClientCommand.CustomCommand("CST_SET_TOKEN", mUpdateAppConfigToken);
			}

			this.Entity.Feedbacks = new ObservableList<UpdateStructureLogItemEntity>();

			var startUpdate = UserMessageResult.Yes;


			// Only a configuration target asks for confirmation; otherwise startUpdate stays Yes
			// and the update starts without a prompt.
			if (this.Entity.TargetIsConfig)
				startUpdate = this.ClientCommand.ShowUserMessage(new TextItem("Attenzione, il database di configurazione applicativo sarà aggiornato alla nuova versione,\nsi vuole procedere ora con l'aggiornamento?", -1, Entity.TargetDB), UserMessageButton.YesNo);

			if (startUpdate == UserMessageResult.Yes)
			{
				// The first tick flips ForceUpdateDBVersion, which OnDataChanged turns into the
				// real update call.
				this.mUpdateDBTimer.Start();
				return;
			}

			// Declining closes the window with success false.
			CloseWindow(false);
		}

		private void CloseWindow(bool success)
		{
			// The result is written onto the token object received as ClientParam, so whoever
			// holds that token can read it after close.
			if (mUpdateAppConfigToken != null)
				mUpdateAppConfigToken.Success = success;

			this.ClientCommand.CustomCommand("CST_CLOSE", null);
		}

		private void InitMessageTimers()
		{
			UserContext userContext = UserContext.Current;
			this.mReadFeedbackTimer = new Timer(5000);
			this.mReadFeedbackTimer.Elapsed += (s, e) => ReadFeedbackTimer_Elapsed(userContext);

			this.mShowDataTimer = new Timer(200);
			this.mShowDataTimer.Elapsed += (s, e) => ShowDataTimer_Elapsed(userContext);
			this.mMessages = new List<UpdateStructureLogItemEntity>();

			this.mReadFeedbackTimer.Start();
			this.mShowDataTimer.Start();
		}

		private void ShowDataTimer_Elapsed(UserContext userContext)
		{
			try
			{
				Thread.CurrentPrincipal = userContext;
				// Stopped first so a slow tick cannot overlap the next one.
				this.mShowDataTimer.Stop();

				bool complete = false;
				bool success = false;

				UpdateStructureLogItemEntity message = null;
				lock (mLock)
				{
					if (mMessages.Count > 0)
					{
						// A terminal message wins and is left in the queue; for example, with
						// [Info, Warning, EndOperation] queued, the Info is never displayed and
						// the Warning is copied into Feedbacks below.
						message = mMessages.FirstOrDefault(a => a.MessageType == MessageType.EndOperation || a.MessageType == MessageType.Error);
						if (message == null)
						{
							// With no terminal message, the oldest item is dequeued, so at most
							// one Info or Warning is shown per 200 ms.
							message = mMessages.FirstOrDefault();
							if (message != null)
								mMessages.Remove(message);
						}
						else
						{
							mMessages.Where(a => a.MessageType == MessageType.Warning).ToList().ForEach(a => this.Entity.Feedbacks.Add(a));
						}
					}
				}
				if (message != null)
				{
					switch (message.MessageType)
					{
						case MessageType.Info:
							this.Entity.Message = message.Message;
							break;

						case MessageType.Warning:
							this.Entity.Feedbacks.Add(message);
							break;

						case MessageType.Error:
							this.Entity.Message = "Operazione terminata con errori";
							complete = true;
							success = false;
							break;

						case MessageType.EndOperation:
							this.Entity.Message = "Operazione terminata correttamente";
							complete = true;
							success = true;
							break;

					}

				}
				// On completion the show timer is not restarted, which ends the display loop.
				if (complete)
				{
					this.ClientCommand.CustomCommand("WinEnableClose");
					UserContext.Current.SetData("UpdateAppConfig", false);
					if (success)
					{
						if (mUpdateAppConfigToken == null)
						{
							if (this.ClientCommand.ShowUserMessage(new TextItem("L'operazione è terminata correttamente, vuoi tornare alla gestione dell'azienda?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
							{
								this.ClientCommand.ShowCard("DBSources", this.Entity.TargetDB);
							}
						}
						else
						{
							this.ClientCommand.ShowUserMessage(new TextItem("Aggiornamento effettuato con successo"));
							mUpdateAppConfigToken.UpdateLicense = Entity.InconsistentVersion;
						}
						CloseWindow(true);

					}
					else
					{
						// On failure the window stays open; incrementing RequestShowLog raises a
						// data change that OnDataChanged answers with ShowLog.
						if (this.ClientCommand.ShowUserMessage(new TextItem("Aggiornamento non riuscito, vuoi visualizzare il log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
						{
							this.Entity.RequestShowLog += 1;
						}
					}
				}
				else
				{
					this.mShowDataTimer.Start();
				}
			}
			catch (Exception e)
			{
				this.ClientCommand.ShowUserMessage(e);
			}
		}


		private void ReadFeedbackTimer_Elapsed(UserContext userContext)
		{
			try
			{
				Thread.CurrentPrincipal = userContext;
				// The flag value itself carries no meaning; flipping it only raises the
				// ForceReadFeedback change where the read happens.
				this.Entity.ForceReadFeedback = !this.Entity.ForceReadFeedback;
			}
			catch (Exception e)
			{
				this.ClientCommand.ShowUserMessage(e);
			}
		}

		private void ReadFeedback()
		{
			try
			{
				var result = this.mServerCommand.ExecuteAction("ReadFeedback", this.Entity);
				List<UpdateStructureLogItemEntity> items = result.Data.Get<List<UpdateStructureLogItemEntity>>("LogItems");
				lock (mLock)
				{
					if (items.Count > 0)
						mMessages.AddRange(items);
				}
				// Polling continues until a batch contains EndOperation; a batch with only an
				// Error still restarts the timer.
				if (items.FirstOrDefault(a => a.MessageType == MessageType.EndOperation) == null)
				{
					this.mReadFeedbackTimer.Start();
				}
			}
			catch (Exception)
			{
				// On failure an Error item is queued so the display loop ends with errors, the
				// read timer is not restarted, and this thread is blocked for 20 s.
				lock (mLock)
				{
					mMessages.Add(new UpdateStructureLogItemEntity { MessageType = MessageType.Error, Message = "Errore" });
				}
				Thread.Sleep(20000);
			}
		}

		private void UpdateDBTimer_Elapsed(UserContext userContext)
		{
			try
			{
				Thread.CurrentPrincipal = userContext;
				this.Entity.ForceUpdateDBVersion = !this.Entity.ForceUpdateDBVersion;
			}
			catch (Exception e)
			{
				this.ClientCommand.ShowUserMessage(e);
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case nameof(Entity.ForceReadFeedback):

					// The Enabled check ignores a flip that arrives after the timer was stopped,
					// so each start yields a single read.
					if (this.mReadFeedbackTimer.Enabled == false)
						break;
					this.mReadFeedbackTimer.Stop();
					this.ReadFeedback();

					break;

				case nameof(Entity.ForceUpdateDBVersion):
					// Same guard: once stopped, further flips cannot start the update twice.
					if (this.mUpdateDBTimer.Enabled == false)
						break;
					this.mUpdateDBTimer.Stop();
					this.Entity.Feedbacks.Add(new UpdateStructureLogItemEntity { MessageType = MessageType.Info, Message = new TextItem("Inizio operazione di aggiornamento...").Text });
					// Closing is disabled until ShowDataTimer_Elapsed sends "WinEnableClose" on
					// completion.
					this.ClientCommand.CustomCommand("WinDisableClose");
					this.mServerCommand.ExecuteAction("UpdateDBStructure", this.Entity);
					// Polling and display start only after the update action has returned.
					this.InitMessageTimers();
					break;

				case nameof(Entity.RequestShowLog):
					this.ShowLog();
					break;
			}
			base.OnDataChanged(e);
		}

		public override void Dispose()
		{
			// Each timer is checked separately because the read and show timers exist only if the
			// update was started.
			if (this.mUpdateDBTimer != null)
			{
				this.mUpdateDBTimer.Dispose();
				this.mUpdateDBTimer = null;
			}
			if (this.mShowDataTimer != null)
			{
				this.mShowDataTimer.Dispose();
				this.mShowDataTimer = null;
			}
			if (this.mReadFeedbackTimer != null)
			{
				this.mReadFeedbackTimer.Dispose();
				this.mReadFeedbackTimer = null;
			}
			base.Dispose();
		}

		#endregion
	}
}
