/*
 * Validates script report menu items by reporting missing required fields, but only on Added or
 * Modified items. The message is labelled with the attribute Title, or with the property name when
 * Title is empty. OnValidate adds nothing.
 */
using Pellarex.EstroAF.Designer;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Pellarex.EstroAF.WPF.Services;
  

namespace Pellarex.EstroAF.WPF.Designer
{
    public class ScriptReportValidationService : AbstractValidationService 
    {
        protected override MessageItem CheckRequireProperty(object entity, System.Reflection.PropertyInfo propInfo, RequiredAttribute reqAttr)
        {
            ScriptReportMenuItemEntity scriptReportMenuItemEntity = entity as ScriptReportMenuItemEntity;
            // Any other state, or any other entity type, returns null, so no message is produced.
            if (scriptReportMenuItemEntity != null && (scriptReportMenuItemEntity.State == Pellarex.EstroAF.EntityState.Modified || scriptReportMenuItemEntity.State == Pellarex.EstroAF.EntityState.Added))
            { 
                if (!string.IsNullOrEmpty(reqAttr.Title))
                     return new MessageItem("Definire il valore del campo {0}", -1, MessageType.Error, reqAttr.Title);
                else
                    return new MessageItem("Definire il valore del campo {0}", -1, MessageType.Error, propInfo.Name);                
            }
            return null;
        }

        protected override void OnValidate(object entity, MessageList errors)
        {
        }

    }
}
