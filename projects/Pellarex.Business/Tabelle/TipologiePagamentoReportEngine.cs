/*
 * Builds the filter and header for a report on payment types from the numeric
 * TipologiePagamentoReportEntity. The DalCodice–AlCodice range becomes a list of
 * IdTipologiaPagamento values via UtilityGestionale.CodiciDaA, added as an In filter to the base
 * selections. The header lists only the non-zero bounds.
 */
namespace Pellarex.Tabelle
{
    public class TipologiePagamentoReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected TipologiePagamentoReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast gives null if mEntity is not this entity type.
        /// </summary>
        protected TipologiePagamentoReportEntity Entity
        {
            get
            {
                return mEntity as TipologiePagamentoReportEntity;
            }
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            // Uses a fresh list instead of the base header, so only the range lines appear. For
            // example, DalCodice 0 with AlCodice 5 yields only "Al Codice: 5".
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = new System.Collections.Generic.List<Pellarex.EstroAF.TextItem>();
            if ((Entity.DalCodice != 0))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Dal Codice: {0}", -1, Entity.DalCodice.ToString()));
            }
            if ((Entity.AlCodice != 0))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Al Codice: {0}", -1, Entity.AlCodice.ToString()));
            }
            return txtHeader;
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            System.Collections.Generic.List<int> idxs = Pellarex.Common.UtilityGestionale.CodiciDaA(Entity.DalCodice, Entity.AlCodice, false);
            // With no values, nothing is added.
            if ((idxs.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("IdTipologiaPagamento", "IdTipologiaPagamento", "STDTipologiePagamento", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.In, idxs));
            }
            return ret;
        }
    }
}
