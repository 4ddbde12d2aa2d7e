/*
 * Carries one table column for an editor: table name, column name and SQL type name, mapped to
 * TABLE_NAME, COLUMN_NAME and DATA_TYPE, plus a selection state.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DataListViewColumnEditorEntity: AbstractBindableEntity
    {
        [DataMember]
        [Column("TABLE_NAME")]
        public string TableName { get; set; }

        [DataMember]
        [Column("COLUMN_NAME")]
        public string ColumnName { get; set; }

        /// <summary>
        /// Recomputed from SqlDataType through DBHelper on every read; it has no setter and no
        /// DataMember, so only the SQL type name is serialized.
        /// </summary>
        public DataType DataType
        {
            get { return DBHelper.GetTypeFromSqltype(SqlDataType); }
        }

        [DataMember]
        [Column("DATA_TYPE")]
        public string SqlDataType { get; set; }

        [DataMember]
        public TempTableColumnIsSelected IsSelected { get; set; }

    }
}
