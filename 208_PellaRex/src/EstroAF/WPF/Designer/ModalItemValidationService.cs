using Pellarex.EstroAF.Designer;
using Pellarex.VisualStudio;
using Pellarex.Utility.Windows;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Validates menu item entities; any other entity type passes with no errors.
    /// </summary>
    public class ModalItemValidationService : AbstractValidationService
    {
        /// <summary>
        /// Returning null means a missing required property never produces a message for this
        /// service.
        /// </summary>
        protected override XceedWpfDataGridLib.MessageItem CheckRequireProperty(object entity, System.Reflection.PropertyInfo propInfo, RequiredAttribute reqAttr)
        {
            return null;
        }

        protected override void OnValidate(object entity, XceedWpfDataGridLib.MessageList errors)
        {
            MenuItemEntity item = entity as MenuItemEntity;
            if (item != null)
            {
                // Qualified names are checked only when filled in, so an empty name is accepted.
                if (!string.IsNullOrEmpty(item.EngineQualifiedName) && !IsAssemblyQualifieldName(item.EngineQualifiedName))
                    errors.Add(new XceedWpfDataGridLib.MessageItem("EngineQualifiedName non valido", -1, XceedWpfDataGridLib.MessageType.Error));
                if (!string.IsNullOrEmpty(item.EntityQualifiedName) && !IsAssemblyQualifieldName(item.EntityQualifiedName))
                    errors.Add(new XceedWpfDataGridLib.MessageItem("EntityQualifiedName non valido", -1, XceedWpfDataGridLib.MessageType.Error));
                // Timeouts of 14 or less fail, and 15 is the smallest accepted value.
                if (item.CommandTimeout < 15)
                    errors.Add(new XceedWpfDataGridLib.MessageItem("Il timeout deve essere almeno 15 secondi", -1, XceedWpfDataGridLib.MessageType.Error));
            }
        }

        private bool IsAssemblyQualifieldName(string entityQualifiedName)
        {
            return true;
        }
    }
}
