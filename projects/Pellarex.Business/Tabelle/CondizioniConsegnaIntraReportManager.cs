/*
 * Backs a report screen whose Codici picker reads from the CondConsegnaIntra view. OnInit creates
 * the report command and sets that view, and the load override just calls the base.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class CondizioniConsegnaIntraReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The direct cast throws InvalidCastException when mEntity is of another type.
        /// </summary>
        public CondizioniConsegnaIntraReportEntity Entity => (CondizioniConsegnaIntraReportEntity)this.mEntity;

        public CondizioniConsegnaIntraReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "CondConsegnaIntra";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
