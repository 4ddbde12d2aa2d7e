using System.Linq;
using System.Net.NetworkInformation;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Informazioni sulle schede di rete della macchina.
    /// </summary>
    public static class NetworkHelper
    {
        /// <summary>
        /// Indirizzo MAC della scheda di rete più veloce, as hex digits without separators
        /// (e.g. "00155D0A1B2C"). Only adapters that are up count, loopback and tunnels excluded;
        /// with none it is an empty string. The mirror-table sync and the application server on
        /// the same host both compute it to check the sync-data request.
        /// </summary>
        public static string GetMacAddressOfFastestNetworkAdapter()
        {
            var adapter = NetworkInterface.GetAllNetworkInterfaces()
                .Where(a => a.OperationalStatus == OperationalStatus.Up
                    && a.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && a.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                .OrderByDescending(a => a.Speed)
                .FirstOrDefault();

            return adapter == null ? string.Empty : adapter.GetPhysicalAddress().ToString();
        }
    }
}
