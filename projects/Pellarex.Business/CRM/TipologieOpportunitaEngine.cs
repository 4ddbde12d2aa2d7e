/*
 * Card engine for opportunity types with no logic of its own. Every read and update step calls the
 * base implementation and returns its result, and Entity only casts mBusinessEntity to
 * TipologieOpportunitaEntity for typed access.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.CRM
{   
	public class TipologieOpportunitaEngine : CardEngineBase
    {
        #region Constructor
        protected TipologieOpportunitaEngine (string item) : base(item)
        {
        }
        #endregion
            
        #region Properties
        /// <summary>
        /// The cast throws InvalidCastException if mBusinessEntity holds any other entity type.
        /// </summary>
        protected TipologieOpportunitaEntity Entity
        {
            get { return (TipologieOpportunitaEntity)mBusinessEntity; }
        }
        #endregion
            
        #region Read
        protected override AbstractCardEntity Read()
        {
			return base.Read();
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }

		#endregion
            
        #region Update
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
        }
     
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }
        
        protected override void Update(DataDB db)
        {
            base.Update(db);
        }
        #endregion
    }
}
