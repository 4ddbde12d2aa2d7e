using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// How an editor shows a property of an entity (RepresentationType).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RepresentationAttribute : Attribute
    {
        public RepresentationAttribute(RepresentationType type)
        {
            Type = type;
        }

        public RepresentationType Type { get; set; }
    }
}
