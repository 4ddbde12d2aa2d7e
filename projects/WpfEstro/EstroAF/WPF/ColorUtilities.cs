using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Names and text forms of colours for the colour picker.
    /// </summary>
    internal static class ColorUtilities
    {
        /// <summary>
        /// The named colours of System.Windows.Media.Colors, by name, in alphabetical order.
        /// </summary>
        public static readonly Dictionary<string, Color> KnownColors = GetKnownColors();

        private static Dictionary<string, Color> GetKnownColors()
        {
            return typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(Color))
                .OrderBy(p => p.Name)
                .ToDictionary(p => p.Name, p => (Color)p.GetValue(null, null));
        }

        /// <summary>
        /// The name of a known colour with the same ARGB value, otherwise its #AARRGGBB text.
        /// </summary>
        public static string GetColorName(Color color)
        {
            foreach (var knownColor in KnownColors)
            {
                if (knownColor.Value == color)
                {
                    return knownColor.Key;
                }
            }
            return color.ToString();
        }

        /// <summary>
        /// Without the alpha channel a #AARRGGBB text loses its alpha pair and becomes #RRGGBB; a
        /// colour name is left as it is.
        /// </summary>
        public static string FormatColorString(string stringToFormat, bool isUsingAlphaChannel)
        {
            if (!isUsingAlphaChannel && stringToFormat != null && stringToFormat.Length == 9 && stringToFormat.StartsWith("#", StringComparison.Ordinal))
            {
                return "#" + stringToFormat.Substring(3);
            }
            return stringToFormat;
        }
    }
}
