/*
 * Drives the window that updates extension configuration files. After the data loads, a timer
 * shows a prompt. On "yes" a second timer flips ForceUpdateXMLs, and OnDataChanged catches that
 * change and runs the server action "UpdateXMLs". Server messages are copied into Feedbacks. On
 * success the window closes, and if the user agrees the application is relaunched with the same
 * arguments. The token from ClientParam is kept in a field so that CloseWindow can record the
 * outcome on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	public class UpdateExtensionsManager : UIManagerBase
	{
		private ActionViewCommand mServerCommand;
		private System.Timers.Timer mUpdateXMLTimer;
		private System.Timers.Timer mVisualizeFieldsTimer;
		private UpdateExtensionsToken mUpdateExtensionsToken;
		#region type-specific code

		public UpdateExtensionsEntity Entity { get { return (UpdateExtensionsEntity)mEntity; } }

		public UpdateExtensionsManager()
			: base()
		{
		}

		#endregion

		// Alla creazione del manager
		public override void OnInit()
		{
			mServerCommand = CreateCommand<ActionViewCommand>();

			// Both timers use 200 ms. System.Timers.Timer repeats by default, so each handler
			// stops its own timer when it fires.
			mUpdateXMLTimer = new System.Timers.Timer(200);
			mUpdateXMLTimer.Elapsed += UpdateXMLTimer_Elapsed;

			mVisualizeFieldsTimer = new System.Timers.Timer(200);
			mVisualizeFieldsTimer.Elapsed += VisualizeFieldsTimer_Elapsed;
		}

		void VisualizeFieldsTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			mVisualizeFieldsTimer.Stop();
			// Kept in a field so CloseWindow can later set Success on the same token.
			mUpdateExtensionsToken = ClientParam as UpdateExtensionsToken;
			if(mUpdateExtensionsToken != null)
			{
				ClientCommand.CustomCommand("CST_SET_TOKEN", mUpdateExtensionsToken);
			}
			if (ClientCommand.ShowUserMessage(new TextItem("Attenzione, i file di configurazione delle estensioni non sono aggiornate alla versione dell'applicativo,\nsi vuole procedere ora con l'aggiornamento?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
			{
				mUpdateXMLTimer.Start();
			}
			else
			{
				// Declining the update closes the window, still reporting success true through the
				// token.
				CloseWindow(true);
			}
		}

		protected override bool OnAllowAction(string action)
		{
			// Template actions are refused outside tenant id 1.
			if(action == "SelectTemplate" || action == "SaveTemplate" || action == "DeleteTemplate")
			{
				if (UserContextCore.Current.IdTenant != 1)
				{
					return false;
				}
				else
				{
					return base.OnAllowAction(action);
				}
			}
			else
			{
				return base.OnAllowAction(action);
			}
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// The prompt comes from the timer tick 200 ms later, not from inside OnDataLoaded.
			mVisualizeFieldsTimer.Start();
		}

		private void CloseWindow(bool success)
		{
			if(mUpdateExtensionsToken != null)
			{
				mUpdateExtensionsToken.Success = success;
			}
			ClientCommand.CustomCommand("CST_CLOSE", null);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			if(e.Property == "ForceUpdateXMLs")
			{
				// The update runs only while the XML timer is enabled, which happens after the
				// user said yes. The timer is stopped first so one tick gives one run; a
				// ForceUpdateXMLs change with the timer off only reaches the base.
				if(mUpdateXMLTimer.Enabled)
				{
					mUpdateXMLTimer.Stop();
					// Closing stays disabled during the server call; both branches enable it
					// again.
					ClientCommand.CustomCommand("WinDisableClose");
					ResultEntity ret = mServerCommand.ExecuteAction("UpdateXMLs", Entity);
					if (ret.MessageList.HasErrors)
					{
						List<MessageItem> messages = ret.Data["Messages"] as List<MessageItem>;
						foreach (var message in messages)
						{
							Entity.Feedbacks.Add(new UpdateStructureLogItemEntity() { Message = message.Text, MessageType = message.Type });
						}
						// On errors the window stays open and shows the feedback list; the token
						// is not updated here.
						ClientCommand.ShowUserMessage(new TextItem("Conversione dei file di configurazione terminata con errori!!"));
						ClientCommand.CustomCommand("WinEnableClose");
					}
					else
					{
						List<MessageItem> messages = ret.Data["Messages"] as List<MessageItem>;
						foreach (var message in messages)
						{
							Entity.Feedbacks.Add(new UpdateStructureLogItemEntity() { Message = message.Text, MessageType = message.Type });
						}
						string strMessage = "Aggiornamento estensioni riuscito correttamente riavviare l'applicativo per rendere effettive le modifiche." + Environment.NewLine + "Continuare?";
						bool restart = ClientCommand.ShowUserMessage(new TextItem(strMessage), UserMessageButton.YesNo) == UserMessageResult.Yes;
						ClientCommand.CustomCommand("WinEnableClose");
						CloseWindow(true);
						if (restart)
						{
							// Skip(1) drops the executable path from GetCommandLineArgs, and the
							// rest are joined with spaces. The new Configurator.exe is started
							// before Environment.Exit ends this process.
							string[] args = System.Environment.GetCommandLineArgs().Skip(1).ToArray();
							ProcessHelper.RunProcess(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configurator.exe"), null, string.Join(" ", args));
							Environment.Exit(0);
						}
					}
				}
			}
			// The base handler runs after the update, not before it as in the other card managers.
			base.OnDataChanged(e);
		}

		void UpdateXMLTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Inverts the flag only so that its value changes; OnDataChanged reacts to the
			// ForceUpdateXMLs property whatever its new value is.
			Entity.ForceUpdateXMLs = !Entity.ForceUpdateXMLs;
		}

		public override void Dispose()
		{
			// Stops each timer and unhooks its handler before dropping it, so a pending tick does
			// not reach a disposed manager.
			if (mUpdateXMLTimer != null)
			{
				mUpdateXMLTimer.Stop();
				mUpdateXMLTimer.Elapsed -= UpdateXMLTimer_Elapsed;
				mUpdateXMLTimer = null;
			}
			if (mVisualizeFieldsTimer != null)
			{
				mVisualizeFieldsTimer.Stop();
				mVisualizeFieldsTimer.Elapsed -= VisualizeFieldsTimer_Elapsed;
				mVisualizeFieldsTimer = null;
			}

			base.Dispose();
		}
	}
}
