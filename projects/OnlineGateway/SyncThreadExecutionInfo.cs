/*
 * Schedule entry for one tenant and source, holding the last run and its frequency.
 */
using System;
namespace OnlineGateway
{
    public class SyncThreadExecutionInfo
    {
        public int IdTenant { get; set; }
        public string DBSource { get; set; }
        public int FrequencyInMinutes { get; set; }
        public DateTime LastSync { get; set; }
        /// <summary>
        /// Computed on each read rather than stored: a LastSync of 10:00 with a frequency of 15
        /// gives 10:15, and a frequency of 0 gives LastSync itself.
        /// </summary>
        public DateTime NextSync => LastSync.AddMinutes(FrequencyInMinutes);
    }
}
