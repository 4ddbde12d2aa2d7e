using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Marks a property that must hold a value. The entity check reports it when the value is
    /// still a default one, under Title when set, otherwise under the property name.
    /// </summary>
    public class RequiredAttribute : Attribute
    {
        public RequiredAttribute()
        {
        }

        /// <summary>
        /// Name shown in the "value required" message in place of the property name.
        /// </summary>
        public string Title { get; set; }
    }
}
