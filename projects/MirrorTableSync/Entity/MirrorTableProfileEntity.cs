/*
 * One table to mirror and the fields to exclude from it.
 */
using Pellarex.EstroAF;

namespace MirrorTableSync.Entity
{
    public class MirrorTableProfileEntity : AbstractUpdatableEntity
    {
        [Column(Name = "TableName")]
        public string TableName { get; set; }

        [Column(Name = "ExcludeFieldList")]
        public string ExcludeFieldList { get; set; }
    }
}
