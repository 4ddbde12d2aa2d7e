/*
 * Extends the rettifiche wizard for ratei and risconti with one print action. On
 * CMStampaRateiRisconti, after the base handler has run, it refreshes the simulation rows and
 * shows the RptSpuntaRateiRisconti report.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Manager del Wizard Contabilizzazione Ratei Risconti
    /// </summary>
    public class ContabilizzazioneRateiRiscontiManager: ContabilizzazioneRettificheManager
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public ContabilizzazioneRateiRiscontiManager()
        {
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if(action == "CMStampaRateiRisconti")
            {
                StampaRateiRisconti();
            }
        }

        private void StampaRateiRisconti()
        {
            SpuntaPeriodoCompetenzaEntity tempEntity = null;
            tempEntity = mServerCommand.GetEntity<SpuntaPeriodoCompetenzaEntity>("RptSpuntaRateiRisconti");
            // The report entity carries the simulation rows' TableName and the closing exercise
            // code. The refresh runs before both are set and before the report is opened.
            mServerCommand.Refresh(Entity.RigheRateiRiscontiSimulazione);
            tempEntity.GeneraRateiRiscontiAnticipiPosticipiTableName = Entity.RigheRateiRiscontiSimulazione.TableName;
            tempEntity.CodEsercizio = Entity.EsercizioChiusuraEDI.CodiceEsercizio;
            ClientCommand.ShowReport("RptSpuntaRateiRisconti", tempEntity);
        }
    }
}
