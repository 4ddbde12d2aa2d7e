using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Data;

namespace Pellarex.EstroAF.Core
{
    public static class AppConfigDataDBExt
    {
        /// <summary>
        /// Return table columns information
        /// </summary>
        /// <param name="tableName">Table name</param>
        /// <returns>List of column informationS</returns>
        public static List<FieldColumnInfo> GetFieldColumnInfo(this DataDB db, string tableName)
        {
            List<FieldColumnInfo> infos = new List<FieldColumnInfo>();
            // A null name becomes empty. Each closing bracket is doubled, so a name like a]b stays
            // inside one bracketed identifier.
            string safeTableName = (tableName ?? string.Empty).Replace("]", "]]");
            // The WHERE 1 = 0 condition returns no rows, so only the column schema is read.
            DataTable schema = db.FillSchema2("SELECT * FROM [" + safeTableName + "] WHERE 1 = 0", null);
            foreach (DataRow row in schema.Rows)
            {
                FieldColumnInfo info = new FieldColumnInfo(DataTableHelper.GetField<string>(row, "ColumnName"), DataTableHelper.GetField<Type>(row, "DataType"), 0);
                if (info.ColumnType == typeof(string))
                {
                    int columnSize = DataTableHelper.GetField<int>(row, "ColumnSize");
                    // A string column whose size is int.MaxValue gets 0. Other string sizes are
                    // kept, and non-string columns keep the 0 passed to the constructor.
                    info.MaxLength = columnSize == int.MaxValue ? 0 : columnSize;
                }
                infos.Add(info);
            }
            return infos;
        }
    }
}
