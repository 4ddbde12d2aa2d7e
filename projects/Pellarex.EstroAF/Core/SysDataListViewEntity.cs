/*
 * Row recording a view name, an integer hash code and the time it was last written, each tagged
 * with a column of the same name.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class SysDataListViewEntity : AbstractUpdatableEntity
    {
        public SysDataListViewEntity()
        {
            // Each new instance is stamped with the local time at construction, not UTC.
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
