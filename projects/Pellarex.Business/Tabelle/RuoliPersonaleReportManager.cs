namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    /// <summary>
    /// Gestione della classe tabella RuoliPersonale stampata in Report
    /// </summary>
    public class RuoliPersonaleReportManager : UIManagerBase
    {
        /// <summary>
        /// This holds a CardCommand rather than a ReportCommand, and it is assigned only in OnInit.
        /// </summary>
        protected CardCommand mServerCommand;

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
            // Initialisation only creates the card command.
            this.mServerCommand = this.CreateCommand<CardCommand>();
        }
    }
}
