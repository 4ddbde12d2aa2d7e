// Stand-in for Microsoft.Web.Administration (IIS): ServerManager, the entry point to the local
// IIS configuration. Only the members the project calls: the application pools, read from
// applicationHost.config.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public sealed class ServerManager : IDisposable
    {
        private List<ApplicationPool> mApplicationPools;

        /// <summary>
        /// The pools declared under system.applicationHost/applicationPools. With no IIS
        /// configuration on the machine the list is empty.
        /// </summary>
        public IList<ApplicationPool> ApplicationPools
        {
            get
            {
                if (mApplicationPools == null)
                    mApplicationPools = ReadApplicationPools();
                return mApplicationPools;
            }
        }

        private static List<ApplicationPool> ReadApplicationPools()
        {
            string configPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System),
                                             "inetsrv", "config", "applicationHost.config");
            if (!File.Exists(configPath))
                return new List<ApplicationPool>();

            XDocument doc = XDocument.Load(configPath);
            XElement pools = doc.Root?.Element("system.applicationHost")?.Element("applicationPools");
            if (pools == null)
                return new List<ApplicationPool>();

            return pools.Elements("add")
                        .Select(a => (string)a.Attribute("name"))
                        .Where(a => !string.IsNullOrEmpty(a))
                        .Select(a => new ApplicationPool(a))
                        .ToList();
        }

        public void Dispose()
        {
            mApplicationPools = null;
        }
    }
}
