/*
 * Drives an article dashboard view. Read takes article, depot and calculation date from a
 * CruscottoArticoliParamEntity, then applies the company warehouse settings. The fiscal year is
 * set from the calculation date here and again when a template is loaded. The Refresh action fills
 * availability temp tables through MAGCruscottoArticoli and can add chart data from
 * MAGCruscottoArticoliDettMov, together with article lot and serial flags. The movement detail is
 * declared lazy and built by OnLoadLazyPagedData when requested.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using static Pellarex.EstroAF.Engines.AbstractParamEntityExtension;

namespace Pellarex.Magazzino
{
    public class CruscottoArticoliEngine : DataViewEngineBase
    {
        protected CruscottoArticoliEngine(string itemName) : base(itemName) { }

        protected CruscottoArticoliEntity Entity { get { return (CruscottoArticoliEntity)mEntity; } }

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // When param is some other type, the overrides from it are skipped, but the company
            // settings below still apply.
            var entityParam = param as CruscottoArticoliParamEntity;
            if (entityParam != null)
            {
                if (!String.IsNullOrWhiteSpace(entityParam.Articolo))
                {
                    Entity.Articolo = entityParam.Articolo;
                }

                if (!String.IsNullOrWhiteSpace(entityParam.Deposito))
                {
                    Entity.Deposito = entityParam.Deposito;
                }

                if (!EstroAF.DBHelper.IsNullDate(entityParam.DataCalcolo))
                {
                    Entity.DataCalcolo = entityParam.DataCalcolo;
                }

                // Entity.Articolo may come from base.Read when the parameter left it blank.
                // UnitaMisuraBase is copied only for a valid article.
                if (!String.IsNullOrWhiteSpace(Entity.Articolo))
                {
                    ProdottiArticoli _articolo = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.Articolo);
                    if (_articolo.IsValid)
                    {
                        Entity.UnitaMisuraBase = _articolo.UnitaMisuraBase;
                    }
                }
            }

            var param_azd = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.CalcolaPresunto = param_azd.CalcolaPresuntoDisponibile;
            Entity.Magazzino = param_azd.MagazzinoDefault;
            Entity.ConsideraRDA = param_azd.ConsideraRDA;
            Entity.ConsideraRDO = param_azd.ConsideraRDO;
            // This runs after the parameter values, so the company option clears a depot even when
            // the caller supplied one.
            if (param_azd.NoPrecompilazioneCruscottoArticoli)
            {
                Entity.Deposito = string.Empty;
            }

            // AddMonths clamps to the end of the month, so a calculation date of 31 August gives
            // the last day of February.
            Entity.DataPresuntaConsegna = Entity.DataCalcolo.AddMonths(6);

            var esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo);

            Entity.SetEsercizio(esercizio);
            return Entity;
        }

        protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
        {
            // A template can change DataCalcolo, so the fiscal year is looked up again after
            // loading it.
            base.ReadFromTemplate(templateName);

            var esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo);

            Entity.SetEsercizio(esercizio);
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            var dbLocal = DataDBFactory.DBCreate();

            var result = new ResultEntity();

            if (actionName == "Refresh")
            {
                var dataparams = Entity.GetDataParameters("Refresh1");

                // The stored procedure fills two temp tables, named in the first array, from
                // Refresh1 parameters. The last array pairs "CodArt, CodDep" with the first table
                // and an empty list with the second.
                var tempTables = CreateTempTableSP<CruscottoArticoliDisponibilita, CruscottoArticoliDisponibilita>
                    (new string[] { "DisponibilitaArticoli", "DisponibilitaArticoliDettagli" }
                    , "MAGCruscottoArticoli", dataparams
                    , new string[] {"CodArt, CodDep", String.Empty}
                    );

                result.Data.Add(tempTables[0]);
                result.Data.Add(tempTables[1]);

                if (Entity.CalcolaDatiGrafico)
                {
                    dataparams = Entity.GetDataParameters("Refresh2");
                    // Only the variation table (index 1) is added. It is also read back through
                    // dbLocal as a DatiGrafico list under "Grafico", while the movement table is
                    // left to the lazy load.
                    tempTables = CreateTempTableSP<CruscottoArticoliDettaglioMovimentazioni, CruscottoArticoliDettaglioVariazioni>(new string[] { "DettaglioMovimentazioni", "DettaglioVariazioni" }, "MAGCruscottoArticoliDettMov", dataparams, new string[] { "IdRiga", "Anno, Mese, DataDisponibile" });
                    result.Data.Add(tempTables[1]);
                    result.Data.Add("Grafico", dbLocal.ExecuteRead<List<DatiGrafico>>("SELECT * FROM " + tempTables[1].TableName));
                }

                var articolo = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.Articolo);
                result.Data.Add("GestitoLotti", articolo.GestitoLotti);
                result.Data.Add("GestitoMatricole", articolo.GestitoMatricole);
                result.Data.Add("MatricolaEsterna", articolo.MatricolaEsterna);

                result.Data.Add("GestitoVarianti", articolo.GestitoVarianti);
                result.Data.Add("NrVarianti", articolo.NumeroVarianti);

                var numerazionePerAnno = false;
                // The serial-number check runs second. When an article manages both lots and
                // serial numbers with classes set, the serial-number class decides
                // NumerazionePerAnno.
                if (articolo.GestitoLotti && !string.IsNullOrWhiteSpace(articolo.ClasseNumerazioneLotti)) {
                    numerazionePerAnno = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, articolo.ClasseNumerazioneLotti).NumerazionePerAnno; }
                if (articolo.GestitoMatricole && !string.IsNullOrWhiteSpace(articolo.ClasseNumerazioneMatricole)) {
                    numerazionePerAnno = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, articolo.ClasseNumerazioneMatricole).NumerazionePerAnno; }
                result.Data.Add("NumerazionePerAnno", numerazionePerAnno);
            }

            // The lazy movement table is added for every action name, not only for Refresh.
            result.Data.Add(new LazyTempTable("DettaglioMovimentazioni"));

            return result;
        }

        protected override AbstractPagedData OnLoadLazyPagedData(string name)
        {
            var dataparams = Entity.GetDataParameters("Refresh2");
            // Each lazy load runs MAGCruscottoArticoliDettMov again with Refresh2 parameters and
            // returns only the movement table, with "Ordinamento" as its column list instead of
            // "IdRiga".
            var tempTables = CreateTempTableSP<CruscottoArticoliDettaglioMovimentazioni, CruscottoArticoliDettaglioVariazioni>(new string[] { "DettaglioMovimentazioni", "DettaglioVariazioni" }, "MAGCruscottoArticoliDettMov", dataparams, new string[] { "Ordinamento", "Anno, Mese, DataDisponibile" });
            return tempTables[0];
        }

    }

}
