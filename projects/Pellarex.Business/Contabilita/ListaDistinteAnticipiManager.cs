/*
 * Slip list mask built on DistinteAnticipiReportBaseManager. Its OnDataChanged reacts only to
 * StampaEstinzioni and does not call the base, so the base's range and description handling is not
 * run from here.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class ListaDistinteAnticipiManager : DistinteAnticipiReportBaseManager
    {
        /// <summary>
        /// Manager per le Liste delle distinte di anticipo e Stampa delle Distinte di anticipo
        /// </summary>
        protected new EstroAF.ReportCommand mServerCommand;
        public new ListaDistinteAnticipiEntity Entity
        { get { return mEntity as ListaDistinteAnticipiEntity; } }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            if (e.Property == "StampaEstinzioni")
                AbilitaTipoStampa();
        }

        /// <summary>
        /// Printing extinctions forces the Estinzioni presentation and locks the slip type;
        /// clearing it unlocks the detail, extinction and slip type controls.
        /// </summary>
        private void AbilitaTipoStampa()
        {
            if (Entity.StampaEstinzioni)
            {
                Entity.TipoPresentazione = Enum.TipoPresentazioneAnticipi.Estinzioni;
                TipoDistinta.IsReadOnly = true;
            }
            else
            {
                StampaDettagliata.IsReadOnly = false;
                StampaEstinzioni.IsReadOnly = false;
                TipoDistinta.IsReadOnly = false;
            }
        }
    }
}
