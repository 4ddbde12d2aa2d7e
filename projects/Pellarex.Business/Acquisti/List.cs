using System.Collections.Generic;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Builds a list from the items given, as the report entities pass their filters.
    /// </summary>
    public static class List
    {
        public static List<T> Of<T>(params T[] items)
        {
            return new List<T>(items);
        }
    }
}
