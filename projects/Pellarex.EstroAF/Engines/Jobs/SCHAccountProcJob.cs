/*
 * Runs the account procedure engine and passes its messages to the callback. Any exception is
 * logged, then reported to the callback as an error message.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.License;
using System;

namespace Pellarex.EstroAF.Engines.Jobs
{
    public class SCHAccountProcJob : IJob
    {
        public void Run(string xmlCommand, Action<MessageList> callback)
        {
            MessageList messages = new MessageList();

            try
            {
                // The callback is called inside the try, so an exception it throws is also caught,
                // and the callback is then called again with the error added to the same list.
                messages = new SCHAccountProcJobEngine().Run();

                if (callback != null)
                {
                    callback(messages);
                }
            }
            catch (Exception ex)
            {
                // The error item has code -1, and the exception itself is saved on the server
                // under the job and method names.
                messages.Add(new MessageItem("Errore imprevisto", -1, MessageType.Error));
                AppConfig.SaveServerError("SCHAccountProcJob", "Run", ex);
                if (callback != null)
                {
                    callback(messages);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
