/*
 * Backs a report screen whose Codici picker is bound to the CausaliTrasporto view. OnInit creates
 * the report command and sets the view, and the load override just defers to the base.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class CausaliTrasportoReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The direct cast throws if mEntity is not a CausaliTrasportoReportEntity.
        /// </summary>
        public CausaliTrasportoReportEntity Entity => (CausaliTrasportoReportEntity)this.mEntity;

        public CausaliTrasportoReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "CausaliTrasporto";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
