/*
 * Carries data-import settings: an EmptyLog, so Log is non-null unless a caller replaces it, and
 * 30 for both timeouts.
 */
using Pellarex.Engines.DatabaseUpdater.Facade;

namespace Pellarex.Engines
{
    public class ImportDataOptions
    {
        public ImportDataOptions()
        {
            Log = new EmptyLog();
            CommandTimeout = 30;
            ConnectionTimeout = 30;
        }
        public IDatabaseUpdaterLog Log { get; set; }

        public int CommandTimeout { get; set; }

        public int ConnectionTimeout { get; set; }
    }
}
