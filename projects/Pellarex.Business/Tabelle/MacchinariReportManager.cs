/*
 * Backs a report screen without code pickers. Its setup consists only of creating the report
 * command in OnInit.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class MacchinariReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The direct cast throws on a mismatched entity.
        /// </summary>
        public MacchinariReportEntity Entity => (MacchinariReportEntity)this.mEntity;

        public MacchinariReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }
    }
}
