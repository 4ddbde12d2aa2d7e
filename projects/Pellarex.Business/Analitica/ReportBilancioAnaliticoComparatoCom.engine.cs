/*
 * Prepares the simple, non-comparative job-order analytic balance. Because it builds on
 * BilancioAnaliticoComEngine, its base GetLocations call first registers the _RPTTMPPianoContiAna
 * account fill, and its header already carries the job-order lines. This engine then adds the date
 * and detail-level header lines and passes TipoDettaglio. It also fills _RPTTMPBilancioCom through
 * ANAVRiempiBilCommessa with @Comparato false.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
    public class BilancioAnaliticoComSempliceEngine : BilancioAnaliticoComEngine
    {
        // --------------------------------- membri interni -------------------------.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected BilancioAnaliticoComSempliceEngine(string itemName) : base(itemName) { }
        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected BilancioAnaliticoComSempliceEntity Entity { get { return mEntity as BilancioAnaliticoComSempliceEntity; } }
        // -------------------------------------------------------------------------.
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Same default competence range as the simple cost-centre engine: from the start of
            // the fiscal year of the application date to the application date.
            Entity.DataCompetenzaEPDal = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione).DataInizio;
            Entity.DataCompetenzaEPAl = UserContext.Current.DataApplicazione;
            // Starts as a summary print. This flag is the reverse of the cost-centre engine's
            // Sintetico: here true means detailed.
            Entity.StampaDettagliata = false;
            return Entity;
        }
        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            var rFormatInfo = CurrentUserContext.Data(UserContext.Current);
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
            if (Entity.StampaDettagliata)
            {
                rResult.Add(new TextItem("Stampa Dettagliata", -1));
            }
            return rResult;
        }
        // -------------------------------------------------------------------------.
        protected override DataParameters GetFormulas()
        {
            var rResult = base.GetFormulas();
            // True gives TipoDettaglio.Analitico and false gives Sintetico, so a new selection
            // prints summarised.
            if (Entity.StampaDettagliata)
            {
                rResult.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Analitico));
            }
            else
            {
                rResult.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Sintetico));
            }

            return rResult;
        }
        // -------------------------------------------------------------------------.
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var rResult = base.GetLocations(parameters);
            // Created when locations are collected; the fill lambda uses it later.
            var rDb = DataDBFactory.DBCreate();
            rResult.Add(new Location
            {
                ReportTable = "_RPTTMPBilancioCom",
                FillReportTable = () =>
                {
                    // Added to the caller's collection only when the table is filled, after the
                    // account-range location from the base has been registered.
                    parameters.Add(new DataParameter("@Comparato", DataType.Boolean, false));
                    rDb.ExecuteStoredProc("ANAVRiempiBilCommessa", parameters);
                }
            });
            return rResult;
        }
        #endregion
    }
}
