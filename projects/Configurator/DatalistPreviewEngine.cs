/*
 * Previews the rows that a configured SQL query returns against a chosen database, so the query
 * and its results can be checked. Read loads the main query and an optional detail query into the
 * entity and always sets the mode to the main query. CheckEntity rejects a missing database
 * choice. The Verify action then runs either the main query, or one row of the main query whose
 * column values become parameters for the detail query. Both queries are capped at 30 rows by
 * inserting TOP into their SELECT clauses, and the outcome is returned as a DataTable named
 * Results.
 */
using System;
using System.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using System.Data;
using System.Text.RegularExpressions;
using Pellarex.Engines;

namespace Configurator
{
    public class DatalistPreviewEngine : ModalEngineBase
    {
        private DatalistPreviewEngine(string itemName) : base(itemName) { }
        private DatalistPreviewEntity Entity
        {
            get { return (DatalistPreviewEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            Entity.Sql = param.Parameters["Sql"].Value.ToString();
            // SqlDetail is optional. Convert.ToString turns a null value into an empty string,
            // which Action treats as having no detail query.
            if (param.Parameters.Contains("SqlDetail"))
            {
                string sqlDetail = Convert.ToString(param.Parameters["SqlDetail"].Value);
                Entity.SqlDetail = sqlDetail;
            }
            // Every read resets the mode to running the main query, whatever value the entity held
            // before.
            Entity.VerifySQL = VerifySQLType.Sql;

            return mEntity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
            if(string.IsNullOrWhiteSpace(Entity.SelectedDBSource))
            {
                messageList.Add(new MessageItem("Impossibile effettuare la verifica, scegliere un database", -1, MessageType.Error));
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            if (actionName == "Verify")
            {
                DatabaseInfo dbInfo = AppConfig.GetDBSource(Entity.SelectedDBSource, Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant);
                DataDB db = DataDBFactory.DBCreate(dbInfo);
                DataTable queryResult = new DataTable()
                {
                    TableName = "Results"
                };
                string sql = string.Empty;
                string sqlDetail = string.Empty;
                // A query that already contains "select top " anywhere, compared in lower case,
                // runs unchanged. Otherwise TOP 30 is inserted after every SELECT, or after SELECT
                // DISTINCT, including those in subqueries: "Select distinct a from t" becomes
                // "select distinct top 30 a from t".
                if(!Entity.Sql.ToLower().Contains("select top "))
                {
                    sql = Regex.Replace(Entity.Sql, "select (distinct )?", "select ${1}top 30 ", RegexOptions.IgnoreCase);
                }
                else
                {
                    sql = Entity.Sql;
                }

                if(!string.IsNullOrWhiteSpace(Entity.SqlDetail))
                {
                    if (!Entity.SqlDetail.ToLower().Contains("select top "))
                    {
                        sqlDetail = Regex.Replace(Entity.SqlDetail, "select (distinct )?", "select ${1}top 30 ", RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        sqlDetail = Entity.SqlDetail;
                    }
                }

                DataParameters queryDetailParams = new DataParameters();

                switch (Entity.VerifySQL)
                {
                    case VerifySQLType.Sql:
                        db.ExecuteRead(queryResult, sql);
                        break;
                    case VerifySQLType.SqlDetail:
                        DataTable tableCheck = new DataTable();
                        // The main query is cut to one row. Each of its columns becomes a
                        // parameter named after the column, so a column IdOrder holding 42 is
                        // passed as @IdOrder = 42. DBNull values are replaced by the default value
                        // for the mapped type.
                        db.ExecuteRead(tableCheck, Regex.Replace(Entity.Sql, "select (distinct )?", "select ${1}top 1 "));
                        if(tableCheck.Rows.Count > 0)
                        {
                            for (int i = 0; i < tableCheck.Columns.Count; i++)
                            {
                                DataColumn column = tableCheck.Columns[i];
                                string fieldName = string.Format("@{0}", column.ColumnName);
                                DataType fieldType = GetColumnDataType(column);
                                queryDetailParams.Add(new DataParameter(fieldName, fieldType, tableCheck.Rows[0][column] == DBNull.Value ? DBHelper.GetDefaultValue(fieldType) : tableCheck.Rows[0][column]));
                            }
                            db.ExecuteRead(queryResult, sqlDetail, queryDetailParams);
                        }
                        else
                        {
                            // Without a row there are no parameter values, so the detail query is
                            // skipped and an empty Results table is returned along with the error.
                            result.MessageList.Add(new MessageItem("La query SQL della notifica non ha restituito la riga necessaria per la SQL di dettaglio", -1, MessageType.Error));
                        }
                        break;
                    default:
                        break;
                }

                result.Data.Add("ResultTable", queryResult);
            }
            else
            {
                // Verify is the only action this engine handles.
                throw new NotImplementedException();
            }

            return result;
        }

        /// <summary>
        /// Maps the column's CLR type to the data layer's DataType, which is used to type the
        /// detail query parameter.
        /// </summary>
        private DataType GetColumnDataType(DataColumn column)
        {
            return DBHelper.GetDbColumnType(column.DataType);
        }
    }
}
