/*
 * Start settings for a sync engine: an IdAttivazione, a quiet-mode flag, two URLs and three
 * callbacks, one each for a log line with a boolean, an exception and a state change.
 */
using System;
namespace OnlineGateway
{
    public class SyncThreadEngineStartParameters
    {
        public int IdAttivazione { get; set; }
        public bool IsQuietMode { get; set; }
        public string UrlOnlineService { get; set; }
        public string UrlApplication { get; set; }
        public Action<string, bool> SyncLogDelegate { get; set; }
        public Action<Exception> SyncExceptionDelegate { get; set; }
        public Action StateChanged { get; set; }
    }
}
