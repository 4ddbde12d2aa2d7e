/*
 * Builds the filter and header for a report on carrier types from the
 * TipiTrasportatoreReportEntity in mEntity. The shared data layer resolves DalCodice–AlCodice into
 * CodTrasporto values of STDTipoTrasportatore, which are added as an In filter to the base
 * selections. The header holds only the range bounds.
 */
namespace Pellarex.Tabelle
{
    public class TipiTrasportatoreReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected TipiTrasportatoreReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast returns null for other entity types, and the reads below would then throw.
        /// </summary>
        protected TipiTrasportatoreReportEntity Entity
        {
            get
            {
                return mEntity as TipiTrasportatoreReportEntity;
            }
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            // The length argument is taken from the attribute on DalCodice.
            System.Collections.Generic.List<string> codici = CreateDataLayer<Pellarex.Common.UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DalCodice, Entity.AlCodice, Pellarex.EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDTipoTrasportatore", "CodTrasporto");
            // An empty list adds no filter.
            if ((codici.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("CodTrasporto", "CodTrasporto", "STDTipoTrasportatore", Pellarex.EstroAF.DataType.String, Pellarex.EstroAF.Operator.In, codici));
            }
            return ret;
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            // Starts from an empty list rather than the base header, so the result holds at most
            // the two range lines and nothing from the base class.
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = new System.Collections.Generic.List<Pellarex.EstroAF.TextItem>();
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
