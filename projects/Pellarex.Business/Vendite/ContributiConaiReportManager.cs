/*
 * Sets up a report filter form. OnInit creates the report command and points the Codici lookup at
 * the ContributiConai view. After load, only the base behaviour runs.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Vendite
{
    public class ContributiConaiReportManager: UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public new ContributiConaiReportEntity Entity => (ContributiConaiReportEntity)mEntity;

        public CodeControlDescriptor Codici { get; protected set; }

        public ContributiConaiReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            Codici.ViewName = "ContributiConai";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
