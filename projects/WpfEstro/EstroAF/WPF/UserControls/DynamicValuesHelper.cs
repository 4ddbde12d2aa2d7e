/*
 * Builds the dynamic date settings for an entity's public instance properties that carry a
 * DynamicDateAttribute or a subclass of it. For a template entity with stored values, a stored
 * entry is reused by case-insensitive property name. Every other marked property gets the None
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.UserControls
{
    public static class DynamicValuesHelper
    {
        public static List<Pellarex.EstroAF.DynamicDateValue> GetDynamicDateAttribute(AbstractBindableEntity entity)
        {
            // Inherited attributes are included, and derived attribute types also match through
            // IsAssignableFrom.
            var properties = entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).
                                            Where(a => a.GetCustomAttributes(true).FirstOrDefault(b => typeof(DynamicDateAttribute).IsAssignableFrom(b.GetType()))
                                            != null).ToList<PropertyInfo>();
            // In the template branch an empty list is returned, not null, when no properties are
            // marked.
            if (entity is ITemplateEntity && ((ITemplateEntity)entity).TemplateDynamicValues != null)
            {
                var ret = new List<DynamicDateValue>();
                foreach (var propInfo in properties)
                {
                    // The match ignores case, so a stored "startdate" matches property StartDate.
                    // The first match wins, and that stored object itself is added to the result.
                    var param = ((ITemplateEntity)entity).TemplateDynamicValues.FirstOrDefault(a => a.Property.ToLower() == propInfo.Name.ToLower());

                    if (param != null)
                    {
                        ret.Add(param);
                    }
                    else
                    {
                        ret.Add(new DynamicDateValue { Property = propInfo.Name, Value = DynamicDateValues.None });
                    }

                }

                return ret;
            }
            else if (properties.Count > 0)
            {
                return properties.Select(a => new DynamicDateValue() { Property = a.Name, Value = DynamicDateValues.None }).ToList();
            }

            // Null is returned only when the entity has no stored template values and no property
            // is marked.
            return null;
        }
    }
}
