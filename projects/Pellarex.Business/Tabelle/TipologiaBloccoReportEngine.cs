/*
 * Builds the filter and header for a report on block types from the numeric
 * TipologiaBloccoReportEntity. CodiceDa–CodiceA becomes a list of NumeroBlocco values through
 * UtilityGestionale.CodiciDaA and is added as an In filter. Read returns the mEntity field once
 * the base read has run, and the header shows only the non-zero bounds.
 */
namespace Pellarex.Tabelle
{
    public class TipologiaBloccoReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected TipologiaBloccoReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast yields null when mEntity is another type.
        /// </summary>
        protected TipologiaBloccoReportEntity Entity
        {
            get
            {
                return mEntity as TipologiaBloccoReportEntity;
            }
        }

        protected override Pellarex.EstroAF.AbstractReportEntity Read(Pellarex.EstroAF.GenericParamEntity param)
        {
            // The base return value is discarded, and the method returns whatever the base call
            // left in mEntity.
            base.Read(param);
            return mEntity;
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            // The values come back as shorts and are passed with DataType.Int.
            System.Collections.Generic.List<short> idxs = Pellarex.Common.UtilityGestionale.CodiciDaA(Entity.CodiceDa, Entity.CodiceA, false);
            if ((idxs.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("NumeroBlocco", "NumeroBlocco", "STDTipologieBlocco", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.In, idxs));
            }
            return ret;
        }

        protected override System.Collections.Generic.List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            // The header is built from an empty list, so no base header lines are included. A zero
            // bound counts as unset and prints nothing.
            System.Collections.Generic.List<Pellarex.EstroAF.TextItem> txtHeader = new System.Collections.Generic.List<Pellarex.EstroAF.TextItem>();
            if ((Entity.CodiceDa != 0))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Dal Codice: {0}", -1, Entity.CodiceDa.ToString()));
            }
            if ((Entity.CodiceA != 0))
            {
                txtHeader.Add(new Pellarex.EstroAF.TextItem("Al Codice: {0}", -1, Entity.CodiceA.ToString()));
            }
            return txtHeader;
        }
    }
}
