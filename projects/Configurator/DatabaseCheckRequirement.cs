/*
 * Holds the result of a database check and the row shapes it reads. DatabaseCheckRequirement names
 * the database and server and lists the failed items. IsValid is true when that list is null or
 * empty. DatabaseCheckItem and DatabaseCheckConstraint are bindable rows whose Column attributes
 * map properties to the named columns.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    [DataContract()]
    public class DatabaseCheckRequirement
    {
        [DataMember()]
        public List<FailedDatabaseCheckItem> FailedCheckList { get; set; }
        /// <summary>
        /// IsValid is computed and not serialized. A null list counts as zero items, so a
        /// requirement with null or an empty list is valid and one with any failed item is not.
        /// </summary>
        public bool IsValid {
            get {
                if((FailedCheckList?.Count??0) > 0) {
                    return false;
                }
                return true;
            }
        }

        [DataMember()]
        public string DatabaseName { get; set; }
        [DataMember()]
        public string DbServerName { get; set; }
    }

    [DataContract()]
    public class DatabaseCheckItem:AbstractBindableEntity
    {
        [DataMember()]
        [Column("TableName")]
        public string TableName { get; set; }
        [DataMember()]
        [Column("ColumnName")]
        public string ColumnName { get; set; }
        [DataMember()]
        [Column("DataType")]
        public string DataType { get; set; }
        /// <summary>
        /// IsProductTable has no Column attribute, unlike the other three properties.
        /// </summary>
        [DataMember()]
        public bool IsProductTable { get; set; }
    }
    [DataContract()]
    public class DatabaseCheckConstraint : AbstractBindableEntity
    {
        /// <summary>
        /// The column names here are lower case: "tablename", "name" and "referencedtable".
        /// </summary>
        [DataMember()]
        [Column("tablename")]
        public String TableName { get; set; }
        [DataMember()]
        [Column("name")]
        public String Name { get; set; }
        [DataMember()]
        [Column("referencedtable")]
        public string ReferencedTable { get; set; }
    }
}
