/*
 * Prints the period-competence check as advances and deferrals. `Read` clears
 * `IsStampaRateiRisconti` after the base load, and the header adds one fixed label for each of
 * four entity flags that is set.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class SpuntaAnticipiPosticipiEngine : SpuntaPeriodoCompetenzaEngine
    {
        #region Costruttori
        protected SpuntaAnticipiPosticipiEngine(string itemName) : base(itemName) { }

        #endregion

        #region Metodi AbstractPrintEngine

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // False marks this engine's output; `SpuntaRateiRiscontiEngine` sets true on the same
            // base for the accruals/deferrals layout.
            Entity.IsStampaRateiRisconti = false;
            return mEntity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> retVal = base.GetHeaderSelection();
            // The flags are independent. For example, with all four set the header gets four
            // lines: costs advances, revenue advances, cost deferrals, revenue deferrals.
            if (Entity.RiscontiAttiviAnticipiCosti)
                retVal.Add(new TextItem("Anticipi su Costi"));

            if (Entity.RiscontiPassiviAnticipiRicavi)
                retVal.Add(new TextItem("Anticipi su Ricavi"));

            if (Entity.RateiPassiviPosticipiCosti)
                retVal.Add(new TextItem("Posticipi su Costi"));

            if (Entity.RateiAttiviPosticipiRicavi)
                retVal.Add(new TextItem("Posticipi su Ricavi"));

            return retVal;
        }

        #endregion
    }
}
