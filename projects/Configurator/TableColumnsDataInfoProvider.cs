/*
 * Lists at most the first five columns of a table, giving each column's name and .NET type name.
 * The columns come from the schema of the tenant's template database source, which is named in the
 * tenant's AppConfig parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    /// <summary>TableColumn Entity data info provider</summary>
    public class TableColumnsDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(TableColumn);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            // A null TableName value throws at ToString.
            var tableName = Parameters["TableName"].Value.ToString();
            var resultItems = new List<TableColumn>();

            var result = AppConfig.GetParameter(UserContextCore.Current.IdTenant);
            var dbInfo = AppConfig.GetDBSource(result.TemplateDbSource, UserContextCore.Current.IdTenant);

            var db = DataDBFactory.DBCreate(DataDBType.SqlServer, dbInfo.Server, dbInfo.DatabaseName, dbInfo.User, dbInfo.Password);
            var dataColumns = db.GetSchemaColumns(tableName);
            // The loop caps the list at five and stops early for shorter tables; for example, a
            // three-column table yields three entries.
            for (int i = 0; i < 5; i++)
            {
                if (i > dataColumns.Count - 1)
                    break;
                var dataColumn = dataColumns[i];
                // DataType.ToString gives the full type name, such as "System.Int32".
                resultItems.Add(new TableColumn()
                {
                    ColumnName = dataColumn.ColumnName,
                    Type = dataColumn.DataType.ToString()
                });
            }
            return resultItems.ToArray();
        }

    }
}
