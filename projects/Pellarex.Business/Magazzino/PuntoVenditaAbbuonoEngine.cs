/*
 * Backs the point-of-sale discount window. Read only runs the base read and returns the entity.
 * Entity uses "as", so it is null when mEntity is not a PuntoVenditaAbbuonoEntity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    public class PuntoVenditaAbbuonoEngine : CodeWindowEngineBase
    {
        #region Constructor
        protected PuntoVenditaAbbuonoEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public PuntoVenditaAbbuonoEntity Entity
        {
            get { return mEntity as PuntoVenditaAbbuonoEntity; }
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
