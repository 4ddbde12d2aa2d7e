/*
 * Prints the period-competence check as accruals and deferrals. `Read` sets
 * `IsStampaRateiRisconti` after the base load, and the header turns the same four entity flags
 * used by the anticipi/posticipi engine into ratei/risconti labels.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class SpuntaRateiRiscontiEngine : SpuntaPeriodoCompetenzaEngine
    {
        #region Costruttori

        protected SpuntaRateiRiscontiEngine(string itemName) : base(itemName) { }

        #endregion

        #region Metodi AbstractPrintEngine

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // True selects this layout; `SpuntaAnticipiPosticipiEngine` sets false on the same
            // base.
            Entity.IsStampaRateiRisconti = true;
            return mEntity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> retVal = base.GetHeaderSelection();
            // Same flags, different labels and order. For example, `RateiAttiviPosticipiRicavi`
            // prints "Ratei Attivi" here and "Posticipi su Ricavi" in the other engine.
            if (Entity.RateiAttiviPosticipiRicavi)
                retVal.Add(new TextItem("Ratei Attivi"));

            if (Entity.RateiPassiviPosticipiCosti)
                retVal.Add(new TextItem("Ratei Passivi"));

            if (Entity.RiscontiAttiviAnticipiCosti)
                retVal.Add(new TextItem("Risconti Attivi"));

            if (Entity.RiscontiPassiviAnticipiRicavi)
                retVal.Add(new TextItem("Risconti Passivi"));

            return retVal;
        }

        #endregion
    }
}
