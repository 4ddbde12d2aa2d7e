/*
 * Forwards data-access calls to a service type named by an assembly-qualified string, so they bind
 * only at run time. Each method creates a fresh instance through TypeHelper.Create, passes its
 * arguments through unchanged and returns the service's result, with no state kept between calls.
 */
using System.Data;

namespace Pellarex.EstroAF.Core
{
    public class ScriptDecoupleProxy
    {
        public DataTable GetDataTable(string sql,int timeout)
        {
            // Because service is dynamic, a missing member or mismatched signature fails only when
            // the call runs, not at compile time.
            dynamic service = TypeHelper.Create("Pellarex.EstroAF.Services.CoreService, CoreServices");
            return service.GetDataTable(sql,timeout);
        }

        public ResultEntity UpdateDataTable(DataTable dt, string sql, int timeout)
        {
            dynamic service = TypeHelper.Create("Pellarex.EstroAF.Services.CoreService, CoreServices");
            return service.UpdateDataTable(dt,sql,timeout);
        }

        public ResultEntity ExecuteSP(string storedProcedure, DataParameters parameters, int timeout)
        {
            dynamic service = TypeHelper.Create("Pellarex.EstroAF.Services.CoreService, CoreServices");
            return service.ExecuteSP(storedProcedure,parameters, timeout);
        }

        public ResultEntity ExecuteCommand(string sql, DataParameters parameters, int timeout)
        {
            dynamic service = TypeHelper.Create("Pellarex.EstroAF.Services.CoreService, CoreServices");
            return service.ExecuteCommand(sql, parameters, timeout);
        }
    }
}
