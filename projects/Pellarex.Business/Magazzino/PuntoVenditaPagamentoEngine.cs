/*
 * Backs the point-of-sale payment window. Read only runs the base read and returns the entity.
 * Entity uses "as", so it is null when mEntity is not a PuntoVenditaPagamentoEntity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class PuntoVenditaPagamentoEngine : CodeWindowEngineBase
    {
        #region Constructor
        protected PuntoVenditaPagamentoEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public PuntoVenditaPagamentoEntity Entity
        {
            get { return mEntity as PuntoVenditaPagamentoEntity; }
        }
        #endregion

        #region Overrides
        protected override AbstractCodeWindowEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            return Entity;
        }
        #endregion
    }
}
