/*
 * Extends the rettifiche wizard for anticipi and posticipi. After the base load it hides one
 * contabilizzazione type from the choices and adapts the simulation grid's columns, and it runs
 * that column logic again whenever TipoContabilizzazione changes. On the CMStampaAnticipiPosticipi
 * action it refreshes the simulation rows and opens the RptSpuntaAnticipiPosticipi report with the
 * rows' table name and the closing exercise code. Every action reaches the base handler first.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Manager del Wizard Contabilizzazione Anticipi Posticipi
    /// </summary>
    public class ContabilizzazioneAnticipiPosticipiManager: ContabilizzazioneRettificheManager
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public ContabilizzazioneAnticipiPosticipiManager()
        {
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // This runs after the base load, so the ControRegistroRettificheRateiRisconti choice
            // is hidden from the TipoContabilizzazione combo in this wizard.
            TipoContabilizzazione.HiddenValues.Add(TipoContabilizzazioneRR.ControRegistroRettificheRateiRisconti);
            GestisciColonneGrigliaSimulazione();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            // The base handler has already run for every action; only the print command adds work
            // here.
            if(action == "CMStampaAnticipiPosticipi")
            {
                StampaAnticipiPosticipi();
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if(e.Property == "TipoContabilizzazione")
            {
                GestisciColonneGrigliaSimulazione();
            }
        }        

        private void StampaAnticipiPosticipi()
        {
            SpuntaPeriodoCompetenzaEntity tempEntity = null;
            tempEntity = mServerCommand.GetEntity<SpuntaPeriodoCompetenzaEntity>("RptSpuntaAnticipiPosticipi");
            // The simulation rows are refreshed first. The report entity then receives only their
            // TableName and the exercise code, not the rows themselves.
            mServerCommand.Refresh(Entity.RigheRateiRiscontiSimulazione);
            tempEntity.GeneraRateiRiscontiAnticipiPosticipiTableName = Entity.RigheRateiRiscontiSimulazione.TableName;
            tempEntity.CodEsercizio = Entity.EsercizioChiusuraEDI.CodiceEsercizio;
            ClientCommand.ShowReport("RptSpuntaAnticipiPosticipi", tempEntity);
        }

        /// <summary>
        /// Metodo utilizzato per nascondere le colonne della griglia di simulazione in funzione del tipo di contabilizzazione selezionato (Anticipo/Posticipo)
        /// </summary>
        private void GestisciColonneGrigliaSimulazione()
        {
            // Anticipi hides the exercise quota and days and shows the remaining quota and days,
            // and Posticipi does the reverse. Any other type leaves the hidden columns as they
            // were.
            if(Entity.TipoContabilizzazione == TipoContabilizzazioneRR.Anticipi)
            {
                Simulazione.HiddenColumns.Add("QuotaEsercizio");
                Simulazione.HiddenColumns.Add("NrGiorniEsercizio");

                Simulazione.HiddenColumns.Remove("QuotaRestante");
                Simulazione.HiddenColumns.Remove("NrGiorniRestanti");
            }
            else if(Entity.TipoContabilizzazione == TipoContabilizzazioneRR.Posticipi)
            {
                Simulazione.HiddenColumns.Remove("QuotaEsercizio");
                Simulazione.HiddenColumns.Remove("NrGiorniEsercizio");

                Simulazione.HiddenColumns.Add("QuotaRestante");
                Simulazione.HiddenColumns.Add("NrGiorniRestanti");
            }
        }
    }
}
