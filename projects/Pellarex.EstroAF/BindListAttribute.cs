using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the list of the form that a list descriptor of a manager stands for, where it
    /// differs from the property name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BindListAttribute : Attribute
    {
        public BindListAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
