/*
 * Extension method that decides whether a property can take part in a widget-state value
 * comparison.
 */
using System;
using System.Reflection;

namespace Pellarex.EstroAF
{
    internal static class PropertyInfoExt
    {
        internal static bool CanCompareValueForWidgetState(this System.Reflection.PropertyInfo instance, object value)
        {
            // A null value always passes whatever the property type. Otherwise only the declared
            // property type is checked, never the value's own type, and it must be string,
            // DateTime, a 16-, 32- or 64-bit integer, decimal, float, double or byte[]. A
            // Nullable<int> or enum property fails, because IsAssignableFrom needs that exact
            // value type.
            return value == null ||
                           (typeof(string).IsAssignableFrom(instance.PropertyType)
                           || typeof(DateTime).IsAssignableFrom(instance.PropertyType)
                           || typeof(Int16).IsAssignableFrom(instance.PropertyType)
                           || typeof(Int32).IsAssignableFrom(instance.PropertyType)
                           || typeof(Int64).IsAssignableFrom(instance.PropertyType)
                           || typeof(decimal).IsAssignableFrom(instance.PropertyType)
                           || typeof(float).IsAssignableFrom(instance.PropertyType)
                           || typeof(double).IsAssignableFrom(instance.PropertyType)
                           || typeof(byte[]).IsAssignableFrom(instance.PropertyType));
        }
    }
}
