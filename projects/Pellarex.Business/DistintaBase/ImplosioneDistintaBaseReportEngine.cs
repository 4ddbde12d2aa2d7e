/*
 * Prepares the implosion report of a bill of materials on top of its base report engine. Read
 * stores the base entity in mEntity, which the typed Entity property then reads. The header and
 * formula overrides extend the base results and depend on that entity and on company parameters.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Pellarex.DistintaBase
{
    public class ImplosioneDistintaBaseReportEngine : InvioMailBaseReportEngine
    {
        protected ImplosioneDistintaBaseReportEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// The as cast gives null if mEntity holds another type, so the header code relies on Read
        /// having stored an ImplosioneDistintaBaseReportEntity.
        /// </summary>
        protected ImplosioneDistintaBaseReportEntity Entity { get { return this.mEntity as ImplosioneDistintaBaseReportEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);

            return this.mEntity;
        }

        /// <summary>
        /// Only filters that were filled in are printed in the header. Blank text and revision 0
        /// are left out.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Filter lines are appended after the base header items, in the fixed order link,
            // revision, unit, warehouse.
            var result = base.GetHeaderSelection();
            if (!String.IsNullOrWhiteSpace(Entity.Legame))
            {
                result.Add(new TextItem("Legame: {0}", -1, new string[] { Entity.Legame }));
            }
            if (Entity.IdRevisione != 0)
            {
                result.Add(new TextItem("Revisione: {0}", -1, new string[] { Entity.IdRevisione.ToString() }));
            }
            if (!String.IsNullOrWhiteSpace(Entity.UnitaMisura))
            {
                result.Add(new TextItem("Unità Misura: {0}", -1, new string[] { Entity.UnitaMisura }));
            }
            if (!String.IsNullOrWhiteSpace(Entity.Deposito))
            {
                result.Add(new TextItem("Deposito: {0}", -1, new string[] { Entity.Deposito }));
            }
            return result;
        }

        protected override DataParameters GetFormulas()
        {
            var formulas = base.GetFormulas();
            // Read once per call and used only for the quantity precision.
            var parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            // Quantity precision is capped at six decimals: a company setting of 8 prints with 6,
            // and a setting of 3 stays 3.
            formulas.Add(new DataParameter("PrecisioneQuantita", DataType.Int, Math.Min((int)parametriAzienda.PrecisioneQuantita, 6)));
            return formulas;
        }
    }
}
