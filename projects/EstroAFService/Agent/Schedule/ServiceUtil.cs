/*
 * Writes an exception's text to the Windows event log under a fixed source name. If that write
 * fails, it appends the logging failure and the original message to a text file in the application
 * base directory.
 */
using Pellarex.EstroAF;
using System;
using System.Diagnostics;
using System.IO;

namespace Pellarex.Agent.Schedule
{
    public static class ServiceUtil
    {
        public const string EVENT_LOG_SOURCE_NAME = "EstroAF Agent";

        public static void LogError(Exception ex)
        {
            String message = ExceptionHelper.ToString(ex);
            try
            {
                EventLog.WriteEntry(EVENT_LOG_SOURCE_NAME, message, EventLogEntryType.Error);
            }
            catch (Exception exception)
            {
                var fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErroreEstroAFAgent.txt");
                message = "Non è stato possibile scrivere in EventViewer" + Environment.NewLine + ExceptionHelper.ToString(exception) + Environment.NewLine
                            + "Errore da segnalare:" + Environment.NewLine + message;
                // AppendAllText creates the file on first use; an exception here reaches the
                // caller.
                File.AppendAllText(fileName, message);
            }
        }
    }
}
