/*
 * Serves REST calls on temporary tables. GetPage logs in, wraps the table in a TempTable whose
 * pager holds an empty list typed by the row type, and asks the temp table engine for one page. It
 * then returns only that page's rows as JSON. Drop logs in and removes the named item. Both
 * methods log any exception at detail level and rethrow it unchanged.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class RestTempTableEngine : RestEngineBase
    {
        public RestTempTableEngine(int idTenant, string dbSource, string user, string password, ILogHelper log = null)
            : base(idTenant, dbSource, user, password, log) { }

        public RestTempTableEngine(UserContext context, ILogHelper log = null)
            : base(context, log) { }

        public string GetPage(int page, string tableName, string rowTypeName)
        {
            try
            { 
                Login();

                // The page size defaults to 30. It is replaced only when the
                // MasterSlaveRecordPerPage setting parses as an integer, so "50" gives 50, while a
                // missing value or "abc" keeps 30.
                int pageSize = 30;
                var masterSlave = ConfigurationManager.AppSettings["MasterSlaveRecordPerPage"];
                int tempRowPerPage;
                if (!string.IsNullOrEmpty(masterSlave) && int.TryParse(masterSlave, out tempRowPerPage))
                {
                    pageSize = tempRowPerPage;
                }

                // Type.GetType returns null for a name it can't resolve, which ends in the
                // exception below. Types outside the calling assembly and mscorlib need an
                // assembly-qualified name.
                var rowType = Type.GetType(rowTypeName);
                if (rowType == null)
                {
                    throw new Exception("Verificare il QN della righe fornito come parametro");
                }

                // The pager starts at page 0 with an empty ObservableList of the row type, so the
                // engine has a typed list to fill.
                var entity = new TempTable(tableName, "RestTempTableEngine");
                ((IPagedData)entity).SetPagerResult(new PagerResult {
                    Data = (System.Collections.IList)TypeHelper.CreateGenericList(typeof(ObservableList<>), rowType),
                    Page = 0
                });

                // Only result.Data is serialized, so any paging metadata on the result is left out
                // of the returned JSON.
                var result = Engines.TempTableEngine.GetTempTableData((IPagedData)entity, new DataParameters(), page, false, pageSize);
                return JsonHelper.Serialize(result.Data);
            }
            catch (Exception ex)
            {
                this.WriteLog(ExceptionHelper.ToString(ex), LogLevel.Detail);
                throw;
            }
        }

        public void Drop(string itemName)
        {
            try
            {
                Login();

                Engines.TempTableEngine.Drop(itemName);
            }
            catch (Exception ex)
            {
                this.WriteLog(ExceptionHelper.ToString(ex), LogLevel.Detail);
                throw;
            }
        }
    }
}
