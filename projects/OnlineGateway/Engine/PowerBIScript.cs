/*
 * Groups the script definitions of one BI script id and version; SyncPowerBIEngine runs Scripts
 * and then records Version.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace OnlineGateway.Engine
{
    public class PowerBIScript
    {
        [ColumnAttribute("IDScript")]
        public int IDScript { get; set; }

        [ColumnAttribute("Version")]
        public int Version { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<PowerBIScriptDefinition> Scripts { get; set; } = new List<PowerBIScriptDefinition>();
    }
}
