namespace MirrorTableSync
{
    /// <summary>
    /// Estensioni delle stringhe usate dal programma.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Tronca il testo a maxLength caratteri. With ellipsis a cut text ends in "..." and still
        /// fits maxLength; a null or shorter text is returned as it is.
        /// </summary>
        public static string Truncate(this string value, int maxLength, bool ellipsis)
        {
            if (value == null || value.Length <= maxLength)
                return value;

            if (ellipsis && maxLength > 3)
                return value.Substring(0, maxLength - 3) + "...";

            return value.Substring(0, maxLength);
        }
    }
}
