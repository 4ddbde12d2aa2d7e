using System;
using System.Collections.Concurrent;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Trace of the JSON RPC calls, on the client and on the server. Each call gets an id that
    /// ties its start record to its end or fault record; the records go through Log.TraceWCF, so
    /// they are written only when the WCFActivity position of EnableLogMask is on.
    /// </summary>
    public static class RPCLog
    {
        private static ConcurrentDictionary<string, string[]> mActiveCalls = new ConcurrentDictionary<string, string[]>();

        /// <summary>
        /// Size of the content in KB (UTF-8 bytes / 1024), rounded to two places. Null or empty
        /// content gives 0.
        /// </summary>
        public static double GetKB(string content)
        {
            if (string.IsNullOrEmpty(content))
                return 0;

            return Math.Round((double)Encoding.UTF8.GetBytes(content).Length / 1024, 2);
        }

        /// <summary>
        /// Writes the start record with the size of the request and returns the id of the call.
        /// </summary>
        public static string TraceStart(string method, string service, double kb)
        {
            var id = Guid.NewGuid().ToString();
            if (Log.IsLogEnabled)
            {
                mActiveCalls[id] = new string[] { method, service };
            }

            Log.TraceWCF(LogItemType.WCFActivityStart, method, service, id, kb);
            return id;
        }

        /// <summary>
        /// Writes the end record of the call with the size of the response.
        /// </summary>
        public static void TraceEnd(string id, double kb)
        {
            Trace(LogItemType.WCFActivityEnd, id, kb);
        }

        /// <summary>
        /// Writes the fault record of the call.
        /// </summary>
        public static void TraceException(string id)
        {
            Trace(LogItemType.WCFActivityFault, id, 0);
        }

        private static void Trace(LogItemType type, string id, double kb)
        {
            string[] call = null;
            if (id != null)
            {
                mActiveCalls.TryRemove(id, out call);
            }

            // An id that was never started (the request could not be read) is logged without
            // method and service.
            Log.TraceWCF(type, call != null ? call[0] : null, call != null ? call[1] : null, id, kb);
        }
    }
}
