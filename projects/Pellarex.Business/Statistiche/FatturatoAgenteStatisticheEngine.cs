/*
 * Builds the record selections, report formulas and header lines for a revenue-by-agent statistics
 * report on top of FatturatoAcquistatoEngine. Read loads the entity through the base and then
 * forces the sort flags. The other overrides read that entity through the typed Entity property,
 * so Read has to run before them. GetRecordSelections adds registration-date and
 * registered-document filters to the base list, fills blank table names and passes the result to
 * ImpostaNomiTabelle, which swaps the client registry table for the one named on the entity.
 * GetFormulas and GetHeaderSelection add sort and period values and the printed header text.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Statistiche;


namespace Pellarex.Statistiche
{
    public class FatturatoAgenteStatisticheEngine : FatturatoAcquistatoEngine
    {
        protected FatturatoAgenteStatisticheEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Casts the shared mEntity to this report's entity type. With as, the result is null when
        /// mEntity holds another type, and every override below would then fail on first use.
        /// </summary>
        protected FatturatoAgenteStatisticheEntity Entity
        {
            get
            {
                return mEntity as FatturatoAgenteStatisticheEntity;
            }
        }

        //--------------------------------------------------------------------------------------------------
        protected override DataParameters GetRecordSelections()
        {
            DataParameters ret = base.GetRecordSelections();

            // In a comparative print no registration date bound is added here; GetFormulas passes
            // the current and previous period limits to the report as values instead.
            if (!Entity.TipoStampaComparata)
            {
                // Each bound is added only when set, so a null PeriodoDa with a set PeriodoA gives
                // an open range up to and including PeriodoA.
                if (!DBHelper.IsNullDate(Entity.PeriodoDa))
                {
                    ret.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.GreatEqual, Entity.PeriodoDa));
                }
                if (!DBHelper.IsNullDate(Entity.PeriodoA))
                {
                    ret.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.LessEqual, Entity.PeriodoA));
                }

            }
            // Unless numbered invoices are asked for, only documents whose Registrato flag is true
            // are kept.
            if (!Entity.IncludiFattureNumerata)
            {
                ret.Add(new DataParameter("Registrato", "Registrato", Entity.TabellaTeste, DataType.Boolean, Operator.Equal, true));
            }

            // Parameters whose table name is the empty string, whether they come from the base or
            // from the lines above, are bound to ATTDocTeste. A null name does not equal the empty
            // string and is left as it is.
            foreach (DataParameter param in ret)
            {
                if (param.TableName == "")
                {
                    param.TableName = "ATTDocTeste";
                }
            }

            // This runs after the fill-in above, so the renaming also sees the names that were
            // just set to ATTDocTeste.
            ret = ImpostaNomiTabelle(ret);

            return ret;

        }//---------------------------------------------------------------------------------
        protected override DataParameters GetFormulas()
        {
            DataParameters ret = base.GetFormulas();

            // Both flags can add an OrdAgente entry, so with both set the list holds true and then
            // false. With the flags as Read leaves them, only the true entry is added.
            if (Entity.OrdinatoPerAgente)
            {
                ret.Add(new DataParameter("OrdAgente", DataType.Boolean, true));
            }

            if (Entity.OrdinatoPerFatturato)
            {
                ret.Add(new DataParameter("OrdAgente", DataType.Boolean, false));

            }

            // The six period values are sent only for a comparative print with a set
            // DaDataRegistrazione. AnnoCorrente and AnnoPrecedente carry the start dates of the
            // two periods, not bare year numbers.
            if (Entity.TipoStampaComparata && !DBHelper.IsNullDate(Entity.DaDataRegistrazione))
            {
                ret.Add(new DataParameter("PeriodoDaEs", DataType.Date, Entity.PeriodoDa));
                ret.Add(new DataParameter("PeriodoAEs", DataType.Date, Entity.PeriodoA));

                ret.Add(new DataParameter("PeriodoDaEsPrec", DataType.Date, Entity.PeriodoDaPrec));
                ret.Add(new DataParameter("PeriodoAEsPrec", DataType.Date, Entity.PeriodoAPrec));

                ret.Add(new DataParameter("AnnoCorrente", DataType.Date, Entity.PeriodoDa));
                ret.Add(new DataParameter("AnnoPrecedente", DataType.Date, Entity.PeriodoDaPrec));
            }

            return ret;

        }//--------------------------------------------------------------------------
        protected override List<TextItem> GetHeaderSelection()
        {

            var ret = base.GetHeaderSelection();
            // A comparative print gets a title line and a month range with both years. Otherwise
            // the header reads from MeseDa/AnnoDa to MeseA/AnnoA.
            if (Entity.TipoStampaComparata)
            {
			    ret.Add(new TextItem("Stampa Comparata"));
                ret.Add(new TextItem("Da {0} a {1} (Anni {2} - {3}) ", -1, new string[] {
                                    DateUtility.NomeMeseLong(Entity.MeseDa), 
                                    DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoDa.ToString(), Entity.AnnoA.ToString() }));
            }
            else
            {
                ret.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, new string[] { DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString() })); 

            }

            // A non-zero Anagrafica id is looked up so the header can print the client's company
            // name.
            if (Entity.Anagrafica != 0)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.Anagrafica);
                ret.Add(new TextItem("Cliente:{0}", -1, new string[] { anagrafica.RagioneSociale })); 
            }

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaAnagrafica))
            {
                ret.Add(new TextItem("Categoria Clienti:{0}", -1, new string[] { Entity.CategoriaAnagrafica })); 
            }

            // The agent line prints RagioneSocialeAgente from the entity; the Agente id only
            // decides whether the line appears.
            if (Entity.Agente != 0)
            {
                ret.Add(new TextItem("Agente {0}", -1, new string[] { Entity.RagioneSocialeAgente }));
            }

            return ret;

        }
        //-----------------------------------------------------------------------------
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // mEntity must be assigned first because Entity reads it. The two flags are then
            // overwritten, so every load starts sorted by agent whatever the parameters held.
            mEntity = base.Read(param);
            Entity.OrdinatoPerAgente = true;
            Entity.OrdinatoPerFatturato = false;

            return Entity;


        }// override Read
        //========================================================================================
        protected override DataParameters ImpostaNomiTabelle(DataParameters param)
        {

            DataParameters ret = base.ImpostaNomiTabelle(param);

            foreach (DataParameter param1 in ret)
            {
                // The name is compared upper-cased, so AnagraficaClienti in any casing is replaced
                // by the entity's TabellaAnagraficaClienti.
                if (param1.TableName.ToUpper() == "ANAGRAFICACLIENTI")
                {
                    param1.TableName = Entity.TabellaAnagraficaClienti;
                }

            }

            return ret;

        }//----------------------------
    }
}
