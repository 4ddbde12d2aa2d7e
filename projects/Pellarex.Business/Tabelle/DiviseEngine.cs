/*
 * Before a currency record is saved, its calculation precision is forced to equal its display
 * precision, on top of the base card engine's save preparation.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
    public class DiviseEngine : CardEngineBase
    {
        #region Constructor
        protected DiviseEngine(string item) : base(item) { }
        #endregion

        #region Properties
        protected DiviseEntity Entity { get { return (DiviseEntity)mBusinessEntity; } }
        #endregion

        #region Methods
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // Runs after the base preparation and overwrites any calculation precision already
            // set, so a record always saves with both precisions equal, for example 2 and 2.
            Entity.PrecisioneCalcolo = Entity.PrecisioneVisualizzazione;
        }
        #endregion
    }
}
