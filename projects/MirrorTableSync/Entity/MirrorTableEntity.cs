/*
 * Describes one master/slave mirror pair for a tenant, with its sync profile code, last sync date
 * and the list of tables to import.
 */
using Pellarex.EstroAF;

using System;
using System.Collections.Generic;

namespace MirrorTableSync.Entity
{
    public class MirrorTableEntity : AbstractUpdatableEntity
    {
        [Column(Name = "IDTenant")]
        public int IDTenant { get; set; }

        [Column(Name = "DBSourceMaster")]
        public string DBSourceMaster { get; set; }

        [Column(Name = "DBSourceSlave")]
        public string DBSourceSlave { get; set; }

        [Column(Name = "CodSyncProfile")]
        public string CodSyncProfile { get; set; }

        [Column(Name = "LastSyncDate")]
        public DateTime LastSyncDate { get; set; }

        /// <summary>
        /// Unlike the other properties, this has no Column attribute; it holds the per-table
        /// settings.
        /// </summary>
        public List<MirrorTableProfileEntity> ImportTables { get; set; }
    }
}
