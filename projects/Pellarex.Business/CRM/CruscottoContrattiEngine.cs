/*
 * Provides a contract dashboard data view. Read fills the filter defaults from the company sales
 * parameters and the current fiscal year. A "Refresh" action answers with two lazily loaded result
 * sets that are identified by name. The two OnLoad overrides resolve those names: each one starts
 * from the entity's Refresh parameters, adds the application date and fills a temp table from a
 * stored procedure. The due-date range set in Read feeds only the expiring-contracts query.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
    public class CruscottoContrattiEngine : DataViewEngineBase
    {
        #region constructor
        protected CruscottoContrattiEngine(String itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base mEntity; the cast throws InvalidCastException if the base holds
        /// another entity type.
        /// </summary>
        protected CruscottoContrattiEntity Entity
        {
            get { return (CruscottoContrattiEntity)mEntity; }
        }
        #endregion

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            ParametriAziendaVendite parAziVend = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            Entity.NumeroSconti = parAziVend.NumeroScontiVendita;
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
            // The default due-date window runs from the date that DateUtility.PrimoGiornoMese
            // derives from the fiscal-year end up to that end date itself.
            Entity.DataScadenzaDa = DateUtility.PrimoGiornoMese(esercizio.DataFine);
            Entity.DataScadenzaA = esercizio.DataFine;
            return Entity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            // Any other action name falls through and returns the empty ResultEntity created
            // above.
            if (actionName == "Refresh")
            {
                result = LeggiContratti();
            }
            return result;
        }

        #region Lettura documenti
        private ResultEntity LeggiContratti()
        {
            ResultEntity result = new ResultEntity();
            // These names must match the ones tested in the OnLoad overrides below; the first is a
            // header-detail set, the second a flat list.
            result.Data.Add(new LazyPagedData1N("DettaglioContrattiFatturazione"));
            result.Data.Add(new LazyPagedData("DettaglioContrattiInScadenza"));
            return result;
        }
        #endregion

        #region Caricamento
        protected override AbstractPagedData1N OnLoadLazyPagedData1N(String name)
        {
            DataParameters param = Entity.GetDataParameters("Refresh");
            // Both loaders add the user's application date as @DataCalcolo on top of the Refresh
            // parameters.
            param.Add(new DataParameter("@DataCalcolo", DataType.Date, UserContext.Current.DataApplicazione));
            if ( name == "DettaglioContrattiFatturazione")
            {
                // Headers are linked to order rows where the header IdDocumento equals the row
                // IdDocContratto. Headers sort by newest registration, then by newest start date,
                // and rows sort by line number.
                return CreateTempTable1NSP<TestaContrattoCruscottoContratti, RigaOrdineFatturazioneCruscottoContratti>(name, "CRMCruscottoContrattiFatturazione", param, new PropertyRelation("IdDocumento", "IdDocContratto", DataType.Int), "DataRegistrazione DESC, DataDecorrenza DESC", "NrRiga ASC");
            }
            else
            {
                // Unrecognised names yield null.
                return null;
            }
        }

        protected override AbstractPagedData OnLoadLazyPagedData(String name)
        {
            DataParameters param = Entity.GetDataParameters("Refresh");
            param.Add(new DataParameter("@DataCalcolo", DataType.Date, UserContext.Current.DataApplicazione));
            if (name == "DettaglioContrattiInScadenza")
            {
                // Only this query takes the due-date window, read from the entity when the load
                // runs, so it uses the values current at that moment rather than those set in
                // Read.
                param.Add(new DataParameter("@DataScadenzaDa", DataType.Date, Entity.DataScadenzaDa));
                param.Add(new DataParameter("@DataScadenzaA", DataType.Date, Entity.DataScadenzaA));
                return CreateTempTableSP<TestaContrattoCruscottoContratti>(name, "CRMCruscottoContrattiInScadenza", param, "DataScadenza DESC, DataRegistrazione DESC");
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
