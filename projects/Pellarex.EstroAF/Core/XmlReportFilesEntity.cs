/*
 * Updatable entity that maps a report file row tied to an item and a menu item. It holds the name,
 * position, description, relative path, file name, a default flag and an enabled flag.
 */
using System;
using System.Data.SqlClient;



namespace Pellarex.EstroAF.Core
{
    public class XmlReportFilesEntity : AbstractUpdatableEntity
    {
        public XmlReportFilesEntity()
        {
            // FileName starts as an empty string instead of null, while the other string
            // properties are still null on a new instance.
            this.FileName = String.Empty;
        }

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        [Column("Name")]
        public String Name { get; set; }

        [Column("MenuItem")]
        public String MenuItem { get; set; }

        [Column("Position")]
        public Int32 Position { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("RelativePath")]
        public String RelativePath { get; set; }

        [Column("FileName")]
        public String FileName { get; set; }

        [Column("IsDefault")]
        public Boolean IsDefault { get; set; }

        [Column("Enabled")]
        public Boolean Enabled { get; set; }
    }

}
