/*
 * Runtime settings for a sync run, including the file root and the log callback.
 */
using System;

namespace MirrorTableSync.Entity
{
    public class MirrorTableParameterEntity
    {
        public string ConnectionString { get; set; }
        public string ServerFilePath { get; set; }

        public DateTime SyncStart { get; set; }

        public string UrlVision { get; set; }

        public int IdTenant { get; set; }

        /// <summary>
        /// Called with the message and a verbose flag.
        /// </summary>
        public Action<string, bool> SyncLogDelegate { get; set; }
    }
}
