namespace Pellarex.EstroAF
{
    /// <summary>
    /// No member is 0, so an unset MessageType matches no named value.
    /// </summary>
    public enum MessageType
    {
        Error = 1,
        Warning = 2,
        Info = 3,
        EndOperation = 4,
    }
}
