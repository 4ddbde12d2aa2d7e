using System;
using System.Net.Http;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Tenant and database source of an OData request, read from its path by the route constraint
    /// and kept in the request's properties.
    /// </summary>
    public static class HeaderExtention
    {
        private const string IDTENANT = "IDTenant";
        private const string DBSOURCE = "DBSource";

        public static void SetIDTenant(this HttpRequestMessage request, int idTenant)
        {
            request.Properties[IDTENANT] = idTenant;
        }

        public static void SetDBSource(this HttpRequestMessage request, string dbSource)
        {
            request.Properties[DBSOURCE] = dbSource;
        }

        public static int GetIDTenant(HttpRequestMessage request)
        {
            object idTenant;
            return request.Properties.TryGetValue(IDTENANT, out idTenant) ? Convert.ToInt32(idTenant) : -1;
        }

        public static string GetDBSource(HttpRequestMessage request)
        {
            object dbSource;
            return request.Properties.TryGetValue(DBSOURCE, out dbSource) ? (string)dbSource : null;
        }
    }
}
