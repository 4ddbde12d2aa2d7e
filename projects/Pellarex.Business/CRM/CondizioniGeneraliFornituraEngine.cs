/*
 * Card engine for general supply conditions. Only a blank new record differs from the base
 * behaviour: it gets TipoSpeseViaggio.Nessuno as its travel expense type. Reads by key, copies,
 * templates and the update steps all pass straight through to the base class.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.CRM
{
    public class CondizioniGeneraliFornituraEngine : CardEngineBase
    {
        #region Constructor
        protected CondizioniGeneraliFornituraEngine (string item) : base(item)
        {
        }

        #endregion

        #region Properties
        protected CondizioniGeneraliFornituraEntity Entity
        {
            get { return (CondizioniGeneraliFornituraEntity)mBusinessEntity; }
        }

        #endregion
        #region Read
        protected override AbstractCardEntity Read()
        {
			base.Read();
			// Assigned after base.Read, so this value replaces whatever the base initialisation
			// put there; loaded, copied and templated records keep their own value.
			Entity.TipoSpeseViaggio = TipoSpeseViaggio.Nessuno;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            return Entity;
        }

        #endregion
            
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            return Entity;
        }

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
