/*
 * Card engine for InquadramentoOrarioEntity. Every override delegates to the base engine, except
 * ReadFromEntity, which also clears the copied IdInquadramento.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.TimeSheet
{
    public class InquadramentoOrarioEngine : CardEngineBase
    {
        #region Costruttori

        protected InquadramentoOrarioEngine(string item) : base(item)
        {
        }

        #endregion

        #region Proprietà

        public InquadramentoOrarioEntity Entity
        {
            get { return (InquadramentoOrarioEntity)mBusinessEntity; }
        }

        #endregion

        #region Operazioni sui dati

        /// <summary>
        /// The base call loads mBusinessEntity, and the override returns it through the typed
        /// Entity property.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            return Entity;
        }

        /// <summary>
        /// Returns the base result directly, without going through the typed Entity property.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // Clearing the key means the card built from another entity does not keep the source's
            // IdInquadramento.
            Entity.IdInquadramento = 0;
            return Entity;
        }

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
