using System;
using System.Web.Hosting;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Creates the storage of <see cref="Log"/>. The LogStorage setting may name the class
    /// ("Type, Assembly") that implements <see cref="ILogStorage"/>; without it the records go to
    /// a <see cref="FileLogStorage"/>. A named class that does not implement ILogStorage gives
    /// null, and the log stays disabled.
    /// </summary>
    internal class LogStorageFactory
    {
        public static ILogStorage Create()
        {
            ILogStorage storage;

            string className = ConfigurationManager.AppSettings["LogStorage"];
            if (String.IsNullOrEmpty(className))
            {
                storage = new FileLogStorage();
            }
            else
            {
                storage = TypeHelper.Create(className) as ILogStorage;
            }

            if (storage != null)
            {
                // Inside IIS (the application server) the log is the server's.
                storage.IsServerSide = HostingEnvironment.IsHosted;
            }

            return storage;
        }
    }
}
