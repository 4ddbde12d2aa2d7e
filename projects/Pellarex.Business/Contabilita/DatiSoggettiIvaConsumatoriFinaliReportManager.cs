using EstroAF = Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Manager for the list print of VAT subjects and final consumers.
    /// </summary>
    public class DatiSoggettiIvaConsumatoriFinaliReportManager : EstroAF.UIManagerBase
    {
        /// <summary>
        /// Manager per la maschera di stampa dell'elenco
        /// soggetti iva e consumatori finali.
        /// </summary>
        protected EstroAF.ReportCommand mServerCommand;
        public new DatiSoggettiIvaConsumatoriFinaliReportEntity Entity
        {
            get { return (DatiSoggettiIvaConsumatoriFinaliReportEntity)mEntity; }
        }

        public EstroAF.ControlDescriptor DettaglioAnagrafica { get; protected set; }

        public DatiSoggettiIvaConsumatoriFinaliReportManager() { }

        public override void OnInit()
        {
            // inizializzo il command utilizzato al momento del preview e della stampa
            mServerCommand = CreateCommand<EstroAF.ReportCommand>();
        }

        // Gestisce l'en/disabilitazione del dettaglio
        // per anagrafiche solo se è abilitato il dettaglio per sezionale
        // e per regione contemporaneamente.
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Also applied on load, so a loaded combination is normalised before the user edits
            // it.
            GestisciAbilitazioneDettaglioAnagrafica();
        }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "DettaglioSezionale":
                case "DettaglioRegione":
                    GestisciAbilitazioneDettaglioAnagrafica();
                    break;
            }
        }

        /// <summary>
        /// Registry detail is allowed only when both sezionale and region detail are on. Otherwise
        /// it is locked and forced false, so it cannot stay true while locked.
        /// </summary>
        private void GestisciAbilitazioneDettaglioAnagrafica()
        {
            if (!Entity.DettaglioSezionale || !Entity.DettaglioRegione)
            {
                DettaglioAnagrafica.IsReadOnly = true;
                Entity.DettaglioAnagrafica = false;
            }
            else
            {
                DettaglioAnagrafica.IsReadOnly = false;
            }
        }

    }
}
