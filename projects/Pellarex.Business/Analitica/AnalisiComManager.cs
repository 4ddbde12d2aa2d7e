/*
 * Job-order analysis manager that adds no behaviour of its own and only exposes the entity as
 * AnalisiComEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Core;

namespace Pellarex.Analitica
{
    public class AnalisiComManager : AnalisiCommesseManager
    {
        #region Entita

        public AnalisiComEntity Entity { get { return mEntity as AnalisiComEntity; } }       

        #endregion
    }
}
