/*
 * Builds the filter and header for a report on VAT variation types from the
 * VariazioniIvaReportEntity in mEntity. The shared data layer resolves CodiceDa–CodiceA into
 * CodVariazione values of COGIvaTipologieVariazioni, which are added as an In filter to the base
 * selections. Non-blank bounds are appended to the base header.
 */
namespace Pellarex.Tabelle
{
    public class VariazioniIvaReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected VariazioniIvaReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast yields null when mEntity is another type.
        /// </summary>
        protected VariazioniIvaReportEntity Entity
        {
            get
            {
                return mEntity as VariazioniIvaReportEntity;
            }
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = base.GetHeaderSelection();
            if ((string.IsNullOrWhiteSpace(Entity.CodiceDa) == false))
            {
                // The code is concatenated directly into the header text, with no format argument.
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Dal Codice: " + Entity.CodiceDa, -1));
            }
            if ((string.IsNullOrWhiteSpace(Entity.CodiceA) == false))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Al Codice: " + Entity.CodiceA, -1));
            }
            return txtHeader;
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            // Unlike the other engines, the length is read from the attribute on the upper bound,
            // CodiceA.
            System.Collections.Generic.List<string> codici = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.CodiceDa, Entity.CodiceA, Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "CodiceA"), false, "COGIvaTipologieVariazioni", "CodVariazione");
            // No codes means no filter is added.
            if ((codici.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("CodVariazione", "CodVariazione", "COGIvaTipologieVariazioni", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.In, codici));
            }
            return ret;
        }
    }
}
