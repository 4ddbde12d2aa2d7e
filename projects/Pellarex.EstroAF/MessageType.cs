namespace Pellarex.EstroAF
{
    /// <summary>
    /// NotDefined is 0, the value of an unset MessageType.
    /// </summary>
    public enum MessageType
    {
        Error = 1,
        Warning = 2,
        Info = 3,
        EndOperation = 4,
        Question = 5,
        NotDefined = 0
    }
}
