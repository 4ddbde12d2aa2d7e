/*
 * Narrows the inherited record selection of a balance sheet list report to the balance sheet ids
 * that fall between the entity's IdBilancioDa and IdBilancioA.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class ElencoBilanciCeeReportEngine : InvioMailBaseReportEngine
    {
        #region Constructor

        protected ElencoBilanciCeeReportEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The as-cast gives null rather than throwing when mEntity holds another type, so the
        /// Entity reads in GetRecordSelections would then fail.
        /// </summary>
        protected ElencoBilanciCeeReportEntity Entity => this.mEntity as ElencoBilanciCeeReportEntity;

        #endregion

        #region Overrides

        protected override DataParameters GetRecordSelections()
        {
            var parameters = base.GetRecordSelections();

            // When the range yields no codes, no IdBilancio filter is added and the selection is
            // not restricted by balance sheet.
            var codici = UtilityGestionale.CodiciDaA(Entity.IdBilancioDa, Entity.IdBilancioA, false);
            if (codici.Count > 0) {
                // The codes go in as one IN filter on IdBilancio of COGBilanciTeste, appended
                // after the base filters.
                parameters.Add(new DataParameter("IdBilancio", "IdBilancio", "COGBilanciTeste", DataType.Int, Operator.In, codici));
            }

            return parameters;
        }

        #endregion
    }
}
