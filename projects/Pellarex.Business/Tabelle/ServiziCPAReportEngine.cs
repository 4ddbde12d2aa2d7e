/*
 * Builds the filter and header for a report on CPA services from the ServiziCPAReportEntity in
 * mEntity. The shared data layer resolves DalCodice–AlCodice into CodServizioCPA values of
 * STDServiziCPA, which are added as an In filter on top of the base selections. Each bound that is
 * not blank is echoed as a header line beneath the base header.
 */
namespace Pellarex.Tabelle
{
    public class ServiziCPAReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected ServiziCPAReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast yields null if mEntity is not a ServiziCPAReportEntity, so callers below
        /// would throw.
        /// </summary>
        protected ServiziCPAReportEntity Entity
        {
            get
            {
                return mEntity as ServiziCPAReportEntity;
            }
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            // The code length comes from the attribute on DalCodice, and the same length applies
            // to AlCodice.
            System.Collections.Generic.List<string> codici = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice, Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDServiziCPA", "CodServizioCPA");
            // With no matching codes nothing is added, and the base selections stand alone.
            if ((codici.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("CodServizioCPA", "CodServizioCPA", "STDServiziCPA", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.In, codici));
            }
            return ret;
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = base.GetHeaderSelection();
            if ((string.IsNullOrWhiteSpace(Entity.DalCodice) == false))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            }
            if ((string.IsNullOrWhiteSpace(Entity.AlCodice) == false))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            }
            return txtHeader;
        }
    }
}
