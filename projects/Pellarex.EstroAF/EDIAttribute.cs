using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the entity (EntityDataInfoBase) type a data info provider creates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EDIAttribute : Attribute
    {
        public EDIAttribute(Type ediType)
        {
            EDIType = ediType;
        }

        public Type EDIType { get; set; }
    }
}
