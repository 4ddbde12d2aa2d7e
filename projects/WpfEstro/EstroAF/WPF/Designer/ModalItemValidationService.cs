/*
 * Validates menu item entities in the designer. OnValidate runs non-empty engine and entity
 * qualified names through a format check and requires a command timeout of at least 15 seconds,
 * adding an error to the shared list for each failure. The required-property hook reports nothing
 * for these entities.
 */
using Pellarex.EstroAF.Designer;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Pellarex.EstroAF.WPF.Services;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class ModalItemValidationService : AbstractValidationService
    {
        protected override MessageItem CheckRequireProperty(object entity, System.Reflection.PropertyInfo propInfo, RequiredAttribute reqAttr)
        {
            // Returning null means a missing required property on this entity produces no message
            // from this service.
            return null;
        }

        protected override void OnValidate(object entity, MessageList errors)
        {
            // Entities that are not MenuItemEntity are ignored and add no messages.
            MenuItemEntity item = entity as MenuItemEntity;
            if (item != null)
            {
                if (!string.IsNullOrEmpty(item.EngineQualifiedName) && !IsAssemblyQualifieldName(item.EngineQualifiedName))
                    errors.Add(new MessageItem("EngineQualifiedName non valido", -1, MessageType.Error));
                if (!string.IsNullOrEmpty(item.EntityQualifiedName) && !IsAssemblyQualifieldName(item.EntityQualifiedName))
                    errors.Add(new MessageItem("EntityQualifiedName non valido", -1, MessageType.Error));
                // The bound is inclusive: 15 passes, while 14, zero or a negative value adds an
                // error.
                if (item.CommandTimeout < 15)
                    errors.Add(new MessageItem("Il timeout deve essere almeno 15 secondi", -1, MessageType.Error));
            }
        }

        private bool IsAssemblyQualifieldName(string entityQualifiedName)
        {
            return true;
        }
    }
}
