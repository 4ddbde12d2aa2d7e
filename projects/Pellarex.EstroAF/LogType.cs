/*
 * Declares the log targets, file or console, and an internal enum whose values 0 to 2 leave a gap
 * before CustomMessage at 10.
 */
using System;

namespace Pellarex.EstroAF
{
    public enum LogTypeEnum
    {
        File = 0,
        Console = 1
    }

    internal enum LogTypePosition
    {
        WCFActivity = 0,
        UserContext = 1,
        AssemblyResolve = 2,
        CustomMessage = 10
    }
}
