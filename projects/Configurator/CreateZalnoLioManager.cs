/*
 * Drives a client window that creates a missing source company and then follows the server-side
 * creation until it ends. After the data loads, a one-shot timer asks the user whether to proceed.
 * A second timer flips a flag on the entity, and OnDataChanged reacts by running the server action
 * and starting two polling timers. The feedback timer fetches new log items into a locked list.
 * The display timer copies that list into the entity's Feedbacks and watches for an end or error
 * item. That item decides whether to close with success or offer the log.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Configurator
{
    public class CreateZalnoLioManager : UIManagerBase
    {
        #region Properties

        public CreateZalnoLioEntity Entity => (CreateZalnoLioEntity)mEntity;

        #endregion

        #region Variabili private
        /// <summary>
        /// Guards mMessages, which the feedback-polling and display timers touch from their own
        /// timer threads.
        /// </summary>
        readonly object mLock = new object();
        private Timer mReadFeedbackTimer;
        private Timer mShowDataTimer;
        private Timer mCreateDBSourceTimer;
        private Timer mVisualizeFieldsTimer;
        private CreateZalnoLioToken mCreateZalnoLioToken;
        /// <summary>
        /// Collects every log item received across all polls; Feedbacks is rebuilt from it, so it
        /// must only grow.
        /// </summary>
        private List<UpdateStructureLogItemEntity> mMessages;
        private ActionViewCommand mServerCommand;
        #endregion

        public CreateZalnoLioManager()
        {
        }

        #region Init

        public override void OnInit()
        {
            // The server command object is shared by every server call in this manager: creation,
            // feedback reads and the log download.
            mServerCommand = CreateCommand<ActionViewCommand>();

            // Both 200 ms timers are only one-shot triggers; their handlers or OnDataChanged stop
            // them, because System.Timers.Timer repeats by default.
            mCreateDBSourceTimer = new Timer(200);
            mCreateDBSourceTimer.Elapsed += CreateDBSourceTimer_Elapsed;

            mVisualizeFieldsTimer = new Timer(200);
            mVisualizeFieldsTimer.Elapsed += VisualizeFieldsTimer_Elapsed;
        }

        /// <summary>
        /// Runs once after data load. It forwards any caller token to the client, then asks whether
        /// to create the company. Yes hands off to the creation timer; No closes the window with a
        /// failed outcome.
        /// </summary>
        private void VisualizeFieldsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so the repeating timer does not show the question again 200 ms later.
            mVisualizeFieldsTimer.Stop();

            mCreateZalnoLioToken = ClientParam as CreateZalnoLioToken;
            if (mCreateZalnoLioToken != null)
            {
                ClientCommand.CustomCommand("CST_SET_TOKEN", mCreateZalnoLioToken);
            }

            bool result = ClientCommand.ShowUserMessage(new TextItem($"Non risulta presente l'azienda di partenza {Entity.DBSource}." +
                $" Vuoi crearla ora?"), UserMessageButton.YesNo) == UserMessageResult.Yes;

            if (result)
                mCreateDBSourceTimer.Start();
            else
                // l'utente non vuole creare l'azienda, chiudo la finestra
                CloseWindow(false);
        }

        protected override bool OnAllowAction(string action)
        {
            // Template actions are offered only to tenant 1; for every other tenant they are
            // refused without consulting the base class.
            if (action == "SelectTemplate" || action == "SaveTemplate" ||
                action == "DeleteTemplate")
            {
                if (UserContextCore.Current.IdTenant != 1)
                    return false;
                else
                    return base.OnAllowAction(action);
            }
            return base.OnAllowAction(action);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Started here rather than in OnInit so the question can include Entity.DBSource,
            // which is only available once data is loaded.
            mVisualizeFieldsTimer.Start();
        }

        /// <summary>
        /// The token is the caller-supplied parameter, so setting Success lets the opener read the
        /// outcome after CST_CLOSE. Without a token, only the window closes.
        /// </summary>
        private void CloseWindow(bool success)
        {
            if (mCreateZalnoLioToken != null)
            {
                mCreateZalnoLioToken.Success = success;
            }

            ClientCommand.CustomCommand("CST_CLOSE", null);
        }

        #endregion

        #region General functions

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "ForceReadFeedback":
                    // The Enabled check means only the first flag change per tick is handled;
                    // stopping the timer prevents further ticks while ReadFeedback runs, and
                    // ReadFeedback restarts it when needed.
                    if (mReadFeedbackTimer.Enabled)
                    {
                        mReadFeedbackTimer.Stop();
                        ReadFeedback();
                    }
                    break;
                case "ForceCreateDBSource":
                    // Same guard as above: the creation action runs once, even if the flag changes
                    // again while the timer is still enabled.
                    if (mCreateDBSourceTimer.Enabled)
                    {
                        mCreateDBSourceTimer.Stop();
                        // Closing is disabled for the whole operation and enabled again only when
                        // the display timer sees an end or error item.
                        ClientCommand.CustomCommand("WinDisableClose");
                        mServerCommand.ExecuteAction("CreateDBSource", Entity);
                        // Polling starts only after CreateDBSource returns, so the first feedback
                        // read happens at least 5 seconds later.
                        InitMessageTimers();
                    }
                    break;
                case "RequestShowLog":
                    ShowLog();
                    break;
            }
            base.OnDataChanged(e);
        }

        private void InitMessageTimers()
        {
            // Polls every 5 seconds, but this timer is stopped on each tick in OnDataChanged, so
            // it acts as a restartable one-shot.
            mReadFeedbackTimer = new Timer(5000);
            mReadFeedbackTimer.Elapsed += (s, e) => ReadFeedbackTimer_Elapsed(UserContext.Current);

            mShowDataTimer = new Timer(200);
            mShowDataTimer.Elapsed += (s, e) => ShowDataTimer_Elapsed(UserContext.Current);

            // A fresh list per run, so Feedbacks from a previous run is not compared against stale
            // items.
            mMessages = new List<UpdateStructureLogItemEntity>();

            mReadFeedbackTimer.Start();
            mShowDataTimer.Start();
        }

        private void ReadFeedbackTimer_Elapsed(UserContext userContext)
        {
            try
            {
                Thread.CurrentPrincipal = userContext;
                // Only the change of value matters, not the value itself; the work is done in the
                // ForceReadFeedback case of OnDataChanged.
                Entity.ForceReadFeedback = !Entity.ForceReadFeedback;
            }
            catch (Exception ex)
            {
                ClientCommand.ShowUserMessage(ex);
            }
        }

        /// <summary>
        /// Fetches the latest log items and appends them under the lock. It rearms the 5 s timer
        /// unless an EndOperation item arrived in this batch. On an exception it records an Error
        /// item and does not rearm, so polling stops and the display timer will end the run as
        /// failed.
        /// </summary>
        private void ReadFeedback()
        {
            List<UpdateStructureLogItemEntity> logItems;
            bool done;
            try
            {
                ResultEntity res = mServerCommand.ExecuteAction("ReadFeedback", Entity);

                logItems = res.Data.Get<List<UpdateStructureLogItemEntity>>("LogItems");

                lock (mLock)
                {
                    if (logItems.Count > 0)
                    {
                        mMessages.AddRange(logItems);
                    }
                }

                done = logItems.FirstOrDefault(a => a.MessageType == MessageType.EndOperation) != null;
                if (!done)
                    mReadFeedbackTimer.Start();
            }
            catch (Exception ex)
            {
                lock (mLock)
                {
                    mMessages.Add(
                        new UpdateStructureLogItemEntity()
                        {
                            MessageType = MessageType.Error,
                            Message = ExceptionHelper.ToString(ex)
                        });
                }
            }
        }

        private void CreateDBSourceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Entity.ForceCreateDBSource = !Entity.ForceCreateDBSource;
        }

        /// <summary>
        /// Polls every 200 ms. It refreshes Feedbacks only when mMessages has grown. The first
        /// EndOperation or Error in the full list decides the outcome, so an earlier Error wins
        /// over a later EndOperation. The timer rearms only while no such item exists.
        /// </summary>
        private void ShowDataTimer_Elapsed(UserContext userContext)
        {
            try
            {
                Thread.CurrentPrincipal = userContext;
                // Stopped immediately so a slow user dialog below cannot overlap with the next
                // tick.
                mShowDataTimer.Stop();
                bool success = false;
                bool end = false;

                UpdateStructureLogItemEntity last = null;
                lock (mLock)
                {
                    // Example: 3 messages and 2 feedbacks rebuilds all 3. If the counts are equal,
                    // nothing is copied and last stays null, so the timer simply rearms.
                    if (mMessages.Count > Entity.Feedbacks.Count)
                    {
                        last = mMessages.FirstOrDefault(a => a.MessageType == MessageType.EndOperation || a.MessageType == MessageType.Error);

                        Entity.Feedbacks.Clear();
                        // ToList takes a copy, so Feedbacks is filled from a snapshot and not from
                        // the live list.
                        mMessages.ToList().ForEach(a => Entity.Feedbacks.Add(a));
                    }
                }

                if (last != null)
                {
                    switch (last.MessageType)
                    {
                        case MessageType.Error:
                            end = true;
                            success = false;
                            break;
                        case MessageType.EndOperation:
                            end = true;
                            success = true;
                            break;
                    }
                }
                
                if (end)
                {
                    ClientCommand.CustomCommand("WinEnableClose");

                    if (success)
                    {
                        // Without a token the window was opened directly, so the user is offered
                        // the company card. With a token the caller handles navigation, and only a
                        // confirmation is shown.
                        if (mCreateZalnoLioToken == null)
                        {
                            bool res = ClientCommand.ShowUserMessage(new TextItem($"L'operazione è terminata correttamente, vuoi andare alla gestione dell'azienda?"), UserMessageButton.YesNo)
                                == UserMessageResult.Yes;

                            if (res)
                            {
                                ClientCommand.ShowCard("DBSources", Entity.DBSource);
                            }
                        }
                        else
                        {
                            ClientCommand.ShowUserMessage(new TextItem($"Creazione effettuata con successo"));
                        }
                        CloseWindow(true);
                    }
                    else
                    {
                        bool res = ClientCommand.ShowUserMessage(new TextItem($"Creazione non riuscita, vuoi visualizzare il log?"), UserMessageButton.YesNo)
                               == UserMessageResult.Yes;

                        if (res)
                        {
                            // Incrementing changes the property, and the RequestShowLog case of
                            // OnDataChanged then calls ShowLog. The window stays open after a
                            // failure.
                            Entity.RequestShowLog++;
                        }
                    }

                }
                else
                {
                    mShowDataTimer.Start();
                }
            }
            catch (Exception ex)
            {
                ClientCommand.ShowUserMessage(ex);
            }
        }

        /// <summary>
        /// Downloads the server log as bytes, decodes it as UTF-8, writes it to a randomly named
        /// temp file through the client and opens that file in Notepad.
        /// </summary>
        private void ShowLog()
        {
            string tempFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            byte[] log = mServerCommand.ExecuteAction("GetFeedbackLog", Entity).Data.Get<byte[]>("FeedbackLog");

            string contenuto = Encoding.UTF8.GetString(log);
            ClientCommand.CreateFile(tempFileName, contenuto);

            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                Arguments = tempFileName,
                FileName = "notepad.exe"
            };

            Process.Start(startInfo);
        }

        #endregion

        /// <summary>
        /// The polling timers are disposed, while the two one-shot timers are stopped and unhooked.
        /// Each field is nulled so a second Dispose does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (mReadFeedbackTimer != null)
            {
                mReadFeedbackTimer.Dispose();
                mReadFeedbackTimer = null;
            }

            if (mShowDataTimer != null)
            {
                mShowDataTimer.Dispose();
                mShowDataTimer = null;
            }

            if (mCreateDBSourceTimer != null)
            {
                mCreateDBSourceTimer.Stop();
                mCreateDBSourceTimer.Elapsed -= CreateDBSourceTimer_Elapsed;
                mCreateDBSourceTimer = null;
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
