/*
 * Cost-centre analysis manager that keeps every inherited behaviour and only retypes Entity as
 * AnalisiCdcEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    public class AnalisiCdcManager : AnalisiCentriDiCostoManager
    {
        #region Entita

        public AnalisiCdcEntity Entity { get { return mEntity as AnalisiCdcEntity; } }

        #endregion
    }
}
