namespace Pellarex.Enum
{
    /// <summary>
    /// Severity passed as the message id of a warning of the due-date maintenance.
    /// </summary>
    public enum ExceptionSeverity
    {
        Information = 0,
    }
}
