namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    /// <summary>
    /// Gestione della classe tabella RuoliPersonale stampata in Report
    /// </summary>
    public class RuoliPersonaleReportManager : UIManagerBase
    {
        /// <summary>
        /// Assigned only in OnInit.
        /// </summary>
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="RuoliPersonaleReportManager" /> class.
        /// </summary>
        public RuoliPersonaleReportManager()
        {
        }

        /// <summary>
        /// Ottiene l'entity.
        /// </summary>
        /// <value>
        /// The entity.
        /// </value>
        public RuoliPersonaleReportEntity Entity => this.mEntity as RuoliPersonaleReportEntity;

        public override void OnInit()
        {
            // Initialisation only creates the report command.
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }
    }
}
