/*
 * Serves as the base for code-window engines: ExecuteAction and ExecuteCheckEntity forward to
 * virtual hooks that do nothing by default, and ExecuteRead forwards to Read, which recreates
 * mEntity from MenuItemInfo.EntityQualifiedName. Unlike the action-view base there is no fallback
 * type and no template or extension step, so the entity comes only from the configured type name.
 */
using System;

namespace Pellarex.EstroAF.Engines
{
    public class CodeWindowEngineBase : TempTableSupportBase
    {
        protected AbstractCodeWindowEntity mEntity;

        protected CodeWindowEngineBase(string itemName)
            : base(itemName)
        {

        }

        internal Pellarex.EstroAF.Core.CodeWindowConfig Config { get; set; }

        internal void SetEntity(AbstractCodeWindowEntity entity) { mEntity = entity; }

        public void ExecuteCheckEntity(MessageList messageList, string action)
        {
            CheckEntity(messageList,action);
        }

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
            return null;
        }



        private void InitEntity()
        {
            // This yields null when the named type is not an AbstractCodeWindowEntity, and every
            // Read discards the previous entity.
            mEntity = Pellarex.EstroAF.Core.TypeHelper.Create(this.MenuItemInfo.EntityQualifiedName) as AbstractCodeWindowEntity;
        }

        public AbstractCodeWindowEntity ExecuteRead(GenericParamEntity param)
        {
            return Read(param);
        }

        public T ExecuteRead<T>(GenericParamEntity param) where T : AbstractCodeWindowEntity
        {
            // A null entity passes through unchanged, while an entity of another type throws
            // InvalidCastException.
            return (T)ExecuteRead(param);
        }
        protected virtual AbstractCodeWindowEntity Read(GenericParamEntity param)
        {
            InitEntity();
            return mEntity;
        }
    }
}
