using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Marks a list descriptor of a manager that the form shows as a grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GridControlAttribute : Attribute
    {
        public GridControlAttribute()
        {
        }
    }
}
