using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Marks a date property whose value can be a dynamic date (today, end of month, ...).
    /// DefaultValue is resolved against the user context when a new entity is built, and when a
    /// template leaves the dynamic value at None.
    /// </summary>
    public class DynamicDateAttribute : Attribute
    {
        public DynamicDateAttribute()
        {
        }

        public DynamicDateAttribute(DynamicDateValues defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public DynamicDateValues DefaultValue { get; set; }
    }
}
