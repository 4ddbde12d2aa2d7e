/*
 * Serves as the base for action-view engines: the public Execute methods forward to protected
 * virtual hooks that subclasses override to validate, run actions and load the entity. Read and
 * ReadFromTemplate both rebuild mEntity through InitEntity, so the entity they return replaces
 * whatever the engine held before. Config has to be assigned before either of them runs, because
 * InitEntity reads Config.Extension.
 */
using System;

namespace Pellarex.EstroAF.Engines
{
    public class ActionViewEngineBase : TempTableSupportBase
    {
        /// <summary>
        /// Entity that the hooks work on. It is replaced on every Read or ReadFromTemplate and can
        /// be set from inside the assembly through SetEntity.
        /// </summary>
        protected AbstractActionViewEntity mEntity;

        protected ActionViewEngineBase(string itemName)
            : base(itemName)
        {

        }

        internal Pellarex.EstroAF.Core.ActionViewConfig Config { get; set; }

        internal void SetEntity(AbstractActionViewEntity entity) { mEntity = entity; }

        public void ExecuteCheckEntity(MessageList messageList, string action)
        {
            CheckEntity(messageList,action);
        }

        /// <summary>
        /// By default nothing is added to messageList, so the entity passes the check unless a
        /// subclass reports problems.
        /// </summary>
        protected virtual void CheckEntity(MessageList messageList, string action)
        {

        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        public ResultEntity ExecuteAction(string actionName)
        {
            return Action(actionName);
        }
        /// <summary>
        /// Actions the specified action name.
        /// </summary>
        /// <param name="actionName">Name of the action.</param>
        /// <returns></returns>
        protected virtual ResultEntity Action(string actionName)
        {
            // By default this yields null for every action name unless a subclass overrides it.
            return null;
        }


        protected virtual AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            InitEntity();
            var engine = new Pellarex.EstroAF.Core.TemplateEngine();
            var templateEntity = engine.Read(Pellarex.EstroAF.Core.TemplateType.ActionView, mItemName, templateName);
            // When no template is found, the entity is returned as InitEntity built it; otherwise
            // the template values are copied onto it.
            if (templateEntity != null) ((Pellarex.EstroAF.Core.ITemplateEntity)mEntity).CopyFrom(templateEntity);
            SetEntity(mEntity);
            return mEntity;
        }

        private void InitEntity()
        {
            if (!string.IsNullOrEmpty(this.MenuItemInfo.EntityQualifiedName))
            {
                // The 'as' cast leaves mEntity null when the named type is not an
                // AbstractActionViewEntity, which also skips the extension step below.
                mEntity = Pellarex.EstroAF.Core.TypeHelper.Create(this.MenuItemInfo.EntityQualifiedName) as AbstractActionViewEntity;
            }
            else
            {
                // Without a configured type name a generic AutoActionViewEntity is used, so this
                // branch never yields null.
                mEntity = new Pellarex.EstroAF.Core.AutoActionViewEntity();
            }

            // Extensions are created only when definitions exist and an entity was actually built.
            if (Config.Extension.Definitions != null && Config.Extension.Definitions.Count > 0 && this.mEntity != null)
            {
                ((Pellarex.EstroAF.Core.IEntityExtensions)this.mEntity).Create(Config.Extension.Definitions);
            }
        }

        public T ExecuteReadFromTemplate<T>(string templateName) where T : AbstractActionViewEntity
        {
            // An entity that is not a T throws InvalidCastException here.
            return (T)ReadFromTemplate(templateName);
        }

        public AbstractActionViewEntity ExecuteRead(GenericParamEntity param)
        {
            return Read(param);
        }

        public T ExecuteRead<T>(GenericParamEntity param) where T : AbstractActionViewEntity
        {
            return (T)ExecuteRead(param);
        }

        protected virtual AbstractActionViewEntity Read(GenericParamEntity param)
        {
            InitEntity();
            return mEntity;
        }
    }
}
