/*
 * Carries schema-update settings. The constructor sets an EmptyLog, 30 for both timeouts, a
 * do-nothing step callback, the template as the default-value source, and turns on single-user
 * mode and the release value update. The drop, disable, Azure and predefined-data flags default to
 * false.
 */
using System;
using Pellarex.Engines.DatabaseUpdater.Facade;

namespace Pellarex.Engines
{
    public class UpdateOptions
    {
        public UpdateOptions()
        {
            Log = new EmptyLog();
            CommandTimeout = 30;
            ConnectionTimeout = 30;
            // The default is a no-op rather than null, so the callback can be invoked without a
            // null check unless a caller assigns null.
            CustomizeStepCallback = (UpdateSteps s, EstroAF.DataDB d, IDatabaseUpdaterLog l) => { };
            DefaultValueSource = DefaultValueSource.Template;
            SetSingleUser = true;
            ExtractScriptFromSource = false;
            UpdateSysReleaseValue = true;
        }

        public int CommandTimeout { get; set; }

        public int ConnectionTimeout { get; set; }

        public Action<UpdateSteps, Pellarex.EstroAF.DataDB, IDatabaseUpdaterLog> CustomizeStepCallback { get; set; }

        public bool DropAllIndexesBeforeUpdate { get; set; }

        public bool DropAllReleationsBeforeUpdate { get; set; }

        public bool DropAllDefaultsBeforeUpdate { get; set; }

        public bool DisableAllTrigersBeforeUpdate { get; set; }

        public bool SetSingleUser { get; set; }

        public bool IsSqlAzure { get; set; }

        public DefaultValueSource DefaultValueSource { get; set; }

        public IDatabaseUpdaterLog Log { get; set; }

        public bool ExtractScriptFromSource { get; set; }

        public bool DoNotCopyPredefinedData { get; set; }

        public bool UpdateSysReleaseValue { get; set; }

        public string CachedTemplateFullFileName { get; set; }
    }
}
