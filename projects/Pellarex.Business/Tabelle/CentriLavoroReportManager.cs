/*
 * Backs a report screen with no code pickers. Its only setup is creating the report command in
 * OnInit.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class CentriLavoroReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The direct cast throws on an entity of another type.
        /// </summary>
        public CentriLavoroReportEntity Entity => (CentriLavoroReportEntity)this.mEntity;

        public CentriLavoroReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }
    }
}
