/*
 * Prepares the simple, non-comparative cost-centre analytic balance report. Read adds default
 * selection values after the base read. GetHeaderSelection turns the chosen dates and the summary
 * flag into header lines, and GetFormulas passes the detail level. GetLocations registers a fill
 * step that runs ANAVRiempiBilCentriCosto into _RPTTMPBilancioCdc. All four work on the same
 * entity through the Entity property.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
    public class BilancioAnaliticoCdcSempliceEngine : BilancioAnaliticoCdcEngine
    {
        // --------------------------------- membri interni -------------------------.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected BilancioAnaliticoCdcSempliceEngine(string itemName) : base(itemName) { }
        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected BilancioAnaliticoCdcSempliceEntity Entity { get { return mEntity as BilancioAnaliticoCdcSempliceEntity; } }
        // -------------------------------------------------------------------------.
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // The competence range defaults to the span from the start of the fiscal year
            // containing the application date up to the application date. For example, with a
            // January–December year and an application date of 15/05, it runs 01/01–15/05.
            Entity.DataCompetenzaEPDal = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione).DataInizio;
            Entity.DataCompetenzaEPAl = UserContext.Current.DataApplicazione;
            // New selections start in summary mode, which GetFormulas maps to
            // TipoDettaglio.Sintetico.
            Entity.Sintetico = true;            
            return Entity;
        }
        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            var rFormatInfo = CurrentUserContext.Data(UserContext.Current);
            // Each date adds a line only when it is not the null date. The EC pair is labelled as
            // registration dates and the EP pair as competence dates.
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaECDal))
            {
                rResult.Add(new TextItem("Registrati Dal {0} ", -1, Entity.DataCompetenzaECDal.ToString(rFormatInfo)));
            }
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaECAl))
            {
                rResult.Add(new TextItem("Registrati Al {0} ", -1, Entity.DataCompetenzaECAl.ToString(rFormatInfo)));
            }
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaEPDal))
            {
                rResult.Add(new TextItem("Competenza Dal {0} ", -1, Entity.DataCompetenzaEPDal.ToString(rFormatInfo)));
            }
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaEPAl))
            {
                rResult.Add(new TextItem("Competenza Al {0} ", -1, Entity.DataCompetenzaEPAl.ToString(rFormatInfo)));
            }          
            if(Entity.Sintetico)
            {
                rResult.Add(new TextItem("Sintetica", -1));
            }
            return rResult;
        }
        // -------------------------------------------------------------------------.
        protected override DataParameters GetFormulas()
        {
            var rResult = base.GetFormulas();
            // Exactly one TipoDettaglio formula is added: Sintetico when the flag is set,
            // Analitico otherwise.
            if (Entity.Sintetico)
            {
                rResult.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Sintetico)); 
            }else
            {
                rResult.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Analitico));
            }
            
            return rResult;
        }
        // -------------------------------------------------------------------------.
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var rResult = base.GetLocations(parameters);
            // Created once here and captured by the lambda, which runs later, when the report
            // table is filled.
            var rDb = DataDBFactory.DBCreate();
            rResult.Add(new Location
            {
                ReportTable = "_RPTTMPBilancioCdc",
                FillReportTable = () =>
                {
                    // Added to the caller's parameter collection at fill time, beside whatever the
                    // base engine put there. The comparative engine passes true to the same
                    // procedure and table.
                    parameters.Add(new DataParameter("@Comparato", DataType.Boolean, false));
                    rDb.ExecuteStoredProc("ANAVRiempiBilCentriCosto", parameters);
                }
            });
            return rResult;
        }
        #endregion
    }
}
