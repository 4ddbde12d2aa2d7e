/*
 * Prints internal or external processing operations, with one engine serving both. Read sets the
 * processing type from the item name the engine was built with, and the header lists the selected
 * code range.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    public class LavorazioniAnaliticheReportEngine : InvioMailBaseReportEngine
    {
        // --------------------------------- membri interni -------------------------.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected LavorazioniAnaliticheReportEngine(string itemName) : base(itemName) { }

        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected LavorazioniAnaliticheReportEntity Entity { get { return mEntity as LavorazioniAnaliticheReportEntity; } }
        // -------------------------------------------------------------------------.
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            switch (mItemName)
            {            
                // Only these two item names set TipoLavorazione, to Interna or Esterna; any other
                // name keeps what base.Read left. The switch runs after base.Read, so the base
                // read cannot overwrite the chosen type.
                case "RptLavorazioniInterne":
                    Entity.TipoLavorazione = TipoFaseProduzione.Interna;
                    break;
                case "RptLavorazioniEsterne":
                    Entity.TipoLavorazione = TipoFaseProduzione.Esterna;
                    break;
            }
            return Entity;
        }       

        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            // Each bound is shown only when not blank. For example, a selection with only an upper
            // bound gives a single "Al Codice:" line.
            if (!string.IsNullOrWhiteSpace(Entity.CodLavorazioneDa))
            {
                rResult.Add(new TextItem("Dal Codice: " + Entity.CodLavorazioneDa, -1));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CodLavorazioneA))
            {
                rResult.Add(new TextItem("Al Codice: " + Entity.CodLavorazioneA, -1));
            }
            return rResult;
        }

        #endregion
    }
}
