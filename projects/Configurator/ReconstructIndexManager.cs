/*
 * Runs a database index rebuild on the server from a dialog. Ok turns on a busy indicator and
 * calls ExecuteReconstructIndexAsync. That method sends Execute and then polls CheckStatus every
 * 30 seconds on the calling thread until the server reports an end or an error. On error, the log
 * text is saved under the app data folder and the user is asked whether to open it. In each
 * callback the busy indicator is turned off again.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Configurator
{
    public class ReconstructIndexManager : UIManagerBase
    {
        #region Fields
        private ModalCommand mServerCommand;
        #endregion

        #region Properties

        public ReconstructIndexEntity Entity
        {
            get
            {
                return (ReconstructIndexEntity)mEntity;
            }
        }

        #endregion

        #region Overrides
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Ok":
                    ClientCommand.CustomCommand("EnableBusyIndicator");
                    // Although the method is named Async, it runs the polling loop on this thread
                    // and calls these callbacks before returning.
                    ExecuteReconstructIndexAsync(((string logFileName, bool success) =>
                    {
                        if (success)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Ottimizzazione del database terminata con successo"));
                        }
                        else
                        {
                            if (ClientCommand.ShowUserMessage(new TextItem("Ottimizzazione del database terminata con errori.\r\nSi desidera visualizzare il file di log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                                ShowLog(logFileName);
                        }
                        ClientCommand.CustomCommand("DisableBusyIndicator");

                    }), (ex) =>
                    {
                        ClientCommand.ShowUserMessage(ex);
                        ClientCommand.CustomCommand("DisableBusyIndicator");
                    });
                    break;
            }
        }

        private void ExecuteReconstructIndexAsync(Action<string, bool> callback, Action<Exception> exceptionCallback)
        {
            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = true;
            // The start call sits outside the try, so only failures while polling reach
            // exceptionCallback.
            mServerCommand.ExecuteAction("Execute", Entity);
            while (true)
            {
                // The first check comes 30 seconds after the start. A rebuild that ends at 45
                // seconds is reported at the 60-second poll.
                Thread.Sleep(30000);
                try
                {
                    // If neither flag is set, the loop simply sleeps and asks again. There is no
                    // limit on the number of polls.
                    var ret = mServerCommand.ExecuteAction("CheckStatus", Entity);
                    // OperationEnded is tested first, so a status with both flags set is reported
                    // as success.
                    if (ret.Data.Get<bool>("OperationEnded"))
                    {
                        callback("", true);
                        break;
                    }
                    else if (ret.Data.Get<bool>("ErrorOccurred"))
                    {
                        var logFileName = SaveLog(ret);
                        callback(logFileName, false);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // One failed poll ends the loop, and the rebuild is no longer followed.
                    exceptionCallback(ex);
                    break;
                }
            }
            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = false;
        }

        private string SaveLog(ResultEntity r)
        {
            // The server sends line breaks as "[@rn]" markers, which become real newlines here.
            var s = r.Data.Get<string>("LogContent").Replace("[@rn]", Environment.NewLine);
            // The name depends on DBSource. DBSource "MAIN" gives ReconstructIndex_MAIN.txt, and a
            // later failure on the same source overwrites it.
            string fileName = $"ReconstructIndex_{Entity.DBSource}.txt";
            var file = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "OptimizeDatabase", fileName);
            // The folder is created before writing, so the first failure on a new machine can
            // still save the log.
            SetupHelper.FolderCreate(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "OptimizeDatabase"));
            File.WriteAllText(file, s);
            return file;
        }

        private void ShowLog(string fileName)
        {
            // The log is opened by starting a process whose file name is the log path itself.
            Process p = new Process();
            p.StartInfo.FileName = fileName;
            p.Start();
        }
        #endregion
    }

}
