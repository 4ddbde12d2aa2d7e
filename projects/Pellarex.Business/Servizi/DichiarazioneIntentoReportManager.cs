/*
 * Sets up a report form where the user picks a counterparty and then one of its
 * DichiarazioniIntento rows. The counterparty field's view and read-only state follow
 * TipoAnagrafica; they are applied on load and again on every type change. The declaration browser
 * is filtered by the chosen counterparty or, when none is chosen, by the type. Changes cascade
 * downward: a new type clears both the counterparty and the declaration, and a new counterparty
 * clears the declaration.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class DichiarazioneIntentoReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public DichiarazioneIntentoReportManager() { }
        public new DichiarazioneIntentoReportEntity Entity {
            get { return mEntity as DichiarazioneIntentoReportEntity; }
        }
        public CodeControlDescriptor Controparte { get; protected set; }
        public CodeControlDescriptor DichiarazioneIntento { get; protected set; }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            DichiarazioneIntento.BrowserFilter = DichiarazioneIntento_BrowserFilter;
            DichiarazioneIntento.ViewName = "DichiarazioniIntento";
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            ImpostaControparte();
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            base.OnDataChanged(e);
            switch (e.Property) {
                case "TipoAnagrafica":
                    ImpostaControparte();
                    // Cleared after ImpostaControparte so the field reopens empty against its new
                    // view. The declaration is cleared as well because it belonged to the old
                    // counterparty.
                    Entity.IdAnagrafica = 0;
                    Entity.IdDichiarazione = 0;
                    break;
                case "IdAnagrafica":
                    Entity.IdDichiarazione = 0;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The counterparty takes precedence over the type. When IdAnagrafica is set, only that id
        /// is filtered. Otherwise a type other than Nessuna filters by its integer value, and with
        /// neither set no filter is added. Both filters target the STDDichiarazioniIntento table.
        /// </summary>
        private void DichiarazioneIntento_BrowserFilter(BrowserFilterArg arg) {
            if (Entity.IdAnagrafica != 0) {
                arg.Filters.Add(new DataParameter("IdAnagrafica", Entity.IdAnagrafica) { TableName = "STDDichiarazioniIntento" });
            } else if (Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna) {
                arg.Filters.Add(new DataParameter("TipoAnagrafica", (int)Entity.TipoAnagrafica) { TableName = "STDDichiarazioniIntento" });
            }
        }
        /// <summary>
        /// Nessuna locks the field but still points it at AnagraficaClienti. Any type not listed
        /// falls to default and leaves the view and lock as they were.
        /// </summary>
        private void ImpostaControparte() {
            switch (Entity.TipoAnagrafica) {
                case TipoAnagraficaOperativa.Nessuna:
                    Controparte.IsReadOnly = true;
                    Controparte.ViewName = "AnagraficaClienti";
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    Controparte.ViewName = "AnagraficaFornitori";
                    Controparte.IsReadOnly = false;
                    break;
                case TipoAnagraficaOperativa.Generica:
                    Controparte.ViewName = "AnagraficaClienti";
                    Controparte.IsReadOnly = false;
                    break;
                default:
                    break;
            }
        }
    }
}
