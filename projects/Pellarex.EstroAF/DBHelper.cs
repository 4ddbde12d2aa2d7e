using System;
using System.Data.SqlTypes;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Conversions between .NET types, DataType and SQL Server type names, and the framework's
    /// conventions for "empty" values: a DateTime cannot be null, so an unset date is
    /// NullDateValue and is written to the database as NULL.
    /// </summary>
    public static class DBHelper
    {
        /// <summary>
        /// The value of an unset date (DateTime.MinValue, the default of a DateTime field).
        /// </summary>
        public static DateTime NullDateValue
        {
            get { return DateTime.MinValue; }
        }

        /// <summary>
        /// The earliest date a SQL Server datetime column can hold (1 January 1753).
        /// </summary>
        public static DateTime MinValidDate
        {
            get { return SqlDateTime.MinValue.Value; }
        }

        /// <summary>
        /// True for NullDateValue and for any date before MinValidDate, which the database could
        /// not store anyway.
        /// </summary>
        public static bool IsNullDate(this DateTime value)
        {
            return value == NullDateValue || value < MinValidDate;
        }

        /// <summary>
        /// A missing value counts as a null date.
        /// </summary>
        public static bool IsNullDate(this DateTime? value)
        {
            return !value.HasValue || IsNullDate(value.Value);
        }

        /// <summary>
        /// The value an unset field of the type holds: an empty string for strings, NullDateValue
        /// for dates, the zero value for other value types and null for everything else
        /// (nullable types included).
        /// </summary>
        public static object GetDefaultValue(Type type)
        {
            if (type == null)
                return null;

            if (type == typeof(string))
                return string.Empty;

            if (type == typeof(DateTime))
                return NullDateValue;

            if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                return Activator.CreateInstance(type);

            return null;
        }

        public static object GetDefaultValue(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.String:
                    return string.Empty;
                case DataType.Date:
                    return NullDateValue;
                case DataType.Boolean:
                    return false;
                case DataType.Int:
                    return 0;
                case DataType.Double:
                    return 0d;
                case DataType.Decimal:
                    return 0m;
                default:
                    return null;
            }
        }

        /// <summary>
        /// True when value is null, DBNull, an empty string, a null date or the default of its
        /// value type (0, false, Guid.Empty). An enum always holds a member, so it is never a
        /// default value: callers test an enum at 0 themselves (AbstractParamEntityExtension).
        /// </summary>
        public static bool IsDefaultValues(this object value)
        {
            if (value == null || value == DBNull.Value)
                return true;

            if (value is string)
                return ((string)value).Length == 0;

            if (value is DateTime)
                return IsNullDate((DateTime)value);

            Type type = value.GetType();
            if (type.IsValueType && !type.IsEnum)
                return value.Equals(Activator.CreateInstance(type));

            return false;
        }

        /// <summary>
        /// The DataType for a .NET type. Nullable types use their underlying type and enums count
        /// as Int. A type with no matching category gives DataType.None.
        /// </summary>
        public static DataType GetDbColumnType(Type type)
        {
            if (type == null)
                return DataType.None;

            type = Nullable.GetUnderlyingType(type) ?? type;

            if (type.IsEnum)
                return DataType.Int;

            if (type == typeof(byte[]))
                return DataType.Binary;

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.String:
                case TypeCode.Char:
                    return DataType.String;
                case TypeCode.DateTime:
                    return DataType.Date;
                case TypeCode.Boolean:
                    return DataType.Boolean;
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return DataType.Int;
                case TypeCode.Single:
                case TypeCode.Double:
                    return DataType.Double;
                case TypeCode.Decimal:
                    return DataType.Decimal;
            }

            if (type == typeof(Guid))
                return DataType.String;

            return DataType.None;
        }

        /// <summary>
        /// The DataType for a type given by name, e.g. "System.Int32". An unknown name gives
        /// DataType.None.
        /// </summary>
        public static DataType GetDbColumnType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return DataType.None;

            return GetDbColumnType(Type.GetType(typeName));
        }

        /// <summary>
        /// The .NET type for a DataType given by name (DataType.ToString()). A name that is no
        /// DataType member is read as a SQL Server type name, e.g. "nvarchar".
        /// </summary>
        public static Type GetTypeFromDBDataType(string dataTypeName)
        {
            DataType dataType;
            if (!Enum.TryParse(dataTypeName, true, out dataType))
            {
                dataType = GetTypeFromSqltype(dataTypeName);
            }

            return Type.GetType(GetTypeFromDataType(dataType));
        }

        /// <summary>
        /// The assembly-qualified-free name of the .NET type that holds a DataType, suitable for
        /// Type.GetType. None gives "System.Object".
        /// </summary>
        public static string GetTypeFromDataType(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.String:
                    return typeof(string).FullName;
                case DataType.Date:
                    return typeof(DateTime).FullName;
                case DataType.Boolean:
                    return typeof(bool).FullName;
                case DataType.Int:
                    return typeof(int).FullName;
                case DataType.Double:
                    return typeof(double).FullName;
                case DataType.Decimal:
                    return typeof(decimal).FullName;
                case DataType.Binary:
                    return typeof(byte[]).FullName;
                default:
                    return typeof(object).FullName;
            }
        }

        /// <summary>
        /// The DataType for a SQL Server type name as found in INFORMATION_SCHEMA or sys.types,
        /// e.g. "nvarchar" gives String and "money" gives Decimal. The match ignores case; an
        /// unknown name gives DataType.None.
        /// </summary>
        public static DataType GetTypeFromSqltype(string sqlType)
        {
            if (string.IsNullOrEmpty(sqlType))
                return DataType.None;

            switch (sqlType.Trim().ToLower())
            {
                case "char":
                case "nchar":
                case "varchar":
                case "nvarchar":
                case "text":
                case "ntext":
                case "xml":
                case "uniqueidentifier":
                case "sysname":
                    return DataType.String;
                case "date":
                case "datetime":
                case "datetime2":
                case "smalldatetime":
                case "datetimeoffset":
                    return DataType.Date;
                case "bit":
                    return DataType.Boolean;
                case "tinyint":
                case "smallint":
                case "int":
                case "bigint":
                    return DataType.Int;
                case "real":
                case "float":
                    return DataType.Double;
                case "decimal":
                case "numeric":
                case "money":
                case "smallmoney":
                    return DataType.Decimal;
                case "binary":
                case "varbinary":
                case "image":
                case "timestamp":
                case "rowversion":
                    return DataType.Binary;
                default:
                    return DataType.None;
            }
        }

        /// <summary>
        /// The comparison operator placed between a column and a single parameter, with spaces
        /// around it. In and Between need a list of parameters and cannot be written this way.
        /// </summary>
        public static string GetSqlOperator(Operator op)
        {
            switch (op)
            {
                case Operator.Equal:
                    return " = ";
                case Operator.NotEqual:
                    return " <> ";
                case Operator.Greater:
                    return " > ";
                case Operator.GreatEqual:
                    return " >= ";
                case Operator.Less:
                    return " < ";
                case Operator.LessEqual:
                    return " <= ";
                case Operator.Like:
                    return " like ";
                case Operator.NotLike:
                    return " not like ";
                default:
                    throw new NotSupportedException(op.ToString());
            }
        }

        /// <summary>
        /// True when the server, or the server named in a connection string, is an Azure SQL
        /// Database (host under database.windows.net).
        /// </summary>
        public static bool IsSqlAzureDB(this string serverOrConnectionString)
        {
            if (string.IsNullOrEmpty(serverOrConnectionString))
                return false;

            return serverOrConnectionString.ToLower().Contains(".database.windows.net");
        }

        /// <summary>
        /// A connection string may carry its password as "crypt_password=" in the form
        /// Base64Helper.Encrypt gives (see ConnectionStringHelper). That segment is replaced by a
        /// plain "password=" segment; any other string is returned as it is.
        /// </summary>
        public static string DecryptConnectionString(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return connectionString;

            int startIndex = connectionString.ToLower().IndexOf("crypt_password=");
            if (startIndex < 0)
                return connectionString;

            int valueIndex = startIndex + "crypt_password=".Length;
            int endIndex = connectionString.IndexOf(";", valueIndex);
            if (endIndex < 0)
                endIndex = connectionString.Length;

            string cryptedPassword = connectionString.Substring(valueIndex, endIndex - valueIndex);

            return connectionString.Substring(0, startIndex)
                   + "password=" + Base64Helper.Decrypt(cryptedPassword)
                   + connectionString.Substring(endIndex);
        }
    }
}
