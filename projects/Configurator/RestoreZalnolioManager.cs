/*
 * Restores the Zalnolio data through the server from a dialog and stores the outcome in the
 * entity's Result. Ok turns on a busy indicator and starts the restore with Execute. It then polls
 * CheckStatus every 30 seconds until OperationEnded or ErrorOccurred is reported, or until a poll
 * throws. A failed restore saves its log under the app data folder and offers to open it. Every
 * outcome reached through the callbacks turns the indicator off and sets Result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Configurator
{
    public class RestoreZalnolioManager : UIManagerBase
    {
        #region Fields
        private ModalCommand mServerCommand;
        #endregion

        #region Properties

        public RestoreZalnolioEntity Entity
        {
            get
            {
                return (RestoreZalnolioEntity)mEntity;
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
            // Created before the switch so that both callbacks fill and store the same instance.
            ResultEntity ret = new ResultEntity();

            base.OnAction(action);

            switch (action)
            {
                case "Ok":
                    ClientCommand.CustomCommand("EnableBusyIndicator");
                    // The callbacks are called from inside ExecuteRestoreZalnolio on this same
                    // thread, so this call blocks while the restore runs.
                    ExecuteRestoreZalnolio(((string logFileName, bool success) =>
                    {
                        if (success)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Ripristino dell'azienda demo terminato con successo"));
                        }
                        else
                        {
                            if (ClientCommand.ShowUserMessage(new TextItem("Ripristino dell'azienda demo terminato con errori.\r\nSi desidera visualizzare il file di log?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                                ShowLog(logFileName);
                        }
                        ClientCommand.CustomCommand("DisableBusyIndicator");

                        // Success holds true or false only when the loop ended on a status flag.
                        ret.Data.Add("Success", success);
                        Entity.Result = ret;

                    }), (ex) =>
                    {
                        ClientCommand.ShowUserMessage(ex);
                        ClientCommand.CustomCommand("DisableBusyIndicator");
                        // On a polling exception, Result is the bare ResultEntity with no Success
                        // entry, so readers must handle its absence.
                        Entity.Result = ret;
                    });
                    break;
            }
        }

        private void ExecuteRestoreZalnolio(Action<string, bool> callback, Action<Exception> exceptionCallback)
        {
            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = true;
            // The start request is not inside the try, so an exception here skips both callbacks.
            mServerCommand.ExecuteAction("Execute", Entity);
            while (true)
            {
                // The status is first read 30 seconds after the start, and then every 30 seconds.
                Thread.Sleep(30000);
                try
                {
                    var ret = mServerCommand.ExecuteAction("CheckStatus", Entity);
                    // When both flags are set, OperationEnded wins and the restore counts as
                    // successful.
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
                    // Polling stops after the first exception, and the server operation is no
                    // longer tracked.
                    exceptionCallback(ex);
                    break;
                }
            }
            ((Pellarex.EstroAF.Core.IUIManager)this).EnableWCF = false;
        }

        private string SaveLog(ResultEntity r)
        {
            // "[@rn]" markers in the server log become newlines before the log is written.
            var s = r.Data.Get<string>("LogContent").Replace("[@rn]", Environment.NewLine);
            // The name is fixed, so each failed restore overwrites the previous log.
            string fileName = $"RestoreZalnolio.txt";
            var file = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "RestoreZalnolio", fileName);
            // The folder is created first so that WriteAllText has a place to write.
            SetupHelper.FolderCreate(Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "RestoreZalnolio"));
            File.WriteAllText(file, s);
            return file;
        }

        private void ShowLog(string fileName)
        {
            // The log is opened by starting a process with the log path as its file name.
            Process p = new Process();
            p.StartInfo.FileName = fileName;
            p.Start();
        }
        #endregion
    }

}
