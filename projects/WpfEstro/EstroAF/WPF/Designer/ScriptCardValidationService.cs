/*
 * Validates script card menu items only while they are Added or Modified. The required-property
 * hook turns each missing required field into an error labelled with the attribute Title, or with
 * the property name when Title is empty. OnValidate limits Width to 300–1280 and Height to
 * 200–800, both inclusive. Other entity types, and items in any other state, yield no messages.
 */
using Pellarex.EstroAF.Designer;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Pellarex.EstroAF.WPF.Services;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class ScriptCardValidationService : AbstractValidationService
    {
        protected override MessageItem CheckRequireProperty(object entity, System.Reflection.PropertyInfo propInfo, RequiredAttribute reqAttr)
        {
            ScriptCardMenuItemEntity scriptCardMenuItemEntity = entity as ScriptCardMenuItemEntity;
            // Unchanged or deleted items are not flagged, so only items edited in this session are
            // checked.
            if (scriptCardMenuItemEntity != null && (scriptCardMenuItemEntity.State == Pellarex.EstroAF.EntityState.Modified || scriptCardMenuItemEntity.State == Pellarex.EstroAF.EntityState.Added))
            { 
                // The Title is the preferred label; the reflected property name is used only when
                // no Title is set.
                if (!string.IsNullOrEmpty(reqAttr.Title))
                    return new MessageItem("Definire il valore del campo {0}", -1, MessageType.Error, reqAttr.Title);
                else
                    return new MessageItem("Definire il valore del campo {0}", -1, MessageType.Error, propInfo.Name);                
            }
            return null;
        }

        protected override void OnValidate(object entity, MessageList errors)
        {
            ScriptCardMenuItemEntity scriptCardMenuItemEntity = entity as ScriptCardMenuItemEntity;
            if (scriptCardMenuItemEntity != null && (scriptCardMenuItemEntity.State == Pellarex.EstroAF.EntityState.Modified || scriptCardMenuItemEntity.State == Pellarex.EstroAF.EntityState.Added)) 
            {
                // Width 300 and 1280 pass, while 299 adds an error whose arguments are "299",
                // "300" and "1280".
                if (scriptCardMenuItemEntity.Width < 300 || scriptCardMenuItemEntity.Width > 1280)
                    errors.Add(new MessageItem("{0} non è un valore consentito, i valori accettati sono tra {1} e {2}", -1, MessageType.Error, scriptCardMenuItemEntity.Width.ToString(), "300", "1280"));
                // Height uses the same inclusive rule: 200 and 800 pass, while 801 fails.
                if (scriptCardMenuItemEntity.Height < 200 || scriptCardMenuItemEntity.Height > 800)
                    errors.Add(new MessageItem("{0} non è un valore consentito, i valori accettati sono tra {1} e {2}", -1, MessageType.Error, scriptCardMenuItemEntity.Height.ToString(), "200", "800"));
            }
        }      
    }
}
