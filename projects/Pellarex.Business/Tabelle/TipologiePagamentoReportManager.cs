namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class TipologiePagamentoReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Direct cast, so an entity of another type throws InvalidCastException.
        /// </summary>
        public TipologiePagamentoReportEntity Entity => (TipologiePagamentoReportEntity)this.mEntity;

        public TipologiePagamentoReportManager()
        {
        }

        /// <summary>
        /// lista dei pagamenti
        /// </summary>
        /// <value>
        /// The pagamenti.
        /// </value>
        public CodeControlDescriptor Pagamenti { get; protected set; }

        public override void OnInit()
        {
            // Pagamenti must already be assigned when OnInit runs, because its view is set right
            // after.
            this.mServerCommand = this.CreateCommand<ReportCommand>();

            // vista delle tipologie di pagamento da cui recuperarle per la combo
            this.Pagamenti.ViewName = "TipologiePagamento";
        }
    }
}
