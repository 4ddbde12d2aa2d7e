using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the entity type an engine works on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EngineEntityAttribute : Attribute
    {
        public EngineEntityAttribute(Type entityType)
        {
            EntityType = entityType;
        }

        public Type EntityType { get; set; }
    }
}
