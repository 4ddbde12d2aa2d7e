/*
 * Pairs a property name with the FormatInfo applied to it.
 */
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF.Core
{
    internal class NumericFormats
    {
        public string Property { get; set; }
        public FormatInfo FormatInfo { get; set; }
    }
}
