/*
 * Lists a table's custom columns. It picks a database source, opens it, reads the table's schema
 * columns and returns each column whose name begins with "ncp" as a grid column row. The source is
 * the first entry of the DBSources parameter. When that parameter is empty or equal to "Tutte",
 * the source is the TemplateDBSource of the "ParametriEstro" entity data instead.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Configurator
{
    /// <summary>CustomColumns Entity data info provider</summary>
    public class CustomColumnsDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CustomColumns);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var result = this.Create<CustomColumns>();

            var dbsources = (string)Parameters["DBSources"].Value;
            var table = (string)Parameters["Table"].Value;

            string selectedDBSourceName;
            // For a list such as "Sales, Archive", only the first entry is used, trimmed to
            // "Sales".
            if (!string.IsNullOrEmpty(dbsources) && dbsources != "Tutte")
            {
                selectedDBSourceName = dbsources.Split(new char[] { ',' })[0].Trim();
            }
            else
            {
                //quì ho bisogno del primo dbsource
                var isMultiTenant = false;
                // Any tenant id other than 1 counts as multi-tenant when the parameters are
                // requested.
                if (UserContextCore.Current.IdTenant != 1)
                    isMultiTenant = true;
                var dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
                // The source name comes from the "ParametriEstro" entity data fetched through
                // AlbeTor with the IsMultiTenant flag.
                var parEstro = this.AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", dataParameters);
                selectedDBSourceName = parEstro.TemplateDBSource;
            }

            var selectedDBSource = AppConfig.GetDBSource(selectedDBSourceName, UserContextCore.Current.IdTenant);

            // connectionStringTemplate is the same object as selectedDBSource and supplies only
            // the database name.
            var connectionStringTemplate = selectedDBSource;

            var db = DataDBFactory.DBCreate(DataDBType.SqlServer, selectedDBSource.Server, connectionStringTemplate.DatabaseName, selectedDBSource.User, selectedDBSource.Password);
            var columns = db.GetSchemaColumns(table);

            foreach (DataColumn c in columns)
            {
                // The name is lowered before the prefix check, so "NCP_Note" and "ncpCode" match
                // but "CodeNcp" does not.
                if (c.ColumnName.ToLower().StartsWith("ncp"))
                {
                    // Every matching column gets the standard format, the requested table name and
                    // an empty view name.
                    result.Columns.Add(new SDPGridColumnRow()
                    {
                        FieldName = c.ColumnName,
                        ColumnFormatInfo = ControlFormatInfo.Standard,
                        Table = table,
                        ViewName = string.Empty
                    });
                }
            }
            result.IsValid = true;
            return result;
        }
    }
}
