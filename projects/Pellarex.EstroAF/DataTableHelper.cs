using System;
using System.Data;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Typed reads of DataRow fields. A DBNull field gives the framework default of T (see
    /// DBHelper.GetDefaultValue): an empty string, DBHelper.NullDateValue, 0 or false. Any other
    /// value is converted to T with ConvertHelper.ToType, so a smallint read as int or an int read
    /// as an enum both work. An unknown column name throws ArgumentException.
    /// </summary>
    public static class DataTableHelper
    {
        public static T GetField<T>(this DataRow row, string columnName)
        {
            return ToField<T>(row[columnName]);
        }

        public static T GetField<T>(this DataRow row, int columnIndex)
        {
            return ToField<T>(row[columnIndex]);
        }

        public static T GetField<T>(this DataRowView row, string columnName)
        {
            return ToField<T>(row[columnName]);
        }

        private static T ToField<T>(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                object defaultValue = DBHelper.GetDefaultValue(typeof(T));
                return defaultValue == null ? default(T) : (T)defaultValue;
            }

            if (value is T)
            {
                return (T)value;
            }

            return ConvertHelper.ToType<T>(value);
        }
    }
}
