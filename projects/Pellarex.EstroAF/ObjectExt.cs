namespace Pellarex.EstroAF
{
    /// <summary>
    /// Null tests written as extension calls. A Nullable without a value boxes to null, so it
    /// counts as null too.
    /// </summary>
    public static class ObjectExt
    {
        public static bool IsNull(this object instance)
        {
            return instance == null;
        }

        public static bool IsNotNull(this object instance)
        {
            return instance != null;
        }

        /// <summary>
        /// The instance as a sequence of one item, to chain with Concat.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> ToEnumerable<T>(this T instance)
        {
            yield return instance;
        }
    }
}
