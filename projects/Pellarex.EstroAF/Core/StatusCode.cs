namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Stato di elaborazione restituito dal server in ESResult.ProcessStatus.
    /// </summary>
    public enum StatusCode
    {
        OK,
        WARNING,
        ERROR
    }
}
