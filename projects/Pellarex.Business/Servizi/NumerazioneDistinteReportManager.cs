/*
 * Sets up the lookups for a numbering report on bank, payment and bill slips. OnInit creates the
 * report command, fixes the fiscal-year lookup and gives the numbering-class lookup a default view
 * and a filter callback. OnDataLoaded then switches that view to match the loaded document type.
 * The callback reads EsercizioDa from the entity each time it is invoked, so it uses the value
 * current at that moment and not the one at setup.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class NumerazioneDistinteReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public new NumerazioneDistinteReportEntity Entity {
            get { return (NumerazioneDistinteReportEntity)mEntity; }
        }
        public NumerazioneDistinteReportManager() { }
        public CodeControlDescriptor ClasseNumerazione { get; protected set; }
        public CodeControlDescriptor Esercizi { get; protected set; }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            // Attached before any data is loaded; the callback touches the entity only when it
            // runs.
            ClasseNumerazione.BrowserFilter = ClasseNumerazione_BrowserFilter;
            // Default view. OnDataLoaded replaces it based on the document type.
            ClasseNumerazione.ViewName = "NumerazioneDistinteIncassi";
            Esercizi.ViewName = "Esercizi";
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();

            // Types not listed keep the view set in OnInit.
            switch (Entity.TipoDocumento) {
                // DistintaBanca maps to the same view as the default, so it changes nothing.
                // DistintaPagamenti switches the lookup to the payments view.
                case TipologiaDocumento.DistintaBanca:
                    ClasseNumerazione.ViewName = "NumerazioneDistinteIncassi";
                    break;
                case TipologiaDocumento.DistintaPagamenti:
                    ClasseNumerazione.ViewName = "NumerazioneDistintePagamenti";
                    break;
                case TipologiaDocumento.DistintaEffetti:
                    ClasseNumerazione.ViewName = "NumerazioneDistinteEffetti";
                    break;
            }
        }
        private void ClasseNumerazione_BrowserFilter(BrowserFilterArg arg) {
            // Zero lists numbering classes for every fiscal year; otherwise only those for exactly
            // the starting year.
            if (Entity.EsercizioDa != 0) {
                // With EsercizioDa = 5, only classes whose CodEsercizio equals 5 are listed, not
                // those for 6.
                arg.Filters.Add(new DataParameter("CodEsercizio", Entity.EsercizioDa));
            }
        }
    }
}
