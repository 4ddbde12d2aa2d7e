/*
 * Card engine for prefill records that exposes the shared business entity through a typed property
 * and, for both reads, returns that typed view after the base call has run.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.CRM
{
    /// <summary>
    /// Card engine for ticket activity prefill. Reads, checks and saves are all left to the base
    /// engine, with no defaults of its own.
    /// </summary>
    public class PrecompilazioneAttivitaTicketEngine : CardEngineBase
    {
        #region Constructor
        protected PrecompilazioneAttivitaTicketEngine (string item) : base(item)
        {
        }
        #endregion
            
        #region Properties
        /// <summary>
        /// The entity is cast from mBusinessEntity on every access, so an entity of any other type
        /// makes this throw InvalidCastException.
        /// </summary>
        protected PrecompilazioneAttivitaTicketEntity Entity
        {
            get { return (PrecompilazioneAttivitaTicketEntity)mBusinessEntity; }
        }
        #endregion
            
        #region Read
        /// <summary>
        /// The base result is discarded, and the caller gets whatever mBusinessEntity holds after
        /// the base read, seen through the typed Entity.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
			base.Read();
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            return Entity;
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
