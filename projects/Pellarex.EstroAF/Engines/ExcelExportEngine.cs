/*
 * Exports database query results, paged data sources or in-memory collections to .xlsx files in a
 * temporary location, using EPPlus. Column definitions arrive as XML and are parsed into a
 * ColumnDetail list. That list decides which columns are kept, their order, their enum-to-text
 * mapping, their number formats and their header captions. Data is read into a DataTable, with the
 * SQL rewritten for a TOP of one row more than the limit, the caller's filters and an ORDER BY, or
 * it is taken from a typed collection. GetExcelExportOptions picks the layout (titled standard
 * sheet, bare data, or a copied template file) and reserves the temp file. That options object is
 * then changed by the build and fill methods, so each export must use its own instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Pellarex.EstroAF.Core;
using System.Text.RegularExpressions;
using OfficeOpenXml.Table;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Stateless apart from its constants, so one instance can serve several exports; every result
    /// file is a fresh temp path returned in ExcelExportResult.FileName.
    /// </summary>
    public class ExcelExportEngine
    {
        /// <summary>
        /// Template names matched case-insensitively by GetExcelExportOptions; any other non-empty
        /// template name is treated as the path of an .xlsx file to copy.
        /// </summary>
        public const string STANDARD_TEMPLATE = "EXCEL|STANDARD";
        public const string ONLY_DATA = "EXCEL|ONLYDATA";
        /// <summary>
        /// Row 1 is left for the merged title written by DefineWorksheetHeader, so the header row
        /// is 2 and data starts at row 3.
        /// </summary>
        const int XLROW_TABLEORIGIN = 2;
        const int XLROW_TABLEDATA = 3;

        /// <summary>
        /// Matches case-insensitively and returns the first detail whose Name fits, or null when
        /// none does; callers use null to mean that a column or property is not part of the export.
        /// </summary>
        public ColumnDetail FilterColumnDetail(string propertyName, List<ColumnDetail> columnDetails)
        {
            return columnDetails.FirstOrDefault(a => a.Name.ToLower() == propertyName.ToLower());
        }
        /// <summary>
        /// Same as the overload with an explicit ordering, passing an empty orderby so the default
        /// ordering rules apply.
        /// </summary>
        public ExcelExportResult CreatePackage(string title, string sql, string primaryKey, string columnDefinitions,
            DataParameters filters, Dictionary<string, List<EnumEntry>> enumDefinitions, int maxRowNumber
            ,string excelTemplateName)
        {
            return CreatePackage(title, sql, primaryKey, string.Empty, columnDefinitions, filters, enumDefinitions, maxRowNumber, excelTemplateName);
        }
           
        /// <summary>
        /// Rewrites the given SELECT with SqlSelectHelper before running it. It adds the row limit,
        /// the filters ANDed to any existing WHERE, and an ordering, in this priority: the user's
        /// #USER_ORDERBY# parameter, then orderby, then primaryKey when the SQL has no ORDER BY.
        /// </summary>
        public ExcelExportResult CreatePackage(string title, string sql, string primaryKey, string orderby, string columnDefinitions,
                    DataParameters filters, Dictionary<string, List<EnumEntry>> enumDefinitions, int maxRowNumber
                    , string excelTemplateName)
        {
            List<ColumnDetail> columnDetails = this.LoadColumnDefinitionsInfo(columnDefinitions, enumDefinitions);
            DataTable dt = new DataTable();
            DataDB dataDB = DataDBFactory.DBCreate();
            SqlSelectHelper sqlSelect = new SqlSelectHelper(sql);
            if (maxRowNumber > 0)
            {
                // Asks for one row more than the limit, so the extra row can reveal that more data
                // exists; with maxRowNumber 500, TOP 501 is requested.
                sqlSelect.Top = (1+maxRowNumber).ToString();
            }    
            if (filters != null && filters.Count > 0)
            {
                foreach (DataParameter parameter in filters)
                {
                    // Filter field names may be select aliases; they are mapped back to the
                    // underlying field names before the WHERE text is built.
                    parameter.FieldName = sqlSelect.GetFieldNameFromAlias(parameter.FieldName);
                }
                if (string.IsNullOrEmpty(sqlSelect.Where))
                {
                    sqlSelect.Where = DataParametersConverter.ToDbWhereStatement(filters);
                }
                else
                {
                    string filter = DataParametersConverter.ToDbWhereStatement(filters);
                    if (!string.IsNullOrEmpty(filter))
                    {
                        // Both conditions are parenthesised so an OR inside either one cannot bind
                        // across the AND; for example "a=1 OR b=2" plus "c=3" becomes "(a=1 OR
                        // b=2) AND (c=3)".
                        sqlSelect.Where = "(" + sqlSelect.Where + ") AND (" + filter + ")";
                    }
                }
            }
            if (filters != null)
            {
                var orderbyParameter = filters.OfType<DataParameter>().FirstOrDefault(a => a.Name == "#USER_ORDERBY#");
                // The user ordering is used only when it passes IsSafeOrderBy. Otherwise control
                // falls to the orderby argument or the primary-key default, exactly as when no
                // such parameter exists.
                if (orderbyParameter != null && orderbyParameter.Value != null && IsSafeOrderBy(Convert.ToString(orderbyParameter.Value)))
                {
                    sqlSelect.OrderBy = Convert.ToString(orderbyParameter.Value);
                    var userOrderCriteriaParameter = filters.OfType<DataParameter>().FirstOrDefault(a => a.Name == "#USER_ORDERBY_CRITERIA#");
                    if (userOrderCriteriaParameter != null && userOrderCriteriaParameter.Value != null)
                    {
                        // The criteria value is read as a boolean: true appends ASC and false
                        // appends DESC, so "Name" with true becomes "Name ASC".
                        sqlSelect.OrderBy = $"{sqlSelect.OrderBy} {(Convert.ToBoolean(userOrderCriteriaParameter.Value) ? "ASC" : "DESC")}";
                    }
                }
                else if (string.IsNullOrEmpty(orderby))
                {
                    // The raw SQL is checked for an existing ORDER BY so the primary-key default
                    // does not add a second one.
                    if (!sql.ToLower().Contains("order by"))
                        sqlSelect.OrderBy = primaryKey;
                }
                else
                {
                    sqlSelect.OrderBy = orderby;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(orderby))
                {
                    if (!sql.ToLower().Contains("order by"))
                        sqlSelect.OrderBy = primaryKey;
                }
                else
                {
                    sqlSelect.OrderBy = orderby;
                }
            }
            sql = sqlSelect.Sql;

            // The filter collection is passed again as the command's parameters, which the WHERE
            // text produced by DataParametersConverter refers to.
            dataDB.ExecuteRead(dt, sql, filters);

            // A read that yields no columns produces a result with no FileName and
            // MoreRowsToExport false.
            if (dt.Columns.Count <= 0)
                return new ExcelExportResult();

            // check more rows
            ExcelExportResult result = new ExcelExportResult();
            if (maxRowNumber > 0 && dt.Rows.Count > maxRowNumber)
            {
                // Because the query was limited to maxRowNumber + 1 rows, removing the single last
                // row brings the table back to the limit.
                dt.Rows.RemoveAt(dt.Rows.Count - 1);
                result.MoreRowsToExport = true;
            }


            var exportOption = GetExcelExportOptions(title, columnDetails, excelTemplateName);
            // Template files go through DataQueryFillTemplateFromDataTable; the standard and
            // data-only layouts are built by BuildExcelFromDataTable. An empty title becomes
            // "Dati" in both.
            if (exportOption.UseExcelTemplate)
                result.FileName = DataQueryFillTemplateFromDataTable(dt, string.IsNullOrEmpty(title) ? "Dati" : title, columnDetails, excelTemplateName, exportOption);
            else
                result.FileName = BuildExcelFromDataTable(dt, string.IsNullOrEmpty(title) ? "Dati" : title, columnDetails, excelTemplateName, exportOption);
            return result;
        }
        

        /// <summary>
        /// Exports an in-memory list. Rows beyond maxRowNumber are dropped, with MoreRowsToExport
        /// computed from the full count: with a limit of 100 and 150 items, 100 rows are written
        /// and the flag is true.
        /// </summary>
        public ExcelExportResult CreatePackage(string title, IList collection, string columnDefinitions, Dictionary<string, List<EnumEntry>> enumDefinitions, string excelTemplateName,
            DataParameters filters = null, int maxRowNumber = 0)
        {
            List<ColumnDetail> columnDetails = this.LoadColumnDefinitionsInfo(columnDefinitions, enumDefinitions);
            Type rowType = TypeHelper.GetRowType(collection);
            ExcelExportResult result = new ExcelExportResult { MoreRowsToExport = maxRowNumber > 0 ? collection.Count > maxRowNumber : false };
            IList list = collection;
            if (maxRowNumber > 0)
            {
                // Prendo il max numero di righe configurato
                list = collection.OfType<object>().Take(maxRowNumber).ToList();
            }
            // The row type's assembly-qualified name lets the reflection helper call the generic
            // Create<T> for the list's real element type.
            result.FileName = BuildExcelFromCollection(rowType.AssemblyQualifiedName, list, title, columnDetails, excelTemplateName);

            return result;
        }

        /// <summary>
        /// Exports an IPagedData source. A TempTable is read as a plain table; any other source
        /// must be a PagedData, or the cast below throws. Its SQL comes from a custom source, from
        /// the engine SQL configuration, or from the whole table.
        /// </summary>
        public ExcelExportResult CreatePackage(string title, IPagedData pagedData, string columnDefinitions, Dictionary<string, List<EnumEntry>> enumDefinitions, 
            int maxRowNumber, string excelTemplateName, DataParameters filters)
        {
            List<ColumnDetail> columnDetails = LoadColumnDefinitionsInfo(columnDefinitions, enumDefinitions);

            DataTable dt = new DataTable();
            DataDB dataDB = DataDBFactory.DBCreate();

            string sql = string.Empty;

            // For each item property that carries a ColumnAttribute and matches a column detail,
            // the detail is renamed to the attribute's Name, or to the property name when that is
            // empty. The details then match the DataTable's column names instead of the property
            // names.
            foreach (PropertyInfo pi in pagedData.ListItemType.GetProperties())
            {
                object[] a = pi.GetCustomAttributes(typeof(ColumnAttribute), true);

                ColumnDetail detail = FilterColumnDetail(pi.Name, columnDetails);
                if (detail != null && a != null && a.Count() != 0)
                {
                    ColumnAttribute ca = a[0] as ColumnAttribute;
                    if (string.IsNullOrEmpty(ca.Name))
                        detail.Name = pi.Name;
                    else
                        detail.Name = ca.Name;
                }
            }

            ExcelExportResult result = new ExcelExportResult();

            if (pagedData is TempTable)
            {
                var realPagedData = pagedData;
                // The temporary table is read whole, keeping the paged data's own ordering when it
                // has one.
                sql = string.Format("select * from {0}", realPagedData.TableName);
                if (!string.IsNullOrEmpty(realPagedData.OrderBy))
                    sql += string.Format(" order by {0}", realPagedData.OrderBy);
                
                var sqlSelect = new SqlSelectHelper(sql);
                if (maxRowNumber > 0)
                {
                    sqlSelect.Top = (1 + maxRowNumber).ToString();
                }
                if (filters != null && filters.Count > 0)
                {
                    if (pagedData.Filters != null && pagedData.Filters.Count > 0)
                    {
                        // The paged data's own filters are merged into the caller's filters so one
                        // WHERE statement and one parameter set cover both.
                        filters.Merge(pagedData.Filters);
                    }
                    if (string.IsNullOrEmpty(sqlSelect.Where))
                    {
                        sqlSelect.Where = DataParametersConverter.ToDbWhereStatement(filters);
                    }
                    else
                    {
                        sqlSelect.Where = "(" + sqlSelect.Where + ") AND (" + DataParametersConverter.ToDbWhereStatement(filters) + ")";
                    }

                    dataDB.ExecuteRead(dt, sqlSelect.Sql, filters);
                }
                else
                {
                    dataDB.ExecuteRead(dt, sqlSelect.Sql);
                }

            }
            else
            {
                sql = null;
                var realPagedData = (PagedData)pagedData;
                if (string.IsNullOrEmpty(pagedData.CustomSource))
                {
                    // The SQL is looked up in the configuration by the paged data's Name; when the
                    // configuration has an ordering and the SQL has none, it is appended.
                    EngineSqlConfig engineSqlConfig = AppConfigEngine.GetEngineSqlConfig(realPagedData.Name);
                    if (engineSqlConfig != null)
                    {
                        sql = engineSqlConfig.Sql;
                        string orderBy = engineSqlConfig.OrderBy;
                        if (!string.IsNullOrEmpty(orderBy) && !sql.ToLower().Contains("order by"))
                            sql += string.Format(" order by {0}", orderBy);
                    }
                }
                else
                {
                    sql = realPagedData.GetCustomSource();
                }
                // An empty SQL here means neither a custom source nor a configuration entry
                // supplied one.
                if (!string.IsNullOrEmpty(sql))
                {
                    SqlSelectHelper sqlSelect = new SqlSelectHelper(sql);
                    if (maxRowNumber > 0)
                    {
                        sqlSelect.Top = (1 + maxRowNumber).ToString();
                    }
                    if (filters != null && filters.Count > 0)
                    {
                        if (pagedData.Filters != null && pagedData.Filters.Count > 0)
                        {
                            filters.Merge(pagedData.Filters);
                        }
                        if (string.IsNullOrEmpty(sqlSelect.Where))
                        {
                            sqlSelect.Where = DataParametersConverter.ToDbWhereStatement(filters);
                        }
                        else
                        {
                            sqlSelect.Where = "(" + sqlSelect.Where + ") AND (" + DataParametersConverter.ToDbWhereStatement(filters) + ")";
                        }

                        dataDB.ExecuteRead(dt, sqlSelect.Sql, filters);
                    }
                    else
                    {
                        // Without caller filters, the paged data's own filters are used alone,
                        // both for the WHERE text and as the command parameters.
                        if (pagedData.Filters != null && pagedData.Filters.Count > 0)
                        {
                            string filter = DataParametersConverter.ToDbWhereStatement(pagedData.Filters);
                            if (!string.IsNullOrEmpty(filter))
                            {
                                if (string.IsNullOrEmpty(sqlSelect.Where))
                                {
                                    sqlSelect.Where = filter;
                                }
                                else
                                {
                                    sqlSelect.Where = "(" + sqlSelect.Where + ") AND (" + filter + ")";
                                }
                            }
                        }
                        dataDB.ExecuteRead(dt, sqlSelect.Sql, pagedData.Filters);
                    }
                }
                else
                {
                    // Without any SQL the whole table is read with no filters.
                    sql = string.Format("select * from {0}", realPagedData.TableName);
                    SqlSelectHelper sqlSelect = new SqlSelectHelper(sql);
                    if (maxRowNumber > 0)
                    {
                        sqlSelect.Top = (1 + maxRowNumber).ToString();
                    }
                    dataDB.ExecuteRead(dt, sqlSelect.Sql);
                }
            }

            // check more rows
            if (maxRowNumber > 0 && dt.Rows.Count > maxRowNumber)
            {
                dt.Rows.RemoveAt(dt.Rows.Count - 1);
                result.MoreRowsToExport = true;
            }

            var exportOption = GetExcelExportOptions(title, columnDetails, excelTemplateName);
            // The template-fill path is not used here; BuildExcelFromDataTable still writes into a
            // template's sheet when the options select a template.
            result.FileName = BuildExcelFromDataTable(dt, string.IsNullOrEmpty(title) ? "Dati" : title, columnDetails, excelTemplateName, exportOption);
            return result;
        }

        /// <summary>
        /// Exports a DataTable the caller has already filled; no SQL is run, so the row limit
        /// applies only through the trimming below.
        /// </summary>
        public ExcelExportResult CreatePackageExcelDataQuery(string title, DataTable dt, string columnDefinitions, Dictionary<string, List<EnumEntry>> enumDefinitions,
                    int maxRowNumber, string excelTemplateName)
        {
            List<ColumnDetail> columnDetails = this.LoadColumnDefinitionsInfo(columnDefinitions, enumDefinitions);

            if (dt.Columns.Count <= 0)
                return new ExcelExportResult();

            // check more rows
            ExcelExportResult result = new ExcelExportResult();
            // This threshold fires only when the table exceeds maxRowNumber rows. With 500 and a
            // 501-row table, one row is removed, 500 are written and MoreRowsToExport is set.
            if (maxRowNumber > 0 && dt.Rows.Count > maxRowNumber)
            {
                dt.Rows.RemoveAt(dt.Rows.Count - 1);
                result.MoreRowsToExport = true;
            }

            var exportOption = GetExcelExportOptions(title, columnDetails, excelTemplateName);
            // The standard layout here gets no title row, so header and data move up one row.
            // Header row 2 becomes 1, data row 3 becomes 2, and the start address becomes "A1".
            if (exportOption.CreateHeader)
            {
                exportOption.TableHeaderRow = exportOption.TableHeaderRow - 1;
                exportOption.TableDataRowStart = exportOption.TableDataRowStart - 1;
                exportOption.DataStartAddress = "A" + exportOption.TableHeaderRow.ToString();
            }
            if (exportOption.UseExcelTemplate)
                result.FileName = ExcelDataQueryFillTemplateFromDataTable(dt, string.IsNullOrEmpty(title) ? "Dati" : title, columnDetails, excelTemplateName, exportOption);
            else
                result.FileName = BuildExcelFromDataTableWhitoutFormat(dt, string.IsNullOrEmpty(title) ? "Dati" : title, columnDetails, excelTemplateName, exportOption);
            return result;
        }

        #region Private block

        /// <summary>
        /// Per-export layout settings. Row and column numbers are 1-based worksheet positions; 0
        /// for TableHeaderRow means no header row. The build and fill methods overwrite several
        /// fields as they go.
        /// </summary>
        internal class ExcelExportOptions
        {
            public int TableHeaderRow { get; set; }
            public int TableDataRowStart { get; set; }
            public int TableDataColStart { get; set; }
            public string DataStartAddress { get; set; }

            /// <summary>
            /// True only for the standard template name; it switches on the title row, the header
            /// row and number formats.
            /// </summary>
            public bool CreateHeader { get; set; }
            public bool UseExcelTemplate { get; set; }
            /// <summary>
            /// Path of the .xlsx being built; for a template it already holds a copy of the
            /// template file.
            /// </summary>
            public string TempFile { get; set; }

            public string Title { get; set; }

            public List<ColumnDetail> ColumnDetails { get; set; }
        }

        /// <summary>
        /// Accepts only letters, digits, underscores, dots, square brackets, whitespace and commas,
        /// so "Name DESC, [Id]" passes and "Name;" does not. Null is rejected and an empty string
        /// passes.
        /// </summary>
        static bool IsSafeOrderBy(string orderBy)
        {
            return orderBy != null && Regex.IsMatch(orderBy, @"^[\w\.\[\]\s,]*$");
        }

        /// <summary>
        /// Derives the layout from the template name. STANDARD gives header row 2, data row 3 and
        /// address A2. Null, empty or ONLY_DATA give no header, data row 1 and address A1. Any
        /// other name selects a template with the same rows, and that file is copied to the temp
        /// path.
        /// </summary>
        ExcelExportOptions GetExcelExportOptions(string title, List<ColumnDetail> columnDetails, string excelTemplateName)
        {
            var result = new ExcelExportOptions
            {
                Title = string.IsNullOrEmpty(title) ? "Dati" : title,
                TableHeaderRow = XLROW_TABLEORIGIN,
                TableDataRowStart = XLROW_TABLEDATA,
                TableDataColStart = 1,
                CreateHeader = (excelTemplateName ?? string.Empty).ToUpper() == STANDARD_TEMPLATE,
                UseExcelTemplate = false
            };


            if (!result.CreateHeader)
            {
                // Templates apply only when the standard header is off, so CreateHeader and
                // UseExcelTemplate are never both true here.
                result.UseExcelTemplate = !string.IsNullOrEmpty(excelTemplateName) && (excelTemplateName ?? string.Empty).ToUpper() != ONLY_DATA;
                result.TableHeaderRow = 0;
                result.TableDataRowStart = 1;
            }

            if (result.CreateHeader)
            {
                // With a header, data loading starts at the header row so the loaded column names
                // fill that row.
                result.DataStartAddress = "A" + result.TableHeaderRow.ToString();
            }
            else
            {
                result.DataStartAddress = "A" + result.TableDataRowStart.ToString();
            }

            // A temp name is reserved for every export; only the template case copies a file into
            // it, and the other cases let EPPlus create the file on save.
            string tmpFile = TempFileHelper.GetTempFileName(".xlsx");
            if (result.UseExcelTemplate)
            {
                try
                {
                    File.Copy(excelTemplateName, tmpFile);
                    // The copied template may carry a read-only attribute from its source, which
                    // would stop the package from being saved over it.
                    SetupHelper.RemoveReadOnlyAttribute(tmpFile);
                }
                catch (System.Exception ex)
                {
                    System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                    strBuilder.AppendLine($"tmpFile: {tmpFile}");
                    strBuilder.AppendLine($"excelTemplateName: {excelTemplateName}");
                    // Both paths are attached to the exception as debug data before it is rethrown
                    // unchanged.
                    ex.AddDebugData(strBuilder.ToString());
                    throw;
                }
            }   

            result.TempFile = tmpFile;

            result.ColumnDetails = columnDetails;

            return result;
        }

        /// <summary>
        /// For a template, the data sheet is the one named "Dati", or else the sheet at index 1; a
        /// workbook with neither throws. For other layouts, a new sheet named after the title is
        /// added.
        /// </summary>
        ExcelWorksheet GetWorkSheetFromTemplate(ExcelExportOptions options, ExcelPackage pck, string title)
        {
            ExcelWorksheet wsData = null;

            if (options.UseExcelTemplate)
            {
                wsData = pck.Workbook.Worksheets["Dati"] ?? (pck.Workbook.Worksheets.Count > 0 ? pck.Workbook.Worksheets[1] : null);
                if (wsData == null)
                    throw new Exception(new TextItem("Nel template di esportazione excel è necessario avere un foglio di lavoro con nome Dati o almeno un foglio di lavoro", -1).Text);
                int i = 1;
                if (wsData.Dimension != null)
                    i = wsData.Dimension.End.Row + 1;
                int n = 1;
                options.DataStartAddress = wsData.Cells[i, n].Address;
                options.TableDataRowStart = i;
                options.TableDataColStart = n;
            }
            else
            {
                wsData = pck.Workbook.Worksheets.Add(title);
            }
            return wsData;
        }

        /// <summary>
        /// Fills a copied template with a query result, forcing the data to start at A3 with row 2
        /// as the header row. Any existing "TableResult" table is removed, and column formats are
        /// applied without adding a title or a new table.
        /// </summary>
        string DataQueryFillTemplateFromDataTable(DataTable dt, string title, List<ColumnDetail> columnDetails, string excelTemplateName, ExcelExportOptions options)
        {
            ApplyColumnDefinitionToDatatable(dt, columnDetails, options);

            using (ExcelPackage pck = new ExcelPackage(new FileInfo(options.TempFile)))
            {
                ExcelWorksheet wsData = GetWorkSheetFromTemplate(options, pck, title);

                options.DataStartAddress = "A3";
                options.TableHeaderRow = XLROW_TABLEORIGIN;

                // In template mode CreateHeader is false, so only the values are written and the
                // column names are not.
                ExcelRangeBase dataRange = wsData.Cells[options.DataStartAddress].LoadFromDataTable(
                                dt, options.CreateHeader);

                Dictionary<string, Type> columnTypeMap = new Dictionary<string, Type>();
                foreach (DataColumn dataColumn in dt.Columns)
                {
                    columnTypeMap.Add(dataColumn.ColumnName, dataColumn.DataType);
                }

                //DEVE CANCELLARE SEMPRE LA TABELLA QUANDO VIENE CREATO UN EXCEL DA UN TEMPLATE

                var existsTableResult = wsData.Tables["TableResult"];
                if (existsTableResult != null)
                {
                    // Passing false removes only the table definition and leaves its cells in
                    // place.
                    wsData.Tables.Delete(existsTableResult, false);
                }

                // Set to true so SetColumnFormat also applies number formats; SetColumnFormat
                // finds each column by its exact name in header row 2 of the template sheet.
                options.CreateHeader = true;

                foreach (var entry in columnTypeMap)
                {
                    SetColumnFormat(wsData, dataRange, entry.Key, entry.Value, options);
                }

                dataRange.AutoFitColumns();

                pck.Save();
            }

            return options.TempFile;
        }

        /// <summary>
        /// Same steps as DataQueryFillTemplateFromDataTable, except that data starts at A2.
        /// </summary>
        string ExcelDataQueryFillTemplateFromDataTable(DataTable dt, string title, List<ColumnDetail> columnDetails, string excelTemplateName, ExcelExportOptions options)
        {
            ApplyColumnDefinitionToDatatable(dt, columnDetails, options);

            using (ExcelPackage pck = new ExcelPackage(new FileInfo(options.TempFile)))
            {
                ExcelWorksheet wsData = GetWorkSheetFromTemplate(options, pck, title);

                options.DataStartAddress = "A2";
                options.TableHeaderRow = XLROW_TABLEORIGIN;

                ExcelRangeBase dataRange = wsData.Cells[options.DataStartAddress].LoadFromDataTable(
                                dt, options.CreateHeader);

                Dictionary<string, Type> columnTypeMap = new Dictionary<string, Type>();
                foreach (DataColumn dataColumn in dt.Columns)
                {
                    columnTypeMap.Add(dataColumn.ColumnName, dataColumn.DataType);
                }

                //DEVE CANCELLARE SEMPRE LA TABELLA QUANDO VIENE CREATO UN EXCEL DA UN TEMPLATE

                var existsTableResult = wsData.Tables["TableResult"];
                if (existsTableResult != null)
                {
                    wsData.Tables.Delete(existsTableResult, false);
                }

                options.CreateHeader = true;

                foreach (var entry in columnTypeMap)
                {
                    SetColumnFormat(wsData, dataRange, entry.Key, entry.Value, options);
                }

                dataRange.AutoFitColumns();

                pck.Save();
            }

            return options.TempFile;
        }

        /// <summary>
        /// Builds a standard or data-only sheet, or writes into a template sheet, from a DataTable.
        /// It prunes and orders the columns, loads the data with column names when a header is
        /// wanted, formats the header, wraps the block in a "TableResult" table, and saves to the
        /// temp file.
        /// </summary>
        string BuildExcelFromDataTable(DataTable dt, string title, List<ColumnDetail> columnDetails, string excelTemplateName, ExcelExportOptions options)
        {
            ApplyColumnDefinitionToDatatable(dt, columnDetails, options);

            using (ExcelPackage pck = new ExcelPackage(new FileInfo(options.TempFile)))
            {
                ExcelWorksheet wsData = GetWorkSheetFromTemplate(options, pck, title);
                
                ExcelRangeBase dataRange = wsData.Cells[options.DataStartAddress].LoadFromDataTable(
                                dt, options.CreateHeader);

                if (options.CreateHeader)
                {
                    Dictionary<string, Type> columnTypeMap = new Dictionary<string, Type>();
                    foreach (DataColumn dataColumn in dt.Columns)
                    {
                        columnTypeMap.Add(dataColumn.ColumnName, dataColumn.DataType);
                    }

                    DefineWorksheetHeader(options, columnTypeMap, wsData, dataRange);

                }
                // The table spans from the header row, or the first data row without a header, to
                // the loaded block's last cell; in the standard layout, 10 rows over 4 columns
                // give A2:D12.
                var range1 = wsData.Cells[options.CreateHeader ? options.TableHeaderRow : options.TableDataRowStart, options.TableDataColStart, dataRange.End.Row, dataRange.End.Column];

                SetExcelTable(options, wsData, range1);

                dataRange.AutoFitColumns();

                pck.Save();
            }

            return options.TempFile;
        }

        /// <summary>
        /// Same as BuildExcelFromDataTable, but with no title row, a table without style, and
        /// filter buttons turned off.
        /// </summary>
        string BuildExcelFromDataTableWhitoutFormat(DataTable dt, string title
                    , List<ColumnDetail> columnDetails, string excelTemplateName
                    , ExcelExportOptions options)
        {
            ApplyColumnDefinitionToDatatable(dt, columnDetails, options);

            using (ExcelPackage pck = new ExcelPackage(new FileInfo(options.TempFile)))
            {
                ExcelWorksheet wsData = GetWorkSheetFromTemplate(options, pck, title);
                ExcelRangeBase dataRange = wsData.Cells[options.DataStartAddress].LoadFromDataTable(
                                dt, options.CreateHeader);

                if (options.CreateHeader)
                {
                    Dictionary<string, Type> columnTypeMap = new Dictionary<string, Type>();
                    foreach (DataColumn dataColumn in dt.Columns)
                    {
                        columnTypeMap.Add(dataColumn.ColumnName, dataColumn.DataType);
                    }

                    DefineWorksheetHeaderWhitoutFormat(options, columnTypeMap, wsData, dataRange);

                }
                var range1 = wsData.Cells[options.CreateHeader ? options.TableHeaderRow : options.TableDataRowStart, options.TableDataColStart, dataRange.End.Row, dataRange.End.Column];

                SetExcelTableTableStylesNone(options, wsData, range1);

                dataRange.AutoFitColumns();

                pck.Save();
            }

            return options.TempFile;
        }

        /// <summary>
        /// Rimuove dal datatable le colonne non definite nel filtro ed applica l'ordine indicato
        /// </summary>
        void ApplyColumnDefinitionToDatatable(DataTable dt, List<ColumnDetail> columnDetails, ExcelExportOptions options)
        {
            // The checks use the columnDetails argument, but the work reads options.ColumnDetails;
            // GetExcelExportOptions sets them to the same list. With no details, every column is
            // kept in its original order.
            if (columnDetails != null && columnDetails.Count > 0)
            {
                // Names are collected first and removed afterwards because removing from
                // dt.Columns while enumerating it would break the enumeration.
                List<string> removeColumns = new List<string>();
                foreach (DataColumn dataColumn in dt.Columns)
                {
                    if (FilterColumnDetail(dataColumn.ColumnName, options.ColumnDetails) == null)
                    {
                        removeColumns.Add(dataColumn.ColumnName);
                    }
                }
                foreach (var removeColumn in removeColumns)
                {
                    dt.Columns.Remove(removeColumn);
                }

                // columnIndex advances only for details present in the table. Details [B, A, X]
                // over columns [A, B, C] remove C, then move B to position 0, leave A at 1 and
                // skip X.
                int columnIndex = 0;
                foreach (var columnDetail in options.ColumnDetails)
                {
                    if (dt.Columns.Contains(columnDetail.Name))
                    {
                        int index = dt.Columns.IndexOf(columnDetail.Name);
                        if (index != -1 && index != columnIndex)
                        {
                            dt.Columns[columnDetail.Name].SetOrdinal(columnIndex);
                        }
                        columnIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the sheet from typed objects. With column details, it writes one array per row in
        /// detail order, preceded by a header array of detail names when the standard layout is on.
        /// Without details, EPPlus writes every public property with its name as a header.
        /// </summary>
        string BuildExcelFromCollection<T>(List<T> collection, string title
                    , List<ColumnDetail> columnDetails, string excelTemplateName)
        {
            ExcelExportOptions options = GetExcelExportOptions(title, columnDetails, excelTemplateName);

            PropertyInfo[] properties = typeof(T).GetProperties();

            using (ExcelPackage pck = new ExcelPackage(new FileInfo(options.TempFile)))
            {
                ExcelWorksheet wsData = GetWorkSheetFromTemplate(options, pck, options.Title);

                ExcelRangeBase dataRange = null;

                List<object[]> arrays = new List<object[]>();
                if (columnDetails != null && columnDetails.Count > 0)
                {
                    if (options.CreateHeader)
                    {
                        List<object> rowArray = new List<object>();
                        foreach (ColumnDetail detail in options.ColumnDetails)
                        {
                            // A detail counts as a column when T has a public property with
                            // exactly that name, or when the first item exposes a TypeDescriptor
                            // property with that name in any casing.
                            if (typeof(T).GetProperty(detail.Name) != null)
                                rowArray.Add(detail.Name);
                            else if (TypeDescriptor.GetProperties(collection[0]).OfType<PropertyDescriptor>()
                                .FirstOrDefault(a => a.Name.ToLower() == detail.Name.ToLower()) != null)
                                rowArray.Add(detail.Name);
                        }
                        arrays.Add(rowArray.ToArray());
                    }

                    foreach (T row in collection)
                    {
                        List<object> rowArray = new List<object>();
                        PropertyDescriptorCollection descriptorCollection = TypeDescriptor.GetProperties(row);
                        foreach (ColumnDetail detail in options.ColumnDetails)
                        {
                            // The same two lookups decide each cell. Null values become empty
                            // strings, and a detail matching neither lookup adds no cell to the
                            // row.
                            PropertyInfo pi = typeof(T).GetProperty(detail.Name);
                            if (pi != null)
                            {
                                object o = pi.GetValue(row);
                                if (o == null) o = "";
                                rowArray.Add(o);
                            }
                            else
                            {
                                PropertyDescriptor pd = descriptorCollection.OfType<PropertyDescriptor>()
                                    .FirstOrDefault(a => a.Name.ToLower() == detail.Name.ToLower());
                                if (pd != null)
                                {
                                    object o = pd.GetValue(row);
                                    if (o == null) o = "";
                                    rowArray.Add(o);
                                }
                            }
                        }
                        arrays.Add(rowArray.ToArray());
                    }
                    dataRange = wsData.Cells[options.DataStartAddress].LoadFromArrays(arrays);
                }
                else
                {
                    dataRange = wsData.Cells[options.DataStartAddress].LoadFromCollection(
                                collection, true, TableStyles.None);
                }

                if (options.CreateHeader)
                {
                    Dictionary<string, Type> columnTypeMap = new Dictionary<string, Type>();
                    // The type map holds every public property of T; SetColumnFormat ignores names
                    // it cannot find in the header row.
                    foreach (PropertyInfo pi in properties)
                    {
                        columnTypeMap.Add(pi.Name, pi.PropertyType);
                    }

                    DefineWorksheetHeader(options, columnTypeMap, wsData, dataRange);

                }
                var range1 = wsData.Cells[options.CreateHeader ? options.TableHeaderRow : options.TableDataRowStart, options.TableDataColStart, dataRange.End.Row, dataRange.End.Column];

                SetExcelTable(options, wsData, range1);

                dataRange.AutoFitColumns();

                pck.Save();
            }

            return options.TempFile;
        }

        /// <summary>
        /// The table is always named "TableResult"; it shows a header and the Medium2 style only in
        /// the standard layout.
        /// </summary>
        private static void SetExcelTable(ExcelExportOptions options, ExcelWorksheet wsData, ExcelRange range1)
        {
            var table = wsData.Tables.Add(range1, "TableResult");
            table.ShowHeader = options.CreateHeader;
            table.TableStyle = options.CreateHeader ? OfficeOpenXml.Table.TableStyles.Medium2 : OfficeOpenXml.Table.TableStyles.None;
        }

        private static void SetExcelTableTableStylesNone(ExcelExportOptions options, ExcelWorksheet wsData, ExcelRange range1)
        {
            var table = wsData.Tables.Add(range1, "TableResult");
            table.ShowHeader = options.CreateHeader;
            table.ShowFilter = false;
            table.TableStyle = OfficeOpenXml.Table.TableStyles.None;
        }

        /// <summary>
        /// Writes the title into row 1, merged across all data columns, centred and styled. It then
        /// formats each column, and only after that replaces the header names with descriptions,
        /// because SetColumnFormat locates a column by its raw name in the header row.
        /// </summary>
        void DefineWorksheetHeader(ExcelExportOptions options, Dictionary<string, Type> columnTypeMap
                    , ExcelWorksheet wsData, ExcelRangeBase dataRange)
        {

            wsData.Row(1).Height = 28;
            wsData.Cells[1, 1, 1, dataRange.End.Column].Merge = true;
            wsData.Cells["A1"].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
            wsData.Cells["A1"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            wsData.Cells["A1"].Style.Font.Size = 18;
            wsData.Cells["A1"].Style.Font.Bold = true;
            wsData.Cells["A1"].Style.Font.Name = "Calibri";
            wsData.Cells["A1"].Style.Font.Color.SetColor(System.Drawing.Color.FromArgb(255, 204, 0));
            wsData.Cells["A1"].Style.Fill.Gradient.Color1.SetColor(System.Drawing.Color.FromArgb(0, 32, 96));
            wsData.Cells["A1"].Style.Fill.Gradient.Color2.SetColor(System.Drawing.Color.FromArgb(54, 96, 146));
            wsData.Cells["A1"].Value = options.Title;

            foreach (var entry in columnTypeMap)
            {
                SetColumnFormat(wsData, dataRange, entry.Key, entry.Value, options);
            }

            SetHeaders(wsData, dataRange, options);

        }
        /// <summary>
        /// Same as DefineWorksheetHeader without the title row; formats still run before SetHeaders
        /// for the same reason.
        /// </summary>
        void DefineWorksheetHeaderWhitoutFormat(ExcelExportOptions options, Dictionary<string, Type> columnTypeMap
                    , ExcelWorksheet wsData, ExcelRangeBase dataRange)
        {

            foreach (var entry in columnTypeMap)
            {
                    SetColumnFormat(wsData, dataRange, entry.Key, entry.Value, options);
            }

            SetHeaders(wsData, dataRange, options);
        }
        #endregion

        #region Helper for using reflection
        [EditorBrowsable(EditorBrowsableState.Never)]
        string BuildExcelFromCollection(string typeName, IList collection, string title, List<ColumnDetail> columnDetail, string excelTemplateName)
        {
            return MethodHelper.CallDynamicFunc<ExcelExportEngine, IList, CreateMethodArg, string>(typeName, typeof(ExcelExportEngine), "Create", this, collection, new CreateMethodArg()
            {
                Title = title,
                ColumnDetail = columnDetail,
                ExcelTemplateName = excelTemplateName
            });
        }
        /// <summary>
        /// Carries the remaining arguments of BuildExcelFromCollection&lt;T&gt; through the dynamic
        /// call as one object.
        /// </summary>
        class CreateMethodArg
        {
            public string Title { get; set; }
            public List<ColumnDetail> ColumnDetail { get; set; }
            public string ExcelTemplateName { get; set; }
        }
        private static string Create<T>(ExcelExportEngine exportEngine, IList collection, CreateMethodArg arg)
        {
            // OfType keeps only items of type T and skips nulls before the typed build runs.
            List<T> listTyped = collection.OfType<T>().ToList();
            return exportEngine.BuildExcelFromCollection(listTyped, arg.Title, arg.ColumnDetail, arg.ExcelTemplateName);
        }
        #endregion

        /// <summary>
        /// Rewrites one column's cells in place: enum values become their texts, booleans become 1
        /// or 0, time values are formatted, and nulls in value-type columns become that type's
        /// default. With a header, it also sets the number format. The column is found by an exact,
        /// case-sensitive match of its name in the header row, and nothing happens when the name or
        /// its detail is missing.
        /// </summary>
        void SetColumnFormat(ExcelWorksheet wsData, ExcelRangeBase dataRange, string columnName, Type columnDataType, ExcelExportOptions options)
        {
            bool found = false;
            int columnIndex = 1;
            try
            {
                try
                {
                    for (columnIndex = 1; columnIndex <= dataRange.End.Column; columnIndex++)
                    {
                        if (wsData.Cells[options.TableHeaderRow, columnIndex].Value != null && wsData.Cells[options.TableHeaderRow, columnIndex].Value.ToString().Equals(columnName))
                        {
                            found = true;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                if (!found)
                    return;

                ColumnDetail detail = FilterColumnDetail(columnName, options.ColumnDetails);
                if (detail == null) return;

                if (detail.EnumMap != null)
                {
                    for (int rowIndex = options.TableDataRowStart; rowIndex <= dataRange.End.Row; rowIndex++)
                    {
                        string strGridValue = string.Empty;
                        if (wsData.Cells[rowIndex, columnIndex].Value != null)
                        {
                            // Enum keys are the integer value as text, so a cell holding 2 is
                            // looked up as "2" and replaced by EnumMap["2"]; a key missing from
                            // the map throws, and the exception is tagged with the column name
                            // below.
                            strGridValue = (Convert.ToInt32(wsData.Cells[rowIndex, columnIndex].Value ?? 0)).ToString();
                        }

                        if (columnDataType == typeof(Boolean))
                        {
                            // Boolean enum columns are mapped through the keys "1" for true and
                            // "0" for false, with an empty cell read as false.
                            if (Convert.ToBoolean(wsData.Cells[rowIndex, columnIndex].Value ?? "false"))
                                strGridValue = "1";
                            else
                                strGridValue = "0";
                        }
                        if (!string.IsNullOrEmpty(strGridValue))
                            wsData.Cells[rowIndex, columnIndex].Value = detail.EnumMap[strGridValue];
                    }
                }
                else
                {
                    if (columnDataType == typeof(Boolean))
                    {
                        for (int rowIndex = options.TableDataRowStart; rowIndex <= dataRange.End.Row; rowIndex++)
                        {
                            // An empty cell counts as false; the cell becomes 1 only when its text
                            // is "true" in any casing, and 0 otherwise.
                            string strGridValue = (wsData.Cells[rowIndex, columnIndex].Value ?? "false").ToString();
                            if (!string.IsNullOrEmpty(strGridValue) && strGridValue.ToLower().Equals("true"))
                                wsData.Cells[rowIndex, columnIndex].Value = 1;
                            else
                                wsData.Cells[rowIndex, columnIndex].Value = 0;
                        }
                    }
                    if (detail.TimeInputFormat.HasValue)
                    {
                        for (int rowIndex = options.TableDataRowStart; rowIndex <= dataRange.End.Row; rowIndex++)
                        {
                            // Time columns hold integers; an empty cell is formatted as 0.
                            int strGridValue = Convert.ToInt32(wsData.Cells[rowIndex, columnIndex].Value ?? 0);
                            wsData.Cells[rowIndex, columnIndex].Value = ConvertHelper.ToString(strGridValue, detail.TimeInputFormat.Value);
                        }
                    }
                    if (columnDataType.IsValueType && columnDataType != typeof(DateTime) && columnDataType != typeof(Boolean))
                    {
                        object defaultValue = DBHelper.GetDefaultValue(columnDataType);
                        for (int rowIndex = options.TableDataRowStart; rowIndex <= dataRange.End.Row; rowIndex++)
                        {
                            if (wsData.Cells[rowIndex, columnIndex].Value == null)
                                wsData.Cells[rowIndex, columnIndex].Value = defaultValue;
                        }
                    }

                    if (options.CreateHeader)
                    {
                        // Booleans shown as 1 and 0 display through the format from
                        // GetFormatString, where "Si";;"No" shows Si for positive values and No
                        // for zero.
                        wsData.Cells[options.TableDataRowStart, columnIndex, options.TableDataRowStart + dataRange.End.Row, columnIndex].Style.Numberformat.Format = GetFormatString(detail.Format, columnDataType);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AddInfo("ColumName", columnName);
                throw;
            }
        }

        /// <summary>
        /// Builds an Excel number format. Without a FormatInfo, each type has a fixed default. With
        /// one, numbers get an optional euro or literal percent prefix, thousands grouping and
        /// DecimalNumber decimals, and dates use its short date pattern. Other types get an empty
        /// string, which leaves the cell's format unchanged.
        /// </summary>
        private string GetFormatString(FormatInfo formatInfo, Type columnDataType)
        {
            string formatString = string.Empty;

            if (formatInfo == null)
            {
                switch (columnDataType.Name)
                {
                    case "Int16":
                    case "Int32":
                    case "Int64":
                        formatString = "#";
                        break;
                    case "Decimal":
                        formatString = "€ #,##0.00";
                        break;
                    case "Double":
                        formatString = "#,##0.00";
                        break;

                    case "DateTime":
                        formatString = "dd/MM/yyyy";
                        break;
                    case "Boolean":
                        formatString = "\"Si\";;\"No\"";
                        break;
                }
                return formatString;
            }

            switch (columnDataType.Name)
            {
                case "Int16":
                case "Int32":
                case "Int64":
                case "Decimal":
                case "Double":
                    if (!string.IsNullOrEmpty(formatInfo.Symbol) && formatInfo.Symbol.Equals("€"))
                        formatString = "€ ";

                    if (!string.IsNullOrEmpty(formatInfo.Symbol) && formatInfo.Symbol.Equals("%"))
                        formatString = "\"%\" ";

                    // Symbol "€" with DecimalNumber 2 gives "€ #,##0.00"; no symbol with
                    // DecimalNumber 0 gives "#,##0".
                    formatString += "#,##0";
                    if (formatInfo.DecimalNumber > 0)
                    {
                        formatString += ".";
                        for (var i = 0; i < formatInfo.DecimalNumber; i++)
                            formatString += "0";
                    }

                    break;

                case "DateTime":
                    formatString = formatInfo.ShortDatePattern;
                    break;
                case "Boolean":
                    formatString = "\"Si\";;\"No\"";
                    break;
            }

            return formatString;
        }

        /// <summary>
        /// Replaces each header cell whose text matches a column detail, in any casing, with that
        /// detail's Description; cells with no matching detail keep their raw column name.
        /// </summary>
        private void SetHeaders(ExcelWorksheet wsData, ExcelRangeBase dataRange, ExcelExportOptions options)
        {
            int rowIndex = options.TableHeaderRow;
            if (options.ColumnDetails != null && options.ColumnDetails.Count > 0)
            {
                for (int columnIndex = 1; columnIndex <= dataRange.End.Column; columnIndex++)
                {
                    if (wsData.Cells[rowIndex, columnIndex].Value != null && wsData.Cells[rowIndex, columnIndex].Value.ToString() != null)
                    {
                        ColumnDetail detail = FilterColumnDetail((string)wsData.Cells[rowIndex, columnIndex].Value.ToString(), options.ColumnDetails);
                        if (detail != null)
                            wsData.Cells[rowIndex, columnIndex].Value = detail.Description;
                    }
                }

            }

        }

        /// <summary>
        /// Parses the Columns XML into ColumnDetail entries in document order. It returns null for
        /// an empty string, and callers treat null as "export every column". Each child needs
        /// Property and Description attributes. SelectDefinition and ActionDefinition elements are
        /// skipped.
        /// </summary>
        List<ColumnDetail> LoadColumnDefinitionsInfo(string columnDefinitions, Dictionary<string, List<EnumEntry>> enumDefinitions)
        {
            if (string.IsNullOrEmpty(columnDefinitions))
                return null;

            List<ColumnDetail> columnDetails = new List<ColumnDetail>();
            // load column definitions
            XDocument doc = XDocument.Parse(columnDefinitions);
            var columns = doc.Element("Columns").Elements();
            foreach (XElement item in columns)
            {
                if (item.Name.ToString().Equals("SelectDefinition") || item.Name.ToString().Equals("ActionDefinition"))
                    continue;

                ColumnDetail detail = new ColumnDetail()
                {
                    Name = item.Attribute("Property").Value,
                    Description = item.Attribute("Description").Value,
                    EnumMap = null
                };

                if (item.Attribute("FormatInfoName") != null && !string.IsNullOrEmpty(item.Attribute("FormatInfoName").Value))
                {
                    // The named format is read from the current user's format list, so number and
                    // date formats follow that user's settings.
                    detail.Format = UserContext.Current.FormatInfoList[item.Attribute("FormatInfoName").Value];
                }


                if (item.Name.ToString().Equals("ComboDefinition"))
                {
                    detail.EnumMap = new Dictionary<string, string>();
                    string enumName = item.GetOptionalAttributeValue("EnumName", (string)null);

                    List<EnumEntry> list = new List<EnumEntry>();
                    // The enum entries are read from enumDefinitions by the EnumName attribute;
                    // with no EnumName or an unknown one, the map stays empty, and any enum cell
                    // would then fail its lookup in SetColumnFormat.
                    if (enumName != null && enumDefinitions.TryGetValue(enumName, out list))
                        foreach (EnumEntry entry in list)
                        {
                            detail.EnumMap.Add(entry.Value.ToString(), entry.Text);
                        }
                }
                if (item.Name.ToString().Equals("GraphicComboDefinition"))
                {
                    detail.EnumMap = new Dictionary<string, string>();

                    // Values come from the element's own Items/Item children; a repeated Value
                    // makes Dictionary.Add throw.
                    foreach (XElement xItem in item.Element("Items").Elements("Item"))
                    {
                        detail.EnumMap.Add(xItem.GetAttributeValue<string>("Value"), xItem.GetAttributeValue<string>("Text"));
                    }

                }
                if (item.Name.ToString().Equals("TimeDefinition"))
                {
                    TimeInputFormat format = 0;
                    var attributeValue = item.GetAttributeValue<string>("TimeInputFormat");
                    // An attribute that does not parse as a TimeInputFormat stops the whole load
                    // with an exception naming the column.
                    if (Enum.TryParse<TimeInputFormat>(attributeValue, out format))
                    {
                        detail.TimeInputFormat = format;
                    }
                    else
                    {
                        throw new Exception($"Colonna {detail.Name}: il formato non valido ('{attributeValue}')");
                    }
                }

                columnDetails.Add(detail);
            }
            return columnDetails;
        }
    }

}
