/*
 * Reads and changes the local IIS configuration by running appcmd.exe through ProcessHelper, and
 * netsh for HTTPS certificates. Query methods run an appcmd list command with -xml, pass the
 * result through CheckExitCode, and map each matching XML element onto one of the nested data
 * classes. Change methods build an appcmd argument string in a StringBuilder and wrap values in
 * double quotes after stripping any quotes from them. They run it the same way, so any command
 * with a nonzero exit code raises an exception. For HTTPS, binding changes pair the appcmd step
 * with a netsh sslcert step keyed by IP and port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.EstroAF.Core
{
    public static class IISConfigHelper
    {
        /// <summary>
        /// Full path to appcmd under the system folder, for example
        /// C:\Windows\System32\inetsrv\appcmd.exe; every command string below begins with a space
        /// so it can be appended directly.
        /// </summary>
        static private string mAppCmd = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"inetsrv\appcmd.exe");

        public static List<Site> GetSites()
        {
            List<Site> sites = new List<Site>();

            // Each SITE element of the XML output becomes a Site; its bindings attribute holds a
            // comma-separated list that ParseToSiteBindings splits into objects.
            XDocument doc = XDocument.Parse(CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + " list site -xml", false)));

            foreach (var element in doc.XPathSelectElements("//SITE"))
            {
                sites.Add(new Site
                {
                    Name = element.Attribute("SITE.NAME").Value,
                    Id = Convert.ToInt32(element.Attribute("SITE.ID").Value),
                    Bindings = ParseToSiteBindings(element.Attribute("bindings").Value),
                    State = element.Attribute("state").Value
                });
            }

            return sites;
        }

        private static List<SiteBinding> ParseToSiteBindings(string value)
        {

            List<SiteBinding> s = new List<SiteBinding>();

            foreach (string bin in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                SiteBinding site = new SiteBinding();
                var spl = bin.Split('/');
                var fb = spl[1].Split(':');

                switch (spl[0])
                {
                    case "net.tcp":
                        site.Protocol = ProtocolEnum.tcp;
                        site.Port = Convert.ToInt32(fb[0]);
                        site.IpAddress = fb[1];
                        break;

                    case "http":
                        site.Protocol = ProtocolEnum.http;
                        site.Port = Convert.ToInt32(fb[1]);
                        site.IpAddress = fb[0];
                        site.HostName = fb[2];
                        break;

                    case "https":
                        site.Protocol = ProtocolEnum.https;
                        site.Port = Convert.ToInt32(fb[1]);
                        site.IpAddress = fb[0];
                        site.HostName = fb[2];
                        break;
                }

                s.Add(site);
            }

            return s;
        }

        /// <summary>
        /// Same list-and-map flow as GetSites, over APP elements; this is the only query here that
        /// passes a time limit on to ProcessHelper.
        /// </summary>
        public static List<Application> GetApplications(int timeOut = 0)
        {
            List<Application> applications = new List<Application>();

            XDocument doc = XDocument.Parse(CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + " list app -xml", false, timeOut)));

            foreach (var element in doc.XPathSelectElements("//APP"))
            {
                applications.Add(new Application
                {
                    Name = element.Attribute("APP.NAME").Value,
                    Path = element.Attribute("path").Value,
                    Pool = element.Attribute("APPPOOL.NAME").Value,
                    Site = element.Attribute("SITE.NAME").Value
                });
            }

            return applications;
        }

        public static List<VirtualDirectory> GetVirtualDirectories()
        {
            List<VirtualDirectory> virtualDirectories = new List<VirtualDirectory>();

            XDocument doc = XDocument.Parse(CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + " list vdir -xml", false)));

            foreach (var element in doc.XPathSelectElements("//VDIR"))
            {
                virtualDirectories.Add(new VirtualDirectory
                {
                    PhysicalPath = element.Attribute("physicalPath").Value,
                    Path = element.Attribute("path").Value,
                    Application = element.Attribute("APP.NAME").Value,
                    Name = element.Attribute("VDIR.NAME").Value,
                });
            }

            return virtualDirectories;
        }

        public static List<ApplicationPool> GetApplicationPools()
        {
            List<ApplicationPool> applicationPool = new List<ApplicationPool>();

            XDocument doc = XDocument.Parse(CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + " list apppool -xml", false)));

            foreach (var element in doc.XPathSelectElements("//APPPOOL"))
            {
                applicationPool.Add(new ApplicationPool
                {
                    Name = element.Attribute("APPPOOL.NAME").Value,
                    PipelineMode = element.Attribute("PipelineMode").Value,
                    RuntimeVersion = element.Attribute("RuntimeVersion").Value,
                    State = element.Attribute("state").Value
                });
            }

            return applicationPool;
        }

        /// <summary>
        /// Check shared by every command: a nonzero exit code raises a plain Exception; otherwise
        /// the captured output is returned for parsing. Callers that only change configuration
        /// discard it.
        /// </summary>
        private static string CheckExitCode(ProcessHelperResult app)
        {
            if (app.ExitCode != 0)
            {
                throw new Exception("exit code diverso da zero");
            }

            return app.Output;
        }

        /// <summary>
        /// Removes every double quote rather than escaping it, so a value cannot close the quoted
        /// argument it is placed in; null passes through unchanged.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            return value == null ? null : value.Replace("\"", string.Empty);
        }

        /// <summary>
        /// The identity switch is added only for a non-empty identity, so otherwise the identity is
        /// left unspecified; the overload below also sets the managed runtime version.
        /// </summary>
        public static void CreateApplicationPool(string name, string identity = null)
        {
            StringBuilder command = new StringBuilder();

            command.AppendFormat(" add apppool /name:\"{0}\"", EscapeArgument(name));

            if (!string.IsNullOrEmpty(identity))
            {
                command.AppendFormat(" /processModel.identityType:\"{0}\"", EscapeArgument(identity));
            }

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static void CreateApplicationPool(string name, string runtimeVersion, string identity = null)
        {
            StringBuilder command = new StringBuilder();

            command.AppendFormat(" add apppool /name:\"{0}\"", EscapeArgument(name));
            command.AppendFormat(" /managedRuntimeVersion:\"{0}\"", EscapeArgument(runtimeVersion));
            if (!string.IsNullOrEmpty(identity))
            {
                command.AppendFormat(" /processModel.identityType:\"{0}\"", EscapeArgument(identity));
            }

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static void CreateApplication(string parentSite, string path, string physicalpath = null, string applicationPool = null,
                                             ProtocolEnum enabledProtocols = ProtocolEnum.None)
        {
            StringBuilder command = new StringBuilder();

            command.AppendFormat(" add app /site.name:\"{0}\"", EscapeArgument(parentSite));

            // appcmd application paths are site-relative and start with '/', so "api" becomes
            // "/api" while "/api" is left alone; path must not be null.
            if (!path.StartsWith("/"))
            {
                path = "/" + path;
            }

            command.AppendFormat(" /path:\"{0}\"", EscapeArgument(path));

            if (!string.IsNullOrEmpty(physicalpath))
            {
                command.AppendFormat(" /physicalpath:\"{0}\"", EscapeArgument(physicalpath));
            }

            if (!string.IsNullOrEmpty(applicationPool))
            {
                command.AppendFormat(" /applicationPool:\"{0}\"", EscapeArgument(applicationPool));
            }

            if (enabledProtocols != ProtocolEnum.None)
            {
                // Flags are expanded to protocol names and joined, so http | tcp (value 10)
                // becomes "http,net.tcp"; None skips the switch entirely.
                command.AppendFormat(" /enabledProtocols:\"{0}\"", string.Join(",", ConvertProtocolToString(enabledProtocols)));
            }

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static void CreateVirtualDirectory(string parentSite, string path, string physicalpath = null)
        {
            StringBuilder command = new StringBuilder();

            // Same leading-slash step as CreateApplication, applied before the path is written
            // into the command.
            if (!path.StartsWith("/"))
            {
                path = "/" + path;
            }

            command.AppendFormat(" add vdir /site.name:\"{0}\" /path:\"{1}\"", EscapeArgument(parentSite), EscapeArgument(path));

            if (!string.IsNullOrEmpty(physicalpath))
            {
                command.AppendFormat(" /physicalpath:\"{0}\"", EscapeArgument(physicalpath));
            }

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static void UpdateVirtualDirectory(string name, string physicalpath)
        {
            StringBuilder command = new StringBuilder();

            // Here the virtual directory is addressed by its full appcmd name; without a physical
            // path the command is sent with no property to change.
            command.AppendFormat(" set vdir \"{0}\"", EscapeArgument(name));

            if (!string.IsNullOrEmpty(physicalpath))
            {
                command.AppendFormat(" /physicalpath:\"{0}\"", EscapeArgument(physicalpath));
            }

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static void UpdateApplicationPool(string appName, string applicationPool)
        {
            StringBuilder command = new StringBuilder();

            command.Append(" set app ");
            // appcmd names applications as site name plus path; a name with no slash is treated as
            // a site name and given a trailing '/', so "Default Web Site" targets that site's root
            // application.
            if (appName.IndexOf("/") == -1)
            {
                appName = appName + "/";
            }

            command.AppendFormat(" /app.name:\"{0}\"", EscapeArgument(appName));

            if (!string.IsNullOrEmpty(applicationPool))
            {
                command.AppendFormat(" /applicationPool:\"{0}\"", EscapeArgument(applicationPool));
            }

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static void AddBindingToSite(string name, SiteBinding binding, bool addCertificate = true)
        {
            AddBindingToSiteCore(name, binding);

            // The binding is written to the site first. Only for https with addCertificate set
            // does the method then look up the certificate by CertificateCN, so a missing
            // certificate throws after the binding has already been added.
            bool IsSecuredProtocol = (binding.Protocol == ProtocolEnum.https);
            if (IsSecuredProtocol & addCertificate)
            {
                X509Certificate2 certificate = GetCertificate(binding.CertificateCN);
                CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog($@"netsh http add sslcert ipport={(binding.IpAddress == "*" ? "0.0.0.0" : binding.IpAddress)}:{binding.Port} certhash={certificate.Thumbprint} appid={{{Guid.NewGuid().ToString()}}}", false));
            }
        }

        private static void AddBindingToSiteCore(string name, SiteBinding binding)
        {
            StringBuilder command = new StringBuilder();

            command.AppendFormat(" set site /site.name:\"{0}\"", EscapeArgument(name));
            // bindingInformation is written in the same order ParseToSiteBindings reads it: port
            // then IP for net.tcp ("808:*"), and IP, port and host for the others ("*:443:host").
            // Only the first protocol name is used, so Protocol is expected to hold a single flag.
            if (binding.Protocol == ProtocolEnum.tcp)
            {
                command.AppendFormat(" /+bindings.[protocol='{0}',bindingInformation='{2}:{1}']", ConvertProtocolToString(binding.Protocol)[0], binding.IpAddress, binding.Port);
            }
            else
            {
                command.AppendFormat(" /+bindings.[protocol='{0}',bindingInformation='{1}:{2}:{3}']", ConvertProtocolToString(binding.Protocol)[0], binding.IpAddress, binding.Port, binding.HostName);
            }

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static List<RecycleTime> GetRecycleTimes(string appPoolName)
        {
            List<RecycleTime> recycleTimeList = new List<RecycleTime>();

            // Lists one pool with /config, which returns its configuration XML; each child of
            // recycling/periodicRestart/schedule carries a value such as "03:00:00" that
            // TimeSpan.Parse turns into a RecycleTime.
            XDocument doc = XDocument.Parse(CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + string.Format(" list apppool \"{0}\" /config", EscapeArgument(appPoolName)), false)));

            foreach (var element in doc.XPathSelectElements(@"//add/recycling/periodicRestart/schedule/*"))
            {
                TimeSpan recycleTimeSpan = TimeSpan.Parse(element.GetAttributeValue<String>("value"));

                recycleTimeList.Add(new RecycleTime
                {
                    RecycleTimeValue = recycleTimeSpan
                });
            }

            return recycleTimeList;
        }

        public static void SetRecycleTime(string appPoolName, RecycleTime recycleTime)
        {
            StringBuilder command = new StringBuilder();

            // The /+ prefix adds a new schedule entry to the named pool rather than replacing the
            // list, and /commit:apphost writes it to the server-level configuration. The TimeSpan
            // uses its default ToString, so 3 hours gives 03:00:00.
            command.AppendFormat(" set config -section:system.applicationHost/applicationPools /+\"[name = '{0}'].recycling.periodicRestart.schedule.[value = '{1}']\" /commit:apphost", EscapeArgument(appPoolName), recycleTime.RecycleTimeValue);

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        /// <summary>
        /// Looks in the local machine's personal store, first for a matching full subject
        /// distinguished name and then, if none matches, by subject name. Invalid or expired
        /// certificates are not filtered out, because validOnly is false. The first match is
        /// returned, and no match raises an exception.
        /// </summary>
        private static X509Certificate2 GetCertificate(string cn)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection fcollection = store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, cn, false);
            if (fcollection.Count == 0)
            {
                fcollection = store.Certificates.Find(X509FindType.FindBySubjectName, cn, false);
            }

            store.Close();

            if (fcollection.Count > 0)
            {
                return fcollection[0];
            }

            throw new Exception("certificate not found");
        }

        /// <summary>
        /// Returns null when no certificate comes from the given issuer and the certificate when
        /// exactly one does; it throws when more than one matches, so callers can tell absence from
        /// ambiguity.
        /// </summary>
        public static X509Certificate2 GetCertificateByIssuerName(string cn)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection fcollection = store.Certificates.Find(X509FindType.FindByIssuerDistinguishedName, cn, false);
            store.Close();

            if (fcollection.Count == 0)
            {
                return null;
            }
            else if (fcollection.Count == 1)
            {
                return fcollection[0];
            }

            throw new Exception("certificate duplicated");
        }

        public static void RemoveBindingFromSite(string name, SiteBinding binding, bool removeCertificate = true)
        {
            // Mirror of AddBindingToSite: the site binding is removed first, then for https the
            // SSL certificate registration on the same IP and port is deleted, with "*" again sent
            // as 0.0.0.0.
            RemoveBindingFromSiteCore(name, binding);

            bool IsSecuredProtocol = (binding.Protocol == ProtocolEnum.https);
            if (IsSecuredProtocol & removeCertificate)
            {
                CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog($@"netsh http delete sslcert ipport={(binding.IpAddress == "*" ? "0.0.0.0" : binding.IpAddress)}:{binding.Port}", false));
            }
        }

        private static void RemoveBindingFromSiteCore(string name, SiteBinding binding)
        {
            StringBuilder command = new StringBuilder();

            command.AppendFormat(" set site /site.name:\"{0}\"", EscapeArgument(name));
            if (binding.Protocol == ProtocolEnum.tcp)
            {
                command.AppendFormat(" /-bindings.[protocol='{0}',bindingInformation='{2}:{1}']", ConvertProtocolToString(binding.Protocol)[0], binding.IpAddress, binding.Port);
            }
            else
            {
                command.AppendFormat(" /-bindings.[protocol='{0}',bindingInformation='{1}:{2}:{3}']", ConvertProtocolToString(binding.Protocol)[0], binding.IpAddress, binding.Port, binding.HostName);
            }

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static void RemoveApplication(string parentSite, string path)
        {
            StringBuilder command = new StringBuilder();

            // The application is addressed as site/path, so "Default Web Site" and "api" give
            // "Default Web Site/api"; unlike CreateApplication, no slash is added here.
            command.AppendFormat(" delete app \"{0}/{1}\"", EscapeArgument(parentSite), EscapeArgument(path));

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        public static void RemoveApplicationPool(string name)
        {
            StringBuilder command = new StringBuilder();

            // Deletes the pool by name; appcmd's exit code decides whether this throws.
            command.AppendFormat(" delete apppool \"{0}\"", EscapeArgument(name));

            CheckExitCode(ProcessHelper.ExecuteCmdWithOutputLog(mAppCmd + command.ToString(), false));
        }

        /// <summary>
        /// Tests each flag separately and returns the names in the fixed order http, https,
        /// net.tcp; None yields an empty array.
        /// </summary>
        private static string[] ConvertProtocolToString(ProtocolEnum enabledProtocols)
        {
            List<string> list = new List<string>();

            if ((enabledProtocols & ProtocolEnum.http) == ProtocolEnum.http)
            {
                list.Add("http");
            }

            if ((enabledProtocols & ProtocolEnum.https) == ProtocolEnum.https)
            {
                list.Add("https");
            }

            if ((enabledProtocols & ProtocolEnum.tcp) == ProtocolEnum.tcp)
            {
                list.Add("net.tcp");
            }

            return list.ToArray();
        }

        public class Site
        {
            public string Name { get; set; }
            public int Id { get; set; }
            public string State { get; set; }

            public List<SiteBinding> Bindings { get; set; }
        }

        public class SiteBinding
        {
            /// <summary>
            /// IpAddress defaults to "*", the IIS wildcard for all addresses, so a binding built
            /// without an address is written with "*".
            /// </summary>
            public SiteBinding()
            {
                IpAddress = "*";
            }

            public int Port { get; set; }
            public ProtocolEnum Protocol { get; set; }
            public string IpAddress { get; set; }
            public string HostName { get; set; }
            /// <summary>
            /// Common name used only when AddBindingToSite registers an https certificate.
            /// </summary>
            public string CertificateCN { get; set; }
        }

        public class Application
        {
            public string Name { get; set; }
            public string Path { get; set; }
            public string Site { get; set; }
            public string Pool { get; set; }
        }

        public class ApplicationPool
        {
            public string Name { get; set; }
            public string PipelineMode { get; set; }
            public string State { get; set; }
            public string RuntimeVersion { get; set; }
        }

        public class RecycleTime
        {
            public TimeSpan RecycleTimeValue { get; set; }
        }

        public class VirtualDirectory
        {
            public string PhysicalPath { get; set; }
            public string Path { get; set; }
            public string Name { get; set; }
            public string Application { get; set; }
        }

        /// <summary>
        /// The values are distinct bits, so several protocols can be combined in one value for
        /// CreateApplication; the byte base limits the range to 0–255.
        /// </summary>
        public enum ProtocolEnum : byte
        {
            None = 0,
            http = 2,
            https = 4,
            tcp = 8
        }
    }
}
