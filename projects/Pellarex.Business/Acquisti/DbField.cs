using System;
using System.Data;
using System.Data.SqlClient;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// A field of a report view: its name, and the query parameters named after it.
    /// </summary>
    public class DbField
    {
        public DbField(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; private set; }

        /// <summary>
        /// The value goes as its text; a null value as DBNull.
        /// </summary>
        public IDataParameter CreateStringQueryParameter(object value)
        {
            return new SqlParameter(FieldName, SqlDbType.NVarChar) { Value = value == null ? (object)DBNull.Value : value.ToString() };
        }

        public IDataParameter CreateIntegerQueryParameter(object value)
        {
            return DataParameter.CreateIntegerQueryParameter(FieldName, value);
        }

        public IDataParameter CreateNoValueQueryParameter()
        {
            return DataParameter.CreateNoValueQueryParameter(FieldName);
        }
    }
}
