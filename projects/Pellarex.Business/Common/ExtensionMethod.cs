/*
 * Extends strings with a method that cuts text down to at most a given number of characters.
 */
using Pellarex.Enum;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace Pellarex.Common
{
    public static class ExtensionMethod
    {
        public static string ToMaxLen(this string instance, int len)
        {
            // Only longer strings are cut, so "abcdef" with len 4 gives "abcd".
            if (instance.Length > len)
            {
                return instance.Substring(0, len);
            }

            return instance;
        }

    }
}
