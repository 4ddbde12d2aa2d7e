/*
 * Builds the filter and header for an order-status report from the numeric
 * StatoOrdineReportEntity. The DalCodice–AlCodice range becomes a list of IdStato values through
 * UtilityGestionale.CodiciDaA. TipoOrdine adds an equality filter and a header label unless it
 * holds the value that means no restriction. Results extend the base selections and base header.
 */
namespace Pellarex.Tabelle
{
    public class StatoOrdineReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected StatoOrdineReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast returns null when mEntity is another type, and the property reads below
        /// would then throw.
        /// </summary>
        protected StatoOrdineReportEntity Entity
        {
            get
            {
                return mEntity as StatoOrdineReportEntity;
            }
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            // CodiciDaA works here without the data layer and yields shorts, which are passed with
            // DataType.Int.
            System.Collections.Generic.List<short> idxs = Pellarex.Common.UtilityGestionale.CodiciDaA(Entity.DalCodice, Entity.AlCodice, false);
            if ((idxs.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("IdStato", "IdStato", "STDStatoOrdine", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.In, idxs));
            }
            // A TipoOrdine of 3 adds no filter. For example, TipoOrdine 1 adds TipoOrdine = 1 on
            // STDStatoOrdine.
            if ((Entity.TipoOrdine != 3))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("TipoOrdine", "TipoOrdine", "STDStatoOrdine", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.Equal, Entity.TipoOrdine));
            }
            return ret;
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = base.GetHeaderSelection();
            // Zero counts as an unset bound, so a range starting at 0 prints no "Dal Codice" line.
            if ((Entity.DalCodice != 0))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Dal Codice: {0}", -1, Entity.DalCodice.ToString()));
            }
            if ((Entity.AlCodice != 0))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Al Codice: {0}", -1, Entity.AlCodice.ToString()));
            }
            // Only 0 ("Cliente") and 1 ("Fornitore") get a label. Any other value, including 3,
            // adds no header line.
            if ((Entity.TipoOrdine == 0))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Cliente", -1));
            }
            else if ((Entity.TipoOrdine == 1))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Fornitore", -1));
            }
            return txtHeader;
        }
    }
}
