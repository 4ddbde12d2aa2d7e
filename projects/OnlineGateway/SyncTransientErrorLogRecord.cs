/*
 * Record logging a transient sync error, with the same tenant, IDAttivazione, cloud and start
 * fields as the completed-sync record.
 */
using System;
namespace OnlineGateway
{
    public class SyncTransientErrorLogRecord
    {
        public string SecureId { get; set; }
        public int IDTenant { get; set; }
        public int IDAttivazione { get; set; }
        public int IDCloud { get; set; }
        public DateTime SyncStart { get; set; }
        public string ErrorMessage { get; set; }
        public string LogText { get; set; }
    }
}
