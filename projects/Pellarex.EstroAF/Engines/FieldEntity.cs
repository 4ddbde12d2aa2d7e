/*
 * Describes one table column and renders it as a SQL Server column definition.
 * ToSqlColumnDefinition builds the name, type, size suffix and nullability. The two constraint
 * methods look up the column's default in a master list by LTableName and LName and move any match
 * to a target list, so each default is emitted at most once across calls that share the same
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Engines
{
    class FieldEntity
    {
        public string Name { get; set; }
        public string TableName { get; set; }
        public string SqlType { get; set; }
        public int Size { get; set; }
        public bool IsNullable { get; set; }
        public string DefaultValue { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        public bool IsComputed { get; set; }
        public string ComputedDefinition { get; set; }

        public string LTableName { get; set; }
        public string LName { get; set; }

        /// <summary>
        /// Appends an inline DEFAULT constraint when masterDefaults holds an entry whose
        /// LColumnName and LTableName equal this column's LName and LTableName. If either list is
        /// null, the plain definition is returned. Only the first match is used; it is removed from
        /// masterDefaults and added to targetDefaults, so both lists change in place.
        /// </summary>
        public string ToSqlColumnDefinitionWithConstraint(List<DefaultValueEntity> masterDefaults, List<DefaultValueEntity> targetDefaults)
        {
            var r = new StringBuilder(this.ToSqlColumnDefinition());

            if (masterDefaults != null && targetDefaults != null)
            {
                var defVal = masterDefaults.FirstOrDefault(a => a.LColumnName == this.LName && a.LTableName == this.LTableName);

                if (defVal != null)
                {
                    r.AppendFormat(" CONSTRAINT [{0}] DEFAULT {1}", defVal.Name, defVal.Value);
                    targetDefaults.Add(defVal);
                    masterDefaults.Remove(defVal);
                }
            }

            return r.ToString();
        }

        public string ToSqlColumnDefinition()
        {
            var r = new StringBuilder();

            // Computed columns emit only the name and the AS expression, with no type and no NULL
            // or NOT NULL clause.
            if (this.IsComputed)
            {
                r.AppendFormat("[{0}] AS {1}", this.Name, this.ComputedDefinition);
            }
            else
            {
                if ((this.SqlType == "text") || (this.SqlType == "ntext") || (this.SqlType == "image"))
                {
                    r.AppendFormat("[{0}] {1}", this.Name, this.SqlType);
                }
                else
                {
                    r.AppendFormat("[{0}] {1}", this.Name, this.SqlType);

                    switch (SqlType)
                    {
                        case "nvarchar":
                        case "char":
                        case "varchar":
                        case "nchar":
                        case "binary":
                        case "varbinary":
                            // For these types Precision holds the length, and 0 means max:
                            // nvarchar with Precision 50 gives nvarchar(50), and with Precision 0
                            // gives nvarchar(max).
                            r.AppendFormat("({0})", this.Precision == 0 ? "max" : this.Precision.ToString());
                            break;
                        // Precision 18 and Scale 2, for example, give decimal(18,2).
                        case "numeric":
                        case "decimal":
                            r.AppendFormat("({0},{1})", this.Precision, this.Scale);
                            break;
                        // These types take Scale as the number of fractional-second digits, so
                        // Scale 7 gives datetime2(7).
                        case "datetimeoffset":
                        case "datetime2":
                        case "time":
                            r.AppendFormat("({0})", this.Scale);
                            break;
                        // These types take no suffix. Identity variants arrive inside SqlType,
                        // such as int identity, and are written as they stand.
                        case "uniqueidentifier":
                        case "money":
                        case "float":
                        case "int":
                        case "datetime":
                        case "bit":
                        case "tinyint":
                        case "smallint":
                        case "bigint":
                        case "sql_variant":
                        case "real":
                        case "smalldatetime":
                        case "timestamp":
                        case "date":
                        case "int identity":
                        case "bigint identity":
                        case "smallint identity":
                        case "sysname":
                        case "xml":
                            break;
                        default:
                            // The match is case-sensitive, so any other type string, including
                            // NVARCHAR in capitals, throws with the type as the message.
                            throw new NotSupportedException(this.SqlType);
                    }
                }

                // For example, Name Code, SqlType nvarchar, Precision 0 and IsNullable false yield
                // [Code] nvarchar(max) NOT NULL.
                if (this.IsNullable)
                {
                    r.Append(" NULL");
                }
                else
                {
                    r.Append(" NOT NULL");
                }
            }

            return r.ToString();
        }

        /// <summary>
        /// For a matching default, returns a fragment that begins with a space, of the form ADD
        /// CONSTRAINT [name] DEFAULT value FOR [column]. It moves the default from masterDefaults
        /// to targetDefaults just as ToSqlColumnDefinitionWithConstraint does. With no match, or
        /// with a null list, it returns an empty string.
        /// </summary>
        public string ToSqlAddConstraint(List<DefaultValueEntity> masterDefaults, List<DefaultValueEntity> targetDefaults)
        {
            if (masterDefaults != null && targetDefaults != null)
            {
                var defVal = masterDefaults.FirstOrDefault(a => a.LColumnName == this.LName && a.LTableName == this.LTableName);

                if (defVal != null)
                {
                    targetDefaults.Add(defVal);
                    masterDefaults.Remove(defVal);
                    return string.Format(" ADD CONSTRAINT [{0}] DEFAULT {1} FOR [{2}]",
                        defVal.Name,
                        defVal.Value,
                        this.Name);
                }
            }

            return string.Empty;
        }
    }
}
