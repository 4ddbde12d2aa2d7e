/*
 * Four states numbered 0 to 3; Waiting, at 0, is the default.
 */
namespace Pellarex.EstroAF.Online
{
    public enum IncomingDataState
    {
        Waiting = 0,
        Running = 1,
        Error = 2,
        Completed = 3
    }
}
