/*
 * Sets up a report screen. OnInit runs the base initialisation, creates the report command and
 * binds the Codici picker to the Porti view.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class PortiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The as cast gives null instead of throwing on a mismatched entity.
        /// </summary>
        public PortiReportEntity Entity => this.mEntity as PortiReportEntity;

        public PortiReportManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "Porti";
        }
    }
}
