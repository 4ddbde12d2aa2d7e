namespace Pellarex.Common
{
    /// <summary>
    /// Valori costanti comuni.
    /// </summary>
    public static class CommonConstantValues
    {
        /// <summary>
        /// Secondi in un giorno (24 x 3600): gli orari sono in secondi dalla mezzanotte.
        /// </summary>
        public const int SECONDS_IN_DAY = 86400;
    }
}
