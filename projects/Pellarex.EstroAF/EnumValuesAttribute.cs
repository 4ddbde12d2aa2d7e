using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the enum whose values fill a combo descriptor of a manager; LoadOnStart when they
    /// are loaded as the form opens.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EnumValuesAttribute : Attribute
    {
        public EnumValuesAttribute(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; set; }

        public bool LoadOnStart { get; set; }
    }
}
