/*
 * Sets up a report filter form. OnInit creates the report command and points the Codici lookup at
 * the ProprietaDocEme view. After load, only the base behaviour runs.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;


namespace Pellarex.Vendite
{
    public class ProprietaVenditaReportManager: UIManagerBase
    {

        protected ReportCommand mServerCommand;

        public new ProprietaVenditaReportEntity Entity => (ProprietaVenditaReportEntity)mEntity;

        public CodeControlDescriptor Codici { get; protected set; }

        public ProprietaVenditaReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            Codici.ViewName = "ProprietaDocEme";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
