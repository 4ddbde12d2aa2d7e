/*
 * Builds the record filters, report formulas and header lines for a purchase statistics report
 * grouped by area, by extending what FatturatoAcquistatoEngine produces. Read loads the entity and
 * sets ordering by area as the starting state. GetRecordSelections adds a registration-date range
 * only outside comparative mode, fills in empty table names, and swaps the customer category field
 * for the supplier one. It then passes everything through ImpostaNomiTabelle, which points
 * customer registry references at the supplier registry table. GetFormulas passes the ordering
 * flag and, in comparative mode, both periods to the report, while GetHeaderSelection describes
 * the chosen period, registry, category and area range.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;

namespace Pellarex.Statistiche
{
    public class AcquistatoAreaStatisticheEngine : FatturatoAcquistatoEngine
    {
        protected AcquistatoAreaStatisticheEngine(string itemName)
           : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the shared mEntity. The as-cast yields null when mEntity holds another
        /// type, so the members below would throw NullReferenceException unless Read stored an
        /// AcquistatoAreaStatisticheEntity.
        /// </summary>
        protected AcquistatoAreaStatisticheEntity Entity
        {
            get { return mEntity as AcquistatoAreaStatisticheEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();

            // In comparative mode no date filter is added here. Both periods reach the report as
            // formulas instead (see GetFormulas).
            if (!Entity.TipoStampaComparata)
            {
                if (!DBHelper.IsNullDate(Entity.PeriodoDa))
                {
                    param.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.GreatEqual, Entity.PeriodoDa));
                }
                if (!DBHelper.IsNullDate(Entity.PeriodoA))
                {
                    // GreatEqual on PeriodoDa with Less on PeriodoA makes a half-open range: a
                    // record registered on PeriodoDa is included, one registered exactly on
                    // PeriodoA is not.
                    param.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.Less, Entity.PeriodoA));
                }
            }

            // Base parameters with no table name are bound to PASDocTeste. The customer category
            // field is renamed to the supplier category field, so a category filter acts on the
            // supplier of the purchase documents.
            foreach (DataParameter param1 in param)
            {
                if (param1.TableName == "")
                {
                    param1.TableName = "PASDocTeste";
                }
                if (param1.FieldName == "CodCatCliente")
                {
                    param1.FieldName = "CodCatFornitore";
                }
            }
            // Runs after the loop, so parameters just given PASDocTeste also go through the
            // table-name mapping and the registry remapping below.
            param = ImpostaNomiTabelle(param);
            return param;

        }

        protected override DataParameters GetFormulas()
        {
            DataParameters prms = base.GetFormulas();
            // OrdArea is true for ordering by area and false for ordering by amount. Read sets
            // area ordering by default.
            if (Entity.OrdinatoPerArea)
            {
                prms.Add(new DataParameter("OrdArea", DataType.Boolean, true));
            }
            if (Entity.OrdinatoPerFatturato)
            {
                prms.Add(new DataParameter("OrdArea", DataType.Boolean, false));
            }
            // Period formulas are sent only in comparative mode, and only when DaDataRegistrazione
            // is set. AnnoCorrente and AnnoPrecedente reuse the start dates of the current and
            // previous periods.
            if (Entity.TipoStampaComparata && !DBHelper.IsNullDate(Entity.DaDataRegistrazione))
            {
                prms.Add(new DataParameter("PeriodoDaEs", DataType.Date, Entity.PeriodoDa));
                prms.Add(new DataParameter("PeriodoAEs", DataType.Date, Entity.PeriodoA));
                prms.Add(new DataParameter("PeriodoDaEsPrec", DataType.Date, Entity.PeriodoDaPrec));
                prms.Add(new DataParameter("PeriodoAEsPrec", DataType.Date, Entity.PeriodoAPrec));
                prms.Add(new DataParameter("AnnoCorrente", DataType.Date, Entity.PeriodoDa));
                prms.Add(new DataParameter("AnnoPrecedente", DataType.Date, Entity.PeriodoDaPrec));
            }
            return prms;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var sels = base.GetHeaderSelection();
            if (Entity.TipoStampaComparata)
            {
                sels.Add(new TextItem("Stampa Comparata", -1));
                sels.Add(new TextItem("Da {0} a {1} (Anni {2} - {3}) ", -1, DateUtility.NomeMeseLong(Entity.MeseDa), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoDa.ToString(), Entity.AnnoA.ToString()));
            }
            else
            {
                sels.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()));
            }
            // A registry id of 0 means none was chosen. Otherwise the registry is loaded so its
            // RagioneSociale can be printed.
            if (Entity.Anagrafica != 0)
            {
                Anagrafica anag = AlbeTorCommon.GetAnagrafica(AlbeTor, (int)Entity.Anagrafica);
                sels.Add(new TextItem("Cliente:{0}", -1, anag.RagioneSociale));
            }
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaAnagrafica))
            {
                sels.Add(new TextItem("Categoria Clienti:{0}", -1, Entity.CategoriaAnagrafica));
            }
            // When AreaDa and AreaA are equal, a single area is printed; when they differ, a range
            // is printed. Nothing is printed when AreaDa is blank.
            if (!String.IsNullOrWhiteSpace(Entity.AreaDa) & Entity.AreaDa == Entity.AreaA)
            {
                sels.Add(new TextItem("Area {0}", -1, Entity.AreaDa));
            }
            if (!String.IsNullOrWhiteSpace(Entity.AreaDa) & Entity.AreaDa != Entity.AreaA)
            {
                sels.Add(new TextItem("Dall'Area {0} All'Area {1}", -1, Entity.AreaDa, Entity.AreaA));
            }
            return sels;
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // Resets the ordering flags after the base load, so every read starts with area
            // ordering and GetFormulas emits OrdArea true.
            Entity.OrdinatoPerArea = true;
            Entity.OrdinatoPerFatturato = false;
            return Entity;
        }

        protected override DataParameters ImpostaNomiTabelle(DataParameters param)
        {
            // ToUpper makes the match ignore case, so a table named AnagraficaClienti in any
            // casing is redirected to the supplier registry table.
            DataParameters lParam = base.ImpostaNomiTabelle(param);
            foreach (DataParameter lPar in lParam)
            {
                if (lPar.TableName.ToUpper() == "ANAGRAFICACLIENTI")
                {
                    lPar.TableName = Entity.TabellaAnagraficaFornitori;
                }
            }
            return lParam;
        }
    }
}
