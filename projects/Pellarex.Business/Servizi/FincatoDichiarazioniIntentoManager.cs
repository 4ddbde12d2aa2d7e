/*
 * Prepares a report form with a counterparty code field whose view and editability follow the
 * entity's TipoAnagrafica. These are set on load and again whenever the type changes, and each
 * type change also clears the chosen counterparty id. TipoDichiarazione is made read-only once
 * data is loaded.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Servizi {
    public class FincatoDichiarazioniIntentoManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public FincatoDichiarazioniIntentoManager() { }
        public new FincatoDichiarazioniIntentoEntity Entity {
            get { return mEntity as FincatoDichiarazioniIntentoEntity; }
        }
        public CodeControlDescriptor Controparte { get; protected set; }
        public ControlDescriptor TipoDichiarazione { get; protected set; }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            ImpostaViewNameControparte();
            TipoDichiarazione.IsReadOnly = true;
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            // nameof yields the plain string TipoAnagrafica, which is compared with the property
            // name carried by the change event.
            if (e.Property == nameof(Entity.TipoAnagrafica)) {
                Entity.IdAnagrafica = 0;
                ImpostaViewNameControparte();
            }
        }
        /// <summary>
        /// Nessuno locks the field on the client view, while Fornitore and Cliente unlock it on
        /// their own views. Any other value leaves the previous settings in place.
        /// </summary>
        private void ImpostaViewNameControparte() {
            switch (Entity.TipoAnagrafica) {
                case Pellarex.Enum.TipoAnagrafica.Nessuno:
                    Controparte.IsReadOnly = true;
                    Controparte.ViewName = "AnagraficaClienti";
                    break;
                case Pellarex.Enum.TipoAnagrafica.Fornitore:
                    Controparte.ViewName = "AnagraficaFornitori";
                    Controparte.IsReadOnly = false;
                    break;
                case Pellarex.Enum.TipoAnagrafica.Cliente:
                    Controparte.ViewName = "AnagraficaClienti";
                    Controparte.IsReadOnly = false;
                    break;

            }
        }
    }
}
