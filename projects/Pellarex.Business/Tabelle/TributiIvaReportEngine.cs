/*
 * Builds the filter and header for a report on VAT tax codes from the TributiIvaReportEntity in
 * mEntity. The shared data layer turns CodiceTributoDa–CodiceTributoA into CodTributo values of
 * COGIvaVersamentiTributi, which are added as an In filter to the base selections. Each non-blank
 * bound is added to the base header.
 */
namespace Pellarex.Tabelle
{
    public class TributiIvaReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected TributiIvaReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast returns null for other entity types, and the members below would then throw
        /// on access.
        /// </summary>
        protected TributiIvaReportEntity Entity
        {
            get
            {
                return mEntity as TributiIvaReportEntity;
            }
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = base.GetHeaderSelection();
            if ((string.IsNullOrWhiteSpace(Entity.CodiceTributoDa) == false))
            {
                // The code is joined into the text itself, with no {0} placeholder or argument as
                // in the other engines.
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Dal Codice: " + Entity.CodiceTributoDa, -1));
            }
            if ((string.IsNullOrWhiteSpace(Entity.CodiceTributoA) == false))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Al Codice: " + Entity.CodiceTributoA, -1));
            }
            return txtHeader;
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            // The length argument comes from the attribute on CodiceTributoDa.
            System.Collections.Generic.List<string> codici = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.CodiceTributoDa, Entity.CodiceTributoA, Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "CodiceTributoDa"), false, "COGIvaVersamentiTributi", "CodTributo");
            // An empty list leaves the base selections unchanged.
            if ((codici.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("CodTributo", "CodTributo", "COGIvaVersamentiTributi", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.In, codici));
            }
            return ret;
        }
    }
}
