/*
 * Provides a thin service layer over the data-list engines. Most methods ask EngineFactory for a
 * list engine keyed by item name and forward the call, so each call works on a fresh engine and
 * the service keeps no state. Configuration is read through AppConfigEngine. ExcelExport is the
 * one method with its own logic. It takes the view's SQL either from the view itself or from a
 * stored custom view, rewrites a qualified ORDER BY into bare column names, passes everything to
 * ExcelExportEngine, and turns the generated file into a binary result before deleting the file.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Data;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System.Text.RegularExpressions;
using System.IO;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Has no fields, so instances are interchangeable and each method depends only on its
    /// arguments and the shared configuration.
    /// </summary>
    public class DatalistService
    {
        /// <summary>
        /// Returns the list configuration for the item from AppConfigEngine, the same source
        /// ExcelExport reads its Views from.
        /// </summary>
        public DataListConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetDataListConfig(itemName);
        }
        /// <summary>
        /// Reads one page of the named list with the given filters; paging and filtering happen
        /// inside the engine created for the item.
        /// </summary>
        public PagerResult Read(string itemName, string listName, DataParameters filters, int page)
        {
            return EngineFactory.CreateDataList(itemName).GetData(listName, filters, page);
        }
        /// <summary>
        /// Returns the detail rows of a single record, looked up by its primary key value.
        /// </summary>
        public DataTable ReadDetail(string itemName, string listName, object pkValue)
        {
            return EngineFactory.CreateDataList(itemName).GetItemDetail(listName, pkValue);
        }
        /// <summary>
        /// Execute Excel export for DataList
        /// </summary>
        /// <param name="itemName">Item Name</param>
        /// <param name="listName">List Name</param>
        /// <param name="columnDefinitions">Name and Label of columns to export separated with |. ColName1=Label1|ColName2=Label2</param>
        /// <param name="filters">Query Parameters</param>
        /// <param name="description">Report Title</param>
        /// <param name="enumDefinitions">Dictionary of enum entries by name</param>
        /// <param name="maxRowNumber">Max number of rows to export. -1 for no limit</param>
        /// <param name="exportTemplateName">Template used</param>
        /// <returns>BinaryResultEntity with report file</returns>
        public BinaryResultEntity ExcelExport(string itemName, string listName, string columnDefinitions, DataParameters filters, string description, Dictionary<string,List<EnumEntry>> enumDefinitions, int maxRowNumber, string exportTemplateName)
        {
            // The view is looked up before the try block, so a failure in this lookup reaches the
            // caller without the extra context added in the catch.
            DataListView view = AppConfigEngine.GetDataListConfig(itemName).Views[listName];
            try
            {
                var sql = string.Empty;
                var orderBy = string.Empty;

                // A view not taken from the catalog uses its own SQL and is exported with an empty
                // ORDER BY.
                if (!view.IsFromCatalog)
                {
                    sql = view.Sql;
                }
                else
                {
                    // A catalog view is fetched under the key item name + "_" + list name, with
                    // the view's SQL passed along; the returned custom view supplies both the SQL
                    // and the sort.
                    Pellarex.EstroAF.Engines.Core.SysCustomView customView = new Engines.Core.SysCustomViewDAL("DL").GetSqlView(itemName + "_" + listName, view.Sql, false);

                    sql = customView.Sql;

                    if (!string.IsNullOrEmpty(customView.OrderBy))
                    {
                        orderBy = customView.OrderBy;

                        // Only a sort that contains a dot is rewritten; a sort with no qualified
                        // column goes to the export unchanged.
                        if (orderBy.Contains("."))
                        {
                            // Produces one entry per sort column; empty entries from doubled or
                            // trailing commas are dropped.
                            string[] orderbyparts = orderBy.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            orderbyparts = orderbyparts.Select(a =>
                            {
                                string order = null;
                                string colname = a.Trim();

                                // Looks case-insensitively for ASC or DESC preceded by whitespace;
                                // when it is found, the trimmed keyword keeps its case and the
                                // text before it becomes the column name.
                                Match match = Regex.Match(a, @"\s(asc|desc)\b[\s]*", RegexOptions.IgnoreCase);

                                if (match.Success)
                                {
                                    order = match.Groups[0].Value.Trim();
                                    colname = a.Substring(0, match.Groups[0].Index).Trim();
                                }

                                // Each entry is rebuilt as column, one space and direction, so
                                // extra spaces around the keyword collapse; an entry without a
                                // direction keeps only its trimmed column.
                                if (!string.IsNullOrEmpty(order))
                                {
                                    return colname + " " + order;
                                }
                                else
                                {
                                    return colname;
                                }
                            }).ToArray();

                            // Keeps the part after the first dot of each qualified entry, e.g.
                            // "t.Name DESC, t.Id" gives "t.Name DESC" and "t.Id", which become
                            // "Name DESC,Id".
                            orderBy = string.Join(",", orderbyparts.Select(a => a.Contains(".") ? a.Split(new char[] { '.' })[1] : a).ToArray());
                        }
                    }
                }

                // Sends the primary key column and the rewritten sort together with the caller's
                // columns, filters, enum labels, row limit and template; the result holds the
                // generated file name and whether rows were left out.
                var result = new ExcelExportEngine().CreatePackage(
                                                                description,
                                                                sql,
                                                                view.PrimaryKeyColumn,
                                                                orderBy,
                                                                columnDefinitions,
                                                                filters,
                                                                enumDefinitions,
                                                                maxRowNumber,
                                                                exportTemplateName
                                                                );
                // The result entity is built from the generated file while that file still exists,
                // and the file is deleted from disk right after.
                var returnValue = new BinaryResultEntity(result.FileName);
                File.Delete(result.FileName);
                // A truncated export still succeeds, but it carries a warning telling the user
                // that fewer rows were exported than the list shows.
                if (result.MoreRowsToExport)
                    returnValue.MessageList.Add(new MessageItem("Il numero di righe esportate è inferiore al numero di righe dell'elenco a video", -1, MessageType.Warning));

                return returnValue;
            }
            catch (Exception ex)
            {
                // Attaches the item, the list and the view state to the exception, then rethrows
                // with a bare throw so the original stack trace is kept.
                ex.AddInfo("itemName", itemName);
                ex.AddInfo("listName", listName);
                if (view == null)
                    ex.AddInfo("view", "non definita");
                else
                    ex.AddInfo("Personalizzato", view.IsFromCatalog);
                throw;
            }
        }
        /// <summary>
        /// Finds the first row with a specified primary key value and reads returns the page containing that row
        /// </summary>
        /// <param name="itemName">Item Name</param>
        /// <param name="listName">List Name</param>
        /// <param name="filters">Query Parameters</param>
        /// <param name="primaryKey">The primary key of the row that need to be found</param>
        /// <returns>PagerResult with the page containing the row</returns>
        public PagerResult FindAndRead(string itemName, string listName, DataParameters filters, object primaryKey)
        {
            return EngineFactory.CreateDataList(itemName).FindPage(listName, filters, primaryKey);
        }
        /// <summary>
        /// Restituisce il numero di record che soddisfano i criteri di ricerca della DataList
        /// </summary>
        /// <param name="itemName">Item Name</param>
        /// <param name="listName">List Name</param>
        /// <param name="filters">Query Parameters</param>
        /// <returns>PagerResult with the record count</returns>
        public PagerResult GetRecordCount(string itemName, string listName, DataParameters filters)
        {
            return EngineFactory.CreateDataList(itemName).GetRecordCount(listName, filters);
        }

        /// <summary>
        /// This method and the ones below read or change a list's column structure and advanced SQL
        /// through the item's engine, and return the engine's result unchanged.
        /// </summary>
        public List<DataListViewColumnEditorEntity> ReadListNameStructure(string itemName, string listName)
        {
            return EngineFactory.CreateDataList(itemName).ReadListNameStructure(listName);
        }

        public ResultEntity ApproveListNameStructure(string itemName, string listName, List<DataListViewColumnEditorEntity> selected, List<string> actualColumns)
        {
            return EngineFactory.CreateDataList(itemName).ApproveListNameStructure(listName, selected, actualColumns);
        }

        public ResultEntity RemoveColumnFromListNameStructure(string itemName, string listName, string columnToRemove, List<string> acceptedColumns)
        {
            return EngineFactory.CreateDataList(itemName).RemoveColumnFromListNameStructure(listName, columnToRemove, acceptedColumns);
        }

        public ResultEntity ReadDataListViewInfo(string itemName, string listName)
        {
            return EngineFactory.CreateDataList(itemName).ReadDataListViewInfo(listName);
        }

        public ResultEntity ApproveListNameAdvancedSql(string itemName, string listName, DataListViewAdvancedSqlDefinition entity)
        {
            return EngineFactory.CreateDataList(itemName).ApproveListNameAdvancedSql(listName, entity);
        }
    }
}
