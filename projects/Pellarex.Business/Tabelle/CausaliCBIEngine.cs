/*
 * Card engine for CBI causal records with no logic of its own. Update and both Read overloads
 * defer to the base class, and the Read overloads return the typed entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CausaliCBIEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {
        protected CausaliCBIEngine(string item)
            :base(item)
        {
            
        }

        #region proprietà specifiche della ExCardEngineBase
        /// <summary>
        /// The explicit cast throws InvalidCastException if the base entity is not a
        /// CausaliCBIEntity.
        /// </summary>
        protected CausaliCBIEntity Entity
        {
            get
            {
                return (CausaliCBIEntity)this.mBusinessEntity;
            }
        }
        #endregion proprietà specifiche della ExCardEngineBase
    /// <summary>
    /// Overridden only to call the base, so saving behaves exactly as in CardEngineBase.
    /// </summary>
    protected override void Update(DataDB db)
        {            
            base.Update(db);
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();

            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            DataDB db = DataDBFactory.DBCreate();

            return this.Entity;
        }

    }
}
