/*
 * Extends the product-level purchase report from FatturatoAcquistatoProdottoEngine with period
 * filters, formulas and header text. Outside comparative mode, GetRecordSelections adds a
 * registration-date range on the header table. It then binds every parameter lacking a table name
 * to PASDocTeste. In comparative mode, the current and previous periods go to the report through
 * GetFormulas. GetHeaderSelection adds a line describing the months and years selected for either
 * mode.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System.Collections.Generic;

namespace Pellarex.Statistiche
{
    public class AcquistatoProdottoStatisticheEngine : FatturatoAcquistatoProdottoEngine
    {
        protected AcquistatoProdottoStatisticheEngine(string itemName)
           : base(itemName)
        {
        }

        /// <summary>
        /// Returns null if mEntity is not an AcquistatoProdottoStatisticheEntity, so the methods
        /// below depend on Read having stored that type.
        /// </summary>
        protected AcquistatoProdottoStatisticheEntity Entity
        {
            get { return mEntity as AcquistatoProdottoStatisticheEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();

            // Dates filter records only in non-comparative mode. An unset bound adds no condition,
            // leaving that side of the range open.
            if (!Entity.TipoStampaComparata)
            {
                if (!DBHelper.IsNullDate(Entity.PeriodoDa))
                {
                    param.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.GreatEqual, Entity.PeriodoDa));
                }
                if (!DBHelper.IsNullDate(Entity.PeriodoA))
                {
                    // Less makes PeriodoA exclusive: a record registered exactly on that date is
                    // left out.
                    param.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.Less, Entity.PeriodoA));
                }
            }
            // Parameters from the base that carry no table name are qualified with PASDocTeste.
            foreach (DataParameter p in param)
            {
                if (p.TableName == "")
                {
                    p.TableName = "PASDocTeste";
                }
            }

            return param;

        }

        protected override DataParameters GetFormulas()
        {
            DataParameters prms = base.GetFormulas();
            // The six period formulas are added only when comparative mode is on and
            // DaDataRegistrazione is not a null date. AnnoCorrente and AnnoPrecedente repeat the
            // two period start dates.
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
            // The comparative header lists months and both years; the normal header pairs each
            // month with its year.
            if (Entity.TipoStampaComparata)
            {
                sels.Add(new TextItem("Stampa Comparata", -1));
                sels.Add(new TextItem("Da {0} a {1} (Anni {2} - {3}) ", -1, DateUtility.NomeMeseLong(Entity.MeseDa), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoDa.ToString(), Entity.AnnoA.ToString()));
            }
            else
            {
                sels.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()));
            }
            return sels;
        }
    }
}
