namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Wraps one value, so that a bare value can take part in a join on its Property.
    /// </summary>
    public class PropertyHolder<T>
    {
        public PropertyHolder(T property)
        {
            Property = property;
        }

        public T Property { get; set; }
    }
}
