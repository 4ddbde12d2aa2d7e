/*
 * Sets up a report screen. OnInit runs the base initialisation, creates the report command and
 * binds the Codici picker to the CondizioniPagamento view.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class CondizioniPagamentoReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The as cast returns null instead of throwing when mEntity is of another type.
        /// </summary>
        public CondizioniPagamentoReportEntity Entity => this.mEntity as CondizioniPagamentoReportEntity;

        public CondizioniPagamentoReportManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Codici.ViewName = "CondizioniPagamento";
        }
    }
}
