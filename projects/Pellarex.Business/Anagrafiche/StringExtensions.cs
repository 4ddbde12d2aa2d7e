namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Checks on the registry's text fields and flags in the form the registry engines write them
    /// (Entity.PartitaIva.IsNullOrWhiteSpace(), Entity.CodiceFiscale.IsValorized()).
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>True when the text is null, empty or only white space.</summary>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>True when the text holds something other than white space.</summary>
        public static bool IsValorized(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>True when the flag is false.</summary>
        public static bool IsFalse(this bool value)
        {
            return !value;
        }
    }
}
