// Stand-in for ICSharpCode.WpfDesign.Metadata (ICSharpCode WpfDesigner, not served by any package
// registry): designer settings registered per type, such as the size of a newly created control and
// the values offered for a property type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ICSharpCode.WpfDesign
{
    public static class Metadata
    {
        private static readonly Dictionary<Type, Size> mDefaultSizes = new Dictionary<Type, Size>();
        private static readonly Dictionary<Type, IEnumerable> mStandardValues = new Dictionary<Type, IEnumerable>();

        /// <summary>
        /// The size given to new controls of that type and of the types derived from it.
        /// </summary>
        public static void AddDefaultSize(Type type, Size size)
        {
            lock (mDefaultSizes)
                mDefaultSizes[type] = size;
        }

        /// <summary>
        /// The size registered for the type or for its nearest base type; null when there is none.
        /// </summary>
        public static Size? GetDefaultSize(Type type)
        {
            lock (mDefaultSizes)
            {
                for (var t = type; t != null; t = t.BaseType)
                {
                    if (mDefaultSizes.TryGetValue(t, out Size size))
                        return size;
                }
            }
            return null;
        }

        /// <summary>
        /// The values offered for properties of that type; a second call replaces the first.
        /// </summary>
        public static void AddStandardValues<T>(Type type, IEnumerable<T> values)
        {
            lock (mStandardValues)
                mStandardValues[type] = values.ToList();
        }

        /// <summary>
        /// Null when no values were registered for the type.
        /// </summary>
        public static IEnumerable GetStandardValues(Type type)
        {
            lock (mStandardValues)
                return mStandardValues.TryGetValue(type, out IEnumerable values) ? values : null;
        }
    }
}
