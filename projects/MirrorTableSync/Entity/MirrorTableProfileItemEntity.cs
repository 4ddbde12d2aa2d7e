/*
 * One row of a sync profile that pairs a master table with a slave table and lists excluded
 * fields.
 */
using Pellarex.EstroAF;

namespace MirrorTableSync.Entity
{
    public class MirrorTableProfileItemEntity : AbstractUpdatableEntity
    {
        [Column(Name = "CodSyncProfile")]
        public string CodSyncProfile { get; set; }

        [Column(Name = "MasterTableName")]
        public string MasterTableName { get; set; }

        /// <summary>
        /// The property name differs from its column: ImportTable reads and writes SlaveTableName.
        /// </summary>
        [Column(Name = "SlaveTableName")]
        public string ImportTable { get; set; }

        [Column(Name = "ExcludeFieldList")]
        public string ExcludeFieldList { get; set; }

        [Column(Name = "Predefined")]
        public bool Predefined { get; set; } = false;
    }
}
