/*
 * Builds the record selections, report formulas and header lines for a company-wide revenue
 * statistics report derived from FatturatoAcquistatoAziendaEngine. Every override reads the entity
 * loaded by the base through the typed Entity property. GetRecordSelections adds registration-date
 * and registered-document filters and gives blank table names a default. It returns the list with
 * no further table renaming step. GetFormulas adds the comparative period values.
 * GetHeaderSelection prints only the period lines, without client or category lines.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Statistiche;


namespace Pellarex.Statistiche
{
    public class FatturatoAziendaStatisticheEngine : FatturatoAcquistatoAziendaEngine
    {
        protected FatturatoAziendaStatisticheEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// The as cast yields null when mEntity holds another entity type, so the overrides below
        /// need a FatturatoAziendaStatisticheEntity loaded.
        /// </summary>
        protected FatturatoAziendaStatisticheEntity Entity
        {
            get
            {
                return mEntity as FatturatoAziendaStatisticheEntity;
            }
        }

        //--------------------------------------------------------------------------------------------------
        protected override DataParameters GetRecordSelections()
        {
            DataParameters ret = base.GetRecordSelections();

            // Registration dates bound the rows only outside comparative mode. In comparative mode
            // GetFormulas hands both periods to the report.
            if (!Entity.TipoStampaComparata)
            {
                // Either bound can be missing; for example, a set PeriodoDa alone keeps every
                // registration from that date on, inclusive.
                if (!DBHelper.IsNullDate(Entity.PeriodoDa))
                {
                    ret.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.GreatEqual, Entity.PeriodoDa));
                }
                if (!DBHelper.IsNullDate(Entity.PeriodoA))
                {
                    ret.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.LessEqual, Entity.PeriodoA));
                }

            }
            // Without numbered invoices, only rows whose header has Registrato true are selected.
            if (!Entity.IncludiFattureNumerata)
            {
                ret.Add(new DataParameter("Registrato", "Registrato", Entity.TabellaTeste, DataType.Boolean, Operator.Equal, true));
            }

            // Parameters whose table name is exactly the empty string are bound to ATTDocTeste; a
            // null name is not changed.
            foreach (DataParameter param in ret)
            {
                if (param.TableName == "")
                {
                    param.TableName = "ATTDocTeste";
                }                
            }

            return ret;

        }//---------------------------------------------------------------------------------
        protected override DataParameters GetFormulas()
        {
            DataParameters ret = base.GetFormulas();

            // The period values go out only when the print is comparative and DaDataRegistrazione
            // is set. AnnoCorrente and AnnoPrecedente are dates equal to PeriodoDa and
            // PeriodoDaPrec.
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
            // The comparative header shows the month range and both years on one line. The normal
            // header pairs each month with its year.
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

            return ret;

        }

    }

}
