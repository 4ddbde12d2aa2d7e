/*
 * Carries the settings for applying a zipped script set. The constructor sets an EmptyLog, 30 for
 * both timeouts, no include folders, no release update and an empty target release.
 */
using Pellarex.Engines.DatabaseUpdater.Facade;

namespace Pellarex.Engines
{
    public class ApplyZippedScriptOptions
    {
        public ApplyZippedScriptOptions()
        {
            Log = new EmptyLog();
            CommandTimeout = 30;
            ConnectionTimeout = 30;
            IncludeFolders = null;
            UpdateRelease = false;
            UpdateToRelease = string.Empty;
        }
        public IDatabaseUpdaterLog Log { get; set; }

        public int CommandTimeout { get; set; }

        public int ConnectionTimeout { get; set; }

        public string IncludeFolders { get; set; }
        public bool UpdateRelease { get; set; }

        public string UpdateToRelease { get; set; }
    }
}
