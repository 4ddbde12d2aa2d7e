using Pellarex.EstroAF;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace Pellarex.Common
{
    /// <summary>
    /// Times a stretch of server work. StartTime returns a token (a Stopwatch timestamp, made
    /// unique among the open ones) and remembers the operation and item name under it; StopTime
    /// with that token writes "operation [item]: N ms" to the framework log (Log.WriteMessage,
    /// which writes only when the log is enabled) and forgets the token. A token StopTime does not
    /// know, or one already stopped, writes nothing.
    /// </summary>
    public static class Logger
    {
        private static readonly ConcurrentDictionary<long, string> mOpen = new ConcurrentDictionary<long, string>();

        public static long StartTime(string operation = null, string itemName = null)
        {
            string text = operation ?? string.Empty;
            if (!string.IsNullOrEmpty(itemName))
            {
                text = string.IsNullOrEmpty(text) ? itemName : text + " [" + itemName + "]";
            }

            long token = Stopwatch.GetTimestamp();
            while (!mOpen.TryAdd(token, text))
            {
                token++;
            }

            return token;
        }

        public static void StopTime(long startTime)
        {
            string text;
            if (!mOpen.TryRemove(startTime, out text))
            {
                return;
            }

            long elapsed = (Stopwatch.GetTimestamp() - startTime) * 1000 / Stopwatch.Frequency;
            Log.WriteMessage(string.Format("{0}: {1} ms", text, elapsed));
        }
    }
}
