/*
 * Restricts a report on accounting movement types to the IdTipoMovimento values that
 * UtilityGestionale.CodiciDaA derives from DalTipo and AlTipo. No header override is present, so
 * the header is left to the base class.
 */
namespace Pellarex.Tabelle
{
    public class TipiMovimentiContabiliReportEngine : Pellarex.Common.InvioMailBaseReportEngine
    {
        protected TipiMovimentiContabiliReportEngine(string itemName) : 
                base(itemName)
        {
        }

        /// <summary>
        /// The as cast gives null for any other entity type.
        /// </summary>
        protected TipiMovimentiContabiliReportEntity Entity
        {
            get
            {
                return mEntity as TipiMovimentiContabiliReportEntity;
            }
        }

        protected override Pellarex.EstroAF.DataParameters GetRecordSelections()
        {
            Pellarex.EstroAF.DataParameters ret = base.GetRecordSelections();
            System.Collections.Generic.List<int> idxs = Pellarex.Common.UtilityGestionale.CodiciDaA(Entity.DalTipo, Entity.AlTipo, false);
            // An empty list leaves the base selections untouched.
            if ((idxs.Count > 0))
            {
                ret.Add(new Pellarex.EstroAF.DataParameter("IdTipoMovimento", "IdTipoMovimento", "COGTipiMovimentiContabili", Pellarex.EstroAF.DataType.Int, Pellarex.EstroAF.Operator.In, idxs));
            }
            return ret;
        }
    }
}
