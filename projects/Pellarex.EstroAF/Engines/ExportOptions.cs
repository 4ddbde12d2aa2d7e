/*
 * Carries export settings: an EmptyLog and 30 for both timeouts by default. The zip version
 * override and the script-download callback stay null unless a caller sets them.
 */
using System;
using Pellarex.Engines.DatabaseUpdater.Facade;

namespace Pellarex.Engines
{
    public class ExportOptions
    {
        public ExportOptions()
        {
            Log = new EmptyLog();
            CommandTimeout = 30;
            ConnectionTimeout = 30;
        }
        public IDatabaseUpdaterLog Log { get; set; }

        public int CommandTimeout { get; set; }

        public int ConnectionTimeout { get; set; }

        public string ZipVersionOverride { get; set; }

        public Action<string, string, IDatabaseUpdaterLog> OverrideDownloadScript { get; set; }
    }
}
