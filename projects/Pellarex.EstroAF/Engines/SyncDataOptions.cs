/*
 * Carries data-sync settings: an EmptyLog and 30 for both timeouts by default. The table override
 * list, filter callback and pre- and post-sync actions stay null unless set, and both dates
 * default to DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using Pellarex.Engines.DatabaseUpdater.Facade;

namespace Pellarex.Engines
{
    public class SyncDataOptions
    {
        public SyncDataOptions()
        {
            Log = new EmptyLog();
            CommandTimeout = 30;
            ConnectionTimeout = 30;
        }
        public IDatabaseUpdaterLog Log { get; set; }

        public int CommandTimeout { get; set; }

        public int ConnectionTimeout { get; set; }

        public bool DirectToTable { get; set; }

        public List<string> OverrideTables { get; set; }

        public Func<string, EstroAF.DataParameters> FilterDataCallback { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime StopDate { get; set; }

        /// <summary>
        /// Starts as an empty dictionary rather than null, so it can be read without a null check;
        /// each string key maps to a set of strings.
        /// </summary>
        public Dictionary<string, HashSet<string>> ExcludedFields { get; set; } = new Dictionary<string, HashSet<string>>();

        public Action<List<string>> PreSyncOperation { get; set; }

        public Action<List<string>> PostSyncOperation { get; set; }
    }
}
