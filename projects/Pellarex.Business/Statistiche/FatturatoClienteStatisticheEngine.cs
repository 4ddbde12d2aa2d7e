/*
 * Builds the record selections, report formulas and header lines for a revenue-by-client
 * statistics report derived from FatturatoAcquistatoCliForEngine. The overrides read the
 * base-loaded entity through Entity. GetRecordSelections adds a shipping-address range filter on
 * the detail table. It also adds registration-date and registered-document filters on the header
 * table and gives blank table names a default. GetFormulas adds the comparative period values, and
 * GetHeaderSelection prints the period, client and client category. ImpostaNomiTabelle remaps any
 * client registry table name to the one set on the entity.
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
    public class FatturatoClienteStatisticheEngine : FatturatoAcquistatoCliForEngine 
    {
        protected FatturatoClienteStatisticheEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Returns null when mEntity is not a FatturatoClienteStatisticheEntity; the overrides
        /// below would then throw on their first member access.
        /// </summary>
        protected FatturatoClienteStatisticheEntity Entity
        {
            get
            {
                return mEntity as FatturatoClienteStatisticheEntity;
            }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters ret = base.GetRecordSelections();

            // The address filter applies only when a start address is set. A zero end address
            // leaves the start address alone.
            if (Entity.DaIndirizzoSpedizioneMerce != 0)
            {
                var indirizzi = new List<int>();
                indirizzi.Add(Entity.DaIndirizzoSpedizioneMerce);
                // The upper bound is never below the start. For example, start 7 with end 3 gives
                // the pair 7 and 7, so only address 7 matches instead of an empty or reversed
                // range.
                indirizzi.Add(Math.Max(Entity.DaIndirizzoSpedizioneMerce, Entity.AIndirizzoSpedizioneMerce));
                // The Between operator takes the two ids as a range, so with 3 and 7 addresses 3 to 7
                // match. The filter is on TabellaCoda, not the header table.
                ret.Add(new DataParameter("IdIndirizzoMerce", "IdIndirizzoMerce", Entity.TabellaCoda, DataType.Int, Operator.Between,  indirizzi ));
            }

            // In comparative mode the registration dates do not filter rows here; GetFormulas
            // passes both periods as values instead.
            if (!Entity.TipoStampaComparata)
            {
                // Each bound applies only when set and includes its own date, so a lone PeriodoA
                // keeps everything up to it.
                if (!DBHelper.IsNullDate(Entity.PeriodoDa))
                {
                    ret.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.GreatEqual, Entity.PeriodoDa));
                }
                if (!DBHelper.IsNullDate(Entity.PeriodoA))
                {
                    ret.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.LessEqual, Entity.PeriodoA));
                }
            }
            // Without numbered invoices, only rows with Registrato true on the header table are
            // selected.
            if (!Entity.IncludiFattureNumerata)
            {
                ret.Add(new DataParameter("Registrato", "Registrato", Entity.TabellaTeste, DataType.Boolean, Operator.Equal, true));
            }

            // Parameters whose table name is the empty string are given ATTDocTeste; a null name
            // is left untouched.
            foreach(DataParameter param in ret)
            {
                if (param.TableName == "")
                {
                    param.TableName = "ATTDocTeste";
                }
            }

            return ret;

        }//---------------------------------------------------------------------------------

        protected override List<TextItem> GetHeaderSelection()
        {

            var ret = base.GetHeaderSelection();
            if (Entity.TipoStampaComparata)
            {
                ret.Add(new TextItem("Stampa Comparata"));
                ret.Add(new TextItem("Da {0} a {1} (Anni {2} - {3}) ", -1, new string[] {
                                    DateUtility.NomeMeseLong(Entity.MeseDa),
                                    DateUtility.NomeMeseLong(Entity.MeseA),
                                    Entity.AnnoDa.ToString(),
                                    Entity.AnnoA.ToString() }));
            }
            else
            {
                ret.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, new string[] {
                                    DateUtility.NomeMeseLong(Entity.MeseDa),
                                    Entity.AnnoDa.ToString(),
                                    DateUtility.NomeMeseLong(Entity.MeseA),
                                    Entity.AnnoA.ToString() }));

            }

            // A non-zero client id is looked up in the registry to print the company name.
            if (Entity.Anagrafica != 0)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.Anagrafica);
                ret.Add(new TextItem("Cliente:{0}", -1, new string[] { anagrafica.RagioneSociale }));
            }

            // A blank or whitespace-only category prints no line.
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaAnagrafica))
            {
                ret.Add(new TextItem("Categoria Clienti:{0}", -1, new string[] { Entity.CategoriaAnagrafica }));
            }

            return ret;

        }
        protected override DataParameters GetFormulas()
        {
            DataParameters ret = base.GetFormulas();
            // The comparative values need both the comparative flag and a set DaDataRegistrazione.
            // AnnoCorrente and AnnoPrecedente hold the start dates of the current and previous
            // periods.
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
        protected override DataParameters ImpostaNomiTabelle(DataParameters param)
        {

            DataParameters ret = base.ImpostaNomiTabelle(param);

            foreach (DataParameter param1 in ret)
            {
                // The comparison uses the upper-cased name, so any casing of AnagraficaClienti is
                // replaced by TabellaAnagraficaClienti.
                if (param1.TableName.ToUpper() == "ANAGRAFICACLIENTI")
                {
                    param1.TableName = Entity.TabellaAnagraficaClienti;
                }

            }

            return ret;

        }//----------------------------
    }
}
