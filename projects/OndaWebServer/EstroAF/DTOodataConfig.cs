/*
 * Data holder for an OData feed: its name, SQL text, last update time, enabled and custom flags,
 * and the key columns used for delta bookmarks.
 */
using System;

namespace Pellarex.EstroAF
{
    public class DTOodataConfig
    {
        public string FeedName { get; set; }
        public string Sql { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool Enabled { get; set; }
        public bool IsCustom { get; set; }
        /// <summary>
        /// Colonna in formato CSV utile per la creazione del bookmark per il delta
        /// </summary>
        public string PrimaryKeyColumn { get; set; }
    }
}
