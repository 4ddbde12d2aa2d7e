/*
 * Plain settings holder for one run: the update action to take plus flags and paths, with no logic
 * or validation of its own.
 */
namespace Pellarex.EstroAF {
    public class ExecutionMode {
        public UpdateActionEnum Action { get; set; }
        public bool QuietMode { get; set; }
        public bool SkipDB { get; set; }
        public bool InstallLastFix { get; set; }
        public string LogPath { get; set; }
        public bool CloudAutoUpdate { get; set; }
        public bool InstallPackage { get; set; }
        public string PackagePath { get; set; }
    }
}
