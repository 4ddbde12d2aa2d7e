/*
 * Base for input validation: checks [Required] properties on an entity and on changed items of its
 * generic collections, then lets a subclass add its own checks. Subclasses build the message for
 * each empty required property through CheckRequireProperty and add further errors in OnValidate.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;
using ICSharpCode.WpfDesign.PropertyGrid;
using Pellarex.EstroAF.WPF.Designer;

namespace Pellarex.EstroAF.WPF.Services
{
  public abstract class AbstractValidationService : IInputValidationService
  {
    public MessageList Validate(object entity)
    {
      var errors = new MessageList();

      // A null entity yields one error with code -1 and skips all further checks, including
      // OnValidate.
      if (entity == null)
      {
        errors.Add(new MessageItem("Entità nulla", -1, MessageType.Error));
        return errors;
      }

      var propInfo = entity.GetType().GetProperties();
      CheckRequiredAttribute(entity, errors, propInfo);
      foreach (var itemEnumerable in propInfo.Where(a => typeof(IEnumerable).IsAssignableFrom(a.PropertyType)))
      {
        // Only generic collection types are inspected; the first generic argument supplies the
        // properties checked on each item.
        if (itemEnumerable.PropertyType.IsGenericType)
        {
          var value = (IEnumerable)itemEnumerable.GetValue(entity);
          if (value != null)
          {
            propInfo = itemEnumerable.PropertyType.GetGenericArguments()[0].GetProperties();
            foreach (var item in value)
            {
              if (item is IUpdatableEntity ie)
              {
                // Items that are not IUpdatableEntity, or whose state is neither Modified nor
                // Added, are not checked.
                if (ie.State == EntityState.Modified || ie.State == EntityState.Added)
                {
                  CheckRequiredAttribute(item, errors, propInfo);
                }
              }
            }
          }
        }
      }
      
      OnValidate(entity, errors);

      return errors;
    }

    private void CheckRequiredAttribute(object entity, MessageList errors, PropertyInfo[] allPropInfo)
    {
      foreach (var itemReq in allPropInfo.Where(a => a.GetCustomAttributes(typeof(RequiredAttribute), true).Length > 0))
      {
        if (itemReq.GetValue(entity).IsDefaultValues())
        {
          // Only the first Required attribute found, inherited ones included, is passed on; a null
          // message from CheckRequireProperty means no error.
          var required = (RequiredAttribute)itemReq.GetCustomAttributes(typeof(RequiredAttribute), true)[0];
          var messageItem = CheckRequireProperty(entity, itemReq, required);
          if (messageItem != null)
          {
            errors.Add(messageItem);
          }
        }
      }
    }
    protected abstract void OnValidate(object entity, MessageList errors);
    protected abstract MessageItem CheckRequireProperty(object entity, PropertyInfo propInfo, RequiredAttribute reqAttr);
  }
}
