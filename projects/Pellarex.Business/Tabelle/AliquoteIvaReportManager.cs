/*
 * Sets up a report screen. OnInit runs the base initialisation, creates the report command and
 * points the CodiceAliquota code picker at the AliquoteIva view.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class AliquoteIvaReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Because of the as cast, Entity is null rather than throwing when mEntity holds another
        /// type.
        /// </summary>
        public AliquoteIvaReportEntity Entity => this.mEntity as AliquoteIvaReportEntity;

        public AliquoteIvaReportManager()
        {
        }

        public CodeControlDescriptor CodiceAliquota { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.CodiceAliquota.ViewName = "AliquoteIva";
        }
    }
}
