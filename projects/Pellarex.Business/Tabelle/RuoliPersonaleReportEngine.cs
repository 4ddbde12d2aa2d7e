/*
 * Builds the filter and header for a report on personnel roles, read from the
 * RuoliPersonaleReportEntity in mEntity. The DalCodice–AlCodice range becomes a list of CodRuolo
 * values from ANARuoliAttivita, taken from the shared data layer, and is added to the base
 * selections as an In filter. Each non-blank bound is echoed in the header, labelled as a role.
 */
namespace Pellarex.Tabelle
{
    public class RuoliPersonaleReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected RuoliPersonaleReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast returns null when mEntity is another entity type, and every access below
        /// would then throw.
        /// </summary>
        protected RuoliPersonaleReportEntity Entity
        {
            get
            {
                return mEntity as RuoliPersonaleReportEntity;
            }
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> result = base.GetHeaderSelection();
            // The label reads "Ruolo" while the values come from the generic DalCodice/AlCodice
            // fields.
            if ((string.IsNullOrWhiteSpace(Entity.DalCodice) == false))
            {
                result.Add(new Pellarex.EstroAF.TextItem("Dal Ruolo: {0}", -1, Entity.DalCodice));
            }
            if ((string.IsNullOrWhiteSpace(Entity.AlCodice) == false))
            {
                result.Add(new Pellarex.EstroAF.TextItem("Al Ruolo: {0}", -1, Entity.AlCodice));
            }
            return result;
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters result = base.GetRecordSelections();
            // The length argument comes from the attribute on DalCodice.
            System.Collections.Generic.List<string> codici = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice, Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "ANARuoliAttivita", "CodRuolo");
            // When CodBetween returns no codes, the report keeps only the base filters.
            if ((codici.Count > 0))
            {
                result.Add(new Pellarex.EstroAF.DataParameter("CodRuolo", "CodRuolo", "ANARuoliAttivita", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.In, codici));
            }
            return result;
        }
    }
}
