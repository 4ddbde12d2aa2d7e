/*
 * Updatable entity that maps an item's view configuration row. It holds table and primary key
 * names, a counter flag, a card attribute, action permission text, the Sql and SqlRead text, a
 * memo field name, an enabled flag and groups.
 */
using System;


namespace Pellarex.EstroAF.Core
{
    public class XmlViewInfoEntity : AbstractUpdatableEntity
    {

        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        [Column("Item")]
        public String Item { get; set; }

        /// <summary>
        /// TableName and PrimaryKeyName map to the columns TblName and PrimaryKey, whose names
        /// differ from the properties.
        /// </summary>
        [Column("TblName")]
        public String TableName { get; set; }

        [Column("PrimaryKey")]
        public String PrimaryKeyName { get; set; }

        [Column("IsCounter")]
        public Boolean IsCounter { get; set; }


        [Column("Attribute")]
        public CardAttribute Attribute { get; set; }


        [Column("SPAllowAction")]
        public String SPAllowAction { get; set; }

        [Column("Sql")]
        public String Sql { get; set; }

        [Column("SqlRead")]
        public String SqlRead { get; set; }

        [Column("MemoFieldName")]
        public String MemoFieldName { get; set; }

        [Column("Enabled")]
        public bool Enabled { get; set; }


        [Column("XmlGroups")]
        public String XmlGroups { get; set; }

    }
}
