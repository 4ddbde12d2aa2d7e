/*
 * Enumerations classifying notifications by type, by recurrence frequency and by category.
 */
using System.Xml.XPath;

namespace Pellarex.EstroAF.Core
{
    #region Enums

    public enum NotificationType
    {
        None = 0,
        Info = 1,
        Warning,
        Error,
        WebLink,
        TrackPdf,
        Event,
        Activity,
    }

    public enum NotificationFrequency
    {
        /// <summary>
        /// Each member's numeric value matches the hour count in its name, e.g. H12 = 12.
        /// </summary>
        H1 = 1,
        H2 = 2,
        H4 = 4,
        H8 = 8,
        H12 = 12,
        H24 = 24,
    }

    public enum NotificationCategory
    {
        None = 0,
        System = 1,
        OnlineServices = 2,
        Application = 3,
        UserDefined = 4,
    }
    #endregion
}
