/*
 * Backs a report screen whose Codici picker is bound to the ServiziCPA view. OnInit creates the
 * report command and sets the view, and the load override only calls the base.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class ServiziCPAReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The direct cast throws if mEntity is not a ServiziCPAReportEntity.
        /// </summary>
        public ServiziCPAReportEntity Entity => (ServiziCPAReportEntity)this.mEntity;

        public ServiziCPAReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "ServiziCPA";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
