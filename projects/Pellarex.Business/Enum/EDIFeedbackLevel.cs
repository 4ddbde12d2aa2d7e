namespace Pellarex.Enum
{
    /// <summary>
    /// Feedback level passed as the message id of a cancelled edit.
    /// </summary>
    public enum EDIFeedbackLevel
    {
        Warning = 0,
    }
}
