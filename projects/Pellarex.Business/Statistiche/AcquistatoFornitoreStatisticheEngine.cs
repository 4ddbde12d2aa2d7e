/*
 * Extends the supplier-level purchase report from FatturatoAcquistatoCliForEngine with
 * shipping-address, date and category handling. GetRecordSelections adds a shipping-address range
 * on the detail table when a start address is chosen. Outside comparative mode it also adds a
 * registration-date range. It then defaults empty table names to PASDocTeste and renames the
 * customer category field to the supplier one. ImpostaNomiTabelle redirects customer registry
 * tables to the supplier registry. GetFormulas and GetHeaderSelection carry the period, registry
 * and category choices to the printed report.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;

namespace Pellarex.Statistiche
{
    public class AcquistatoFornitoreStatisticheEngine : FatturatoAcquistatoCliForEngine
    {
        protected AcquistatoFornitoreStatisticheEngine(string itemName)
           : base(itemName)
        {
        }

        /// <summary>
        /// Null when mEntity is of another type, in which case the members below throw
        /// NullReferenceException.
        /// </summary>
        protected AcquistatoFornitoreStatisticheEntity Entity
        {
            get { return mEntity as AcquistatoFornitoreStatisticheEntity; }
        }


        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();

            // The address filter is added only when the start id is nonzero. Both ids become the
            // bounds of a Between on IdIndirizzoMerce in TabellaCoda; for example, 5 and 9 select
            // addresses 5 through 9.
            if (Entity.DaIndirizzoSpedizioneMerce != 0)
            {
                var Ids = new List<int>();
                Ids.Add(Entity.DaIndirizzoSpedizioneMerce);
                Ids.Add(Entity.AIndirizzoSpedizioneMerce);
                param.Add(new DataParameter("IdIndirizzoMerce", "IdIndirizzoMerce", Entity.TabellaCoda, DataType.Int, Operator.Between, Ids));
            }

            // Comparative prints get no date filter here; their periods are passed as formulas in
            // GetFormulas.
            if (!Entity.TipoStampaComparata)
            {
                if (!DBHelper.IsNullDate(Entity.PeriodoDa))
                {
                    param.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.GreatEqual, Entity.PeriodoDa));
                }
                if (!DBHelper.IsNullDate(Entity.PeriodoA))
                {
                    // Half-open range: records on PeriodoDa are included, records on PeriodoA are
                    // excluded.
                    param.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.Less, Entity.PeriodoA));
                }
            }

            // Gives unqualified parameters the PASDocTeste table and maps the customer category
            // field to the supplier category field. This applies to the parameters added above
            // too.
            foreach (DataParameter p in param)
            {
                if (p.TableName == "")
                {
                    p.TableName = "PASDocTeste";
                }
                if (p.FieldName == "CodCatCliente")
                {
                    p.FieldName = "CodCatFornitore";
                }
            }

            return param;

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
            // An Anagrafica value of 0 means no registry was selected. Otherwise its
            // RagioneSociale is looked up for the header.
            if (Entity.Anagrafica != 0)
            {
                Anagrafica anag = AlbeTorCommon.GetAnagrafica(AlbeTor, (int)Entity.Anagrafica);
                sels.Add(new TextItem("Cliente:{0}", -1, anag.RagioneSociale));
            }
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaAnagrafica))
            {
                sels.Add(new TextItem("Categoria Clienti:{0}", -1, Entity.CategoriaAnagrafica));
            }
            return sels;
        }
        protected override DataParameters GetFormulas()
        {
            DataParameters prms = base.GetFormulas();
            // Period formulas are sent only in comparative mode with DaDataRegistrazione set.
            // AnnoCorrente and AnnoPrecedente take the start dates of the current and previous
            // periods.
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

        protected override DataParameters ImpostaNomiTabelle(DataParameters param)
        {
            DataParameters lParam = base.ImpostaNomiTabelle(param);
            foreach (DataParameter lPar in lParam)
            {
                // The comparison is made in upper case, so any casing of AnagraficaClienti is
                // redirected to TabellaAnagraficaFornitori.
                if (lPar.TableName.ToUpper() == "ANAGRAFICACLIENTI")
                {
                    lPar.TableName = Entity.TabellaAnagraficaFornitori;
                }
            }
            return lParam;
        }
    }
}
