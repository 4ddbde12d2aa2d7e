/*
 * Serves as the base for document-navigation engines, holding the entity it works on and
 * forwarding ExecuteAction to a virtual Action hook that returns null unless overridden.
 * CreateEntity builds the entity from the menu item's qualified type name.
 */
using System;
using System.Xml.Serialization;

namespace Pellarex.EstroAF.Engines
{
    public class DocumentNavigationEngineBase : CommonBusinessBase
    {
        protected AbstractDocumentNavigationEntity mEntity;

        protected DocumentNavigationEngineBase(string itemName) : base(itemName)
        {

        }

        internal void SetEntity(AbstractDocumentNavigationEntity entity) { mEntity = entity; }

        public ResultEntity ExecuteAction(string actionName)
        {
            return Action(actionName);
        }

        protected virtual ResultEntity Action(string actionName)
        {
            return null;
        }

        private AbstractDocumentNavigationEntity CreateEntity()
        {
            if (!string.IsNullOrEmpty(MenuItemInfo.EntityQualifiedName))
            {
                return Pellarex.EstroAF.Core.TypeHelper.Create(MenuItemInfo.EntityQualifiedName) as AbstractDocumentNavigationEntity;
            }
            else
            {
                // No configured type name means no entity. A name that resolves to a
                // non-navigation type also yields null through the cast.
                return null;
            }
        }
    }
}
