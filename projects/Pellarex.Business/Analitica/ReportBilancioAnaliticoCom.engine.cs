/*
 * Base for the job-order analytic balance reports. After the locations the base engine registers,
 * it adds a fill step that loads the analytic accounts between the selected bounds into
 * _RPTTMPPianoContiAna through ANARiempiTemporaneoContiCom. It also adds job order and sub-job
 * order to the header when they are given, and sets ConsideraDefinitivi after the base read.
 */
using Pellarex.Common;
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    public class BilancioAnaliticoComEngine : BilancioAnaliticoEngine
    {
        // --------------------------------- membri interni -------------------------.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected BilancioAnaliticoComEngine(string itemName) : base(itemName) { }
        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected BilancioAnaliticoComEntity Entity { get { return mEntity as BilancioAnaliticoComEntity; } }
        // -------------------------------------------------------------------------.
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var rResult = base.GetLocations(parameters);
            rResult.Add(new Location
            {
                ReportTable = "_RPTTMPPianoContiAna",
                FillReportTable = () =>
                {
                    // The procedure gets its own parameter set, not the caller's collection. It
                    // holds the two account bounds from the entity plus the ItemName and UserName
                    // entries, copied by name from the parameters passed to GetLocations.
                    var spParameter = new DataParameters();
                    spParameter.Add(new DataParameter("@ContoAnaliticoDa", DataType.String, Entity.DalContoAnalitico));
                    spParameter.Add(new DataParameter("@ContoAnaliticoA", DataType.String, Entity.AlContoAnalitico));
                    spParameter.Add(parameters.FindByName("ItemName"));
                    spParameter.Add(parameters.FindByName("UserName"));
                    DataDBFactory.DBCreate().ExecuteStoredProc("ANARiempiTemporaneoContiCom", spParameter);
                }
            });
            return rResult;
        }
        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            // Null, empty or whitespace-only values count as not selected and add no header line.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                rResult.Add(new TextItem("Commessa {0} ", -1, Entity.Commessa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Sottocommessa))
            {
                rResult.Add(new TextItem("Sottocommessa {0} ", -1, Entity.Sottocommessa));
            }
            return rResult;
        }
        // -------------------------------------------------------------------------.
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Set after base.Read so that it overrides whatever the base read left there.
            Entity.ConsideraDefinitivi = true;
            return Entity;
        }
    }
        #endregion
}
