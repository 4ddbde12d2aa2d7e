using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Common
{
    /// <summary>
    /// Values written as text by a FormatInfo of the user's context (CurrentUserContext.Data,
    /// Quantita, Valuta, ...), as value.ToString(formatInfo) or TypeExtensions.ToString(value, formatInfo).
    /// The text is the one ConvertHelper.ToFormattedString gives; a null value gives an empty string.
    /// </summary>
    public static class TypeExtensions
    {
        public static string ToString<T>(this T value, FormatInfo formatInfo)
        {
            return ConvertHelper.ToFormattedString(value, formatInfo);
        }
    }
}
