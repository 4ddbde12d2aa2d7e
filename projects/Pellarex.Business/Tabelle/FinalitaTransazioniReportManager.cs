/*
 * Backs a report screen with no code pickers. OnInit only creates the report command kept in
 * mServerCommand.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class FinalitaTransazioniReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The direct cast throws on an entity of another type.
        /// </summary>
        public FinalitaTransazioniReportEntity Entity => (FinalitaTransazioniReportEntity)this.mEntity;

        public FinalitaTransazioniReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }
    }
}
