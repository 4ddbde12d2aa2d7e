/*
 * Levels passed with each log message; Info is 0, the default.
 */
namespace Pellarex.EstroAF
{
    public enum LogLevel
    {
        Info = 0,
        Warning = 1,
        Error = 2,
        SectionTitle = 3,
        Detail = 4,
        Custom = 5,
        Transient = 6
    }
}
