/*
 * Configures the accounting numbering report. OnInit creates the report command, sets the
 * fiscal-year lookup and gives the journal lookup the definitive view and a year filter.
 * OnDataLoaded switches the journal view between definitive and provisional entries based on
 * TipoNumerazione. The filter callback reads EsercizioDa each time it runs, so later edits to the
 * year take effect.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class NumerazioniContabiliReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public new NumerazioniContabiliReportEntity Entity {
            get { return (NumerazioniContabiliReportEntity)mEntity; }
        }
        public NumerazioniContabiliReportManager() { }
        public CodeControlDescriptor Sezionale { get; protected set; }
        public CodeControlDescriptor Esercizi { get; protected set; }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;
            Sezionale.ViewName = "SezionaliContabili";
            Esercizi.ViewName = "Esercizi";
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            // Definitive and provisional entries use separate journal views; other values keep the
            // view set in OnInit.
            switch (Entity.TipoNumerazione) {
                // Restates the OnInit view, so reloading a provisional entity as definitive does
                // not keep the provisional view.
                case TipoPrimaNota.Definitiva:
                    Sezionale.ViewName = "SezionaliContabili";
                    break;
                case TipoPrimaNota.Provvisoria:
                    Sezionale.ViewName = "SezionaliContabiliProvv";
                    break;
            }
        }
        private void Sezionale_BrowserFilter(BrowserFilterArg arg) {
            // Zero lists journals for every fiscal year; otherwise only those for exactly the
            // starting year.
            if (Entity.EsercizioDa != 0) {
                // EsercizioDa = 4 lists only journals whose CodEsercizio is 4.
                arg.Filters.Add(new DataParameter("CodEsercizio", Entity.EsercizioDa));
            }
        }
    }
}
