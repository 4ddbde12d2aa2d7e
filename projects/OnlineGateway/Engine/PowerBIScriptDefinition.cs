/*
 * One named SQL script inside a PowerBIScript; SyncPowerBIEngine orders definitions by IdRiga and
 * splits ScriptDefinition into batches on GO lines.
 */
using Pellarex.EstroAF;

namespace OnlineGateway.Engine
{
    public class PowerBIScriptDefinition
    {
        [ColumnAttribute("Name")]
        public string Name { get; set; }
        [ColumnAttribute("ScriptDefinition")]
        public string ScriptDefinition { get; set; }
        [ColumnAttribute("IdRiga")]
        public int IdRiga { get; set; }
    }
}
