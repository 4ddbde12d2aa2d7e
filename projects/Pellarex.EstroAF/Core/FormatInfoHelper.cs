/*
 * Picks a decimal format-info name for a field by matching case-insensitive regex prefixes against
 * the field name and returning the mapped name of the first hit.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Core
{
    public static class FormatInfoHelper
    {
        /// <summary>
        /// The ^ anchors the patterns to the start of the name: QtaOrdinata and pesoNetto both map
        /// to Quantita, while ordineQta matches nothing.
        /// </summary>
        private static readonly Dictionary<string, string> mPropertyNamePrefixesToFormatInfoNamesMap = new Dictionary<string, string>
        {
            { @"^perc", "Percentuale" },
            { @"^peso", "Quantita" },
            { @"^qta", "Quantita" },
        };

        public static bool TryGetDecimalFormatInfoNameFromFieldName(string fieldName, out string formatInfoName)
        {
            // No prefix overlaps another, so at most one entry can match and dictionary order does
            // not affect the result. A null fieldName makes Regex.Match throw.
            foreach (var kvp in mPropertyNamePrefixesToFormatInfoNamesMap)
            {
                if (Regex.Match(fieldName, kvp.Key, RegexOptions.IgnoreCase).Success)
                {
                    formatInfoName = kvp.Value;
                    return true;
                }
            }

            formatInfoName = null;
            return false;
        }
    }
}
