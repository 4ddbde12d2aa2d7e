using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Marks a control descriptor of a manager whose control the form builds at run time: Text is
    /// the caption (the property name when not set), Spanned the columns the control takes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DynamicControlAttribute : Attribute
    {
        public DynamicControlAttribute()
        {
        }

        public string Text { get; set; }

        public int Spanned { get; set; }
    }
}
