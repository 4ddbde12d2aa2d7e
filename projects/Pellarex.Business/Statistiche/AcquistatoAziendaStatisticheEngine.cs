/*
 * Adapts the company-level purchase report from FatturatoAcquistatoAziendaEngine by extending its
 * record filters, formulas and header text. Outside comparative mode, GetRecordSelections adds a
 * registration-date range on the header table. It then binds every parameter that still has no
 * table name to PASDocTeste. In comparative mode, the current and previous periods reach the
 * report through GetFormulas instead. GetHeaderSelection describes whichever mode is active.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.Statistiche
{
    public class AcquistatoAziendaStatisticheEngine : Operativi.FatturatoAcquistatoAziendaEngine
    {
        protected AcquistatoAziendaStatisticheEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// The as-cast returns null if mEntity is not an AcquistatoAziendaStatisticheEntity, and
        /// every member below would then fail on access.
        /// </summary>
        protected AcquistatoAziendaStatisticheEntity Entity
        {
            get { return mEntity as AcquistatoAziendaStatisticheEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();

            // The date range is applied only to non-comparative prints. Each bound is added only
            // when set, so leaving one empty leaves that side open.
            if (!Entity.TipoStampaComparata)
            {
                if (!DBHelper.IsNullDate(Entity.PeriodoDa))
                {
                    param.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.GreatEqual, Entity.PeriodoDa));
                }
                if (!DBHelper.IsNullDate(Entity.PeriodoA))
                {
                    // Less excludes records registered exactly on PeriodoA, while PeriodoDa is
                    // included.
                    param.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", Entity.TabellaTeste, DataType.Date, Operator.Less, Entity.PeriodoA));
                }
            }
            // Parameters from the base without a table name default to PASDocTeste, so the filter
            // has a table to qualify the field with.
            foreach (DataParameter param1 in param)
            {
                if (param1.TableName == "")
                {
                    param1.TableName = "PASDocTeste";
                }
            }
            return param;

        }

        protected override DataParameters GetFormulas()
        {
            DataParameters prms = base.GetFormulas();
            // All six period formulas are added together, only when comparative mode is on and
            // DaDataRegistrazione is not a null date.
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
            List<TextItem> Sels = base.GetHeaderSelection();
            // The comparative header shows the month range and both years. The normal header pairs
            // each month with its own year.
            if (Entity.TipoStampaComparata)
            {
                Sels.Add(new TextItem("Stampa Comparata", -1));
                Sels.Add(new TextItem("Da {0} a {1} (Anni {2} - {3}) ", -1, DateUtility.NomeMeseLong(Entity.MeseDa), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoDa.ToString(), Entity.AnnoA.ToString()));
            }
            else
            {
                Sels.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()));
            }
            return Sels;
        }
    }
}
