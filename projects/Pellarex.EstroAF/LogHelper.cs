using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Log of the current thread. Init sets it; a thread that starts work for another must set the
    /// other's log again (GetCurrentLog, then Init). Without a log the messages are dropped.
    /// </summary>
    public static class LogHelper
    {
        [ThreadStatic]
        private static ILogHelper mCurrentLog;

        /// <summary>
        /// Starts the log of the given type on fileName; an existing file is continued.
        /// </summary>
        public static void Init(LogTypeEnum logType, string fileName)
        {
            switch (logType)
            {
                case LogTypeEnum.File:
                    mCurrentLog = new FileLogHelper(fileName, true);
                    break;
                default:
                    throw new NotSupportedException($"Log di tipo {logType} non gestito");
            }
        }

        public static void Init(ILogHelper log)
        {
            mCurrentLog = log;
        }

        public static ILogHelper GetCurrentLog()
        {
            return mCurrentLog;
        }

        public static void Write(string message)
        {
            mCurrentLog?.Write(message);
        }

        public static void Write(string message, LogLevel level)
        {
            mCurrentLog?.Write(message, level);
        }

        public static void Show()
        {
            mCurrentLog?.Show();
        }
    }
}
