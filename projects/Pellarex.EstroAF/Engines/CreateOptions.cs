/*
 * Carries settings for creating a database: an EmptyLog, 30 for both timeouts and a 10-second
 * delay between connection-test retries. The retry count, edition and elastic pool name keep their
 * type defaults (0, the enum default, null).
 */
using Pellarex.Engines.DatabaseUpdater.Facade;

namespace Pellarex.Engines
{
    public class CreateOptions
    {
        public CreateOptions()
        {
            Log = new EmptyLog();
            CommandTimeout = 30;
            ConnectionTimeout = 30;
            ConnectionTestRetryDelay = 10; // Secondi da aspettare tra un retry e l'altro
        }
        public IDatabaseUpdaterLog Log { get; set; }

        public int CommandTimeout { get; set; }

        public int ConnectionTimeout { get; set; }

        public DatabaseEdition DatabaseEdition { get; set; }

        public int ConnectionTestRetryNumber { get; set; }

        public int ConnectionTestRetryDelay { get; set; }

        public string ElasticPoolName { get; set; }
    }
}
