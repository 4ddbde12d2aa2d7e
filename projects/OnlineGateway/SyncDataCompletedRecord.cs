/*
 * Record reporting a finished sync: the tenant, IDAttivazione and cloud ids, the source, an
 * integer result, the start time, the elapsed seconds and the log text.
 */
using System;
namespace OnlineGateway
{
    public class SyncDataCompletedRecord
    {
        public string SecureId { get; set; }
        public int IDTenant { get; set; }
        public int IDAttivazione { get; set; }
        public int IDCloud { get; set; }
        public string DBSource { get; set; }
        public int SyncResult { get; set; }
        public DateTime SyncStart { get; set; }
        public int ElapsedSeconds { get; set; }
        public string LogText { get; set; }
    }
}
