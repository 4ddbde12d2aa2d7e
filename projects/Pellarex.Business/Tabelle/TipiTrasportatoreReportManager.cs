/*
 * Backs a report screen whose Codici picker is bound to the TipiTrasportatore view. OnInit creates
 * the report command and sets the view, and the load override just calls the base.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class TipiTrasportatoreReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The direct cast throws InvalidCastException on a mismatched entity.
        /// </summary>
        public TipiTrasportatoreReportEntity Entity => (TipiTrasportatoreReportEntity)this.mEntity;

        public TipiTrasportatoreReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "TipiTrasportatore";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
