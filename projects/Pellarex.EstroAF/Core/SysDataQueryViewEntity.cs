/*
 * Same shape as SysDataListViewEntity: a view name, an integer hash code and a last-write time,
 * each tagged with a column of the same name, kept as a separate type.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class SysDataQueryViewEntity : AbstractUpdatableEntity
    {

        public SysDataQueryViewEntity()
        {
            // LastWriteDate starts at the local time of construction, not UTC.
            this.LastWriteDate = System.DateTime.Now;
        }

        [Column(Name = "ViewName")]
        public string ViewName { get; set; }

        [Column(Name = "HashCode")]
        public int HashCode { get; set; }

        [Column(Name = "LastWriteDate")]
        public DateTime LastWriteDate { get; set; }

    }
}
