using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the type whose repository a result class or a property of an entity belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class RepositorySubTypeAttribute : Attribute
    {
        public RepositorySubTypeAttribute()
        {
        }

        public RepositorySubTypeAttribute(Type type)
        {
            this.type = type;
        }

        public Type type { get; set; }
    }
}
