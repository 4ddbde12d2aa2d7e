using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the code field of the form that a CodeControlDescriptor of a manager stands for,
    /// where it differs from the property name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BindCodeAttribute : Attribute
    {
        public BindCodeAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
