/*
 * Configures the numbering report for fixed-asset movements. OnInit creates the report command and
 * gives the class lookup the NumerazioneCespiti view and a fiscal-year filter callback. No handler
 * changes the view after loading, so it stays the same for every entity.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class NumerazioneMovimentiCespitiReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public new NumerazioneMovimentiCespitiReportEntity Entity {
            get { return (NumerazioneMovimentiCespitiReportEntity)mEntity; }
        }

        public CodeControlDescriptor Classe { get; protected set; }

        public NumerazioneMovimentiCespitiReportManager() { }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            Classe.BrowserFilter = Classe_BrowserFilter;
            Classe.ViewName = "NumerazioneCespiti";
        }

        private void Classe_BrowserFilter(BrowserFilterArg arg) {
            // Zero lists classes for every fiscal year; otherwise only those for exactly the
            // starting year.
            if (Entity.EsercizioDa != 0) {
                // EsercizioDa is passed unchanged, so EsercizioDa = 3 lists only classes whose
                // CodEsercizio is 3.
                arg.Filters.Add(new DataParameter("CodEsercizio", Entity.EsercizioDa));
            }
        }
    }
}
