using Pellarex.EstroAF;
using System;
using System.Linq;

namespace UpdateManager
{
    /// <summary>
    /// Addresses of the updates server used by the download options, built on DownloadOption.Server.
    /// </summary>
    public static class ServerURL
    {
        /// <summary>
        /// Turns an installed version such as "4.1.005" into the server form "4.1.5": every numeric
        /// part loses its leading zeros, any other part is kept as it is.
        /// </summary>
        public static string DecodeVersion(string version)
        {
            return string.Join(".", version.Trim().Split('.').Select(a => int.TryParse(a, out int n) ? n.ToString() : a));
        }

        /// <summary>
        /// Fixes published for a major.minor version, e.g. "4.1".
        /// </summary>
        public static string GetFixesURL(string version)
        {
            return string.Format("{0}/api/Fixes?version={1}", DownloadOption.Server, Uri.EscapeDataString(version));
        }

        /// <summary>
        /// Content of a fix file, part by part. The URL ends with "&amp;part=" so that the proxy
        /// appends the part number to it.
        /// </summary>
        public static string GetFixFileContentURL(int id)
        {
            return string.Format("{0}/api/FixFileContent?id={1}&part=", DownloadOption.Server, id);
        }
    }
}
