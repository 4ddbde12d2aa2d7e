/*
 * Buffers log lines in memory while Enable is true and writes them all to a file on SaveToFile.
 * Write formats each entry by level and prefixes timestamps in 24-hour HH:mm:ss:fff form. A lock
 * keeps concurrent writers from interleaving the lines of one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.Engines
{
    public class RestLog : ILogHelper
    {
        private object mLock = new object();
        private List<string> mList = new List<string>();

        public bool Enable { get; set; }

        public void Clear()
        {

        }

        public void Show()
        {

        }

        public void Write(string message)
        {
            Write(message, LogLevel.Info);
        }

        public void Write(string message, LogLevel level)
        {
            // While disabled, calls are dropped rather than queued.
            if (Enable)
            {
                lock (mLock)
                {
                    switch (level)
                    {
                        case LogLevel.Warning:
                            mList.Add("======================================> WARNING");
                            mList.Add(DateTime.Now.ToString("HH:mm:ss:fff") + " : " + message);
                            break;
                        case LogLevel.Error:
                            mList.Add("======================================> ERROR");
                            mList.Add(DateTime.Now.ToString("HH:mm:ss:fff") + " : " + message);
                            break;
                        // Section titles get a blank line and a rule above and below, so they
                        // stand out in the saved file.
                        case LogLevel.SectionTitle:
                            mList.Add("");
                            mList.Add("======================================================================");
                            mList.Add(DateTime.Now.ToString("HH:mm:ss:fff") + " : " + message);
                            mList.Add("======================================================================");
                            break;
                        default:
                            // Info and other levels split multi-line text into one timestamped
                            // line per row. For example, 'a\r\nb\r\n' trims to 'a\r\nb' and splits
                            // into 'a', '' and 'b'; the empty piece is skipped, giving two lines.
                            message = message.TrimEnd('\r', '\n');
                            foreach (var item in message.Split('\r', '\n', '\n'))
                            {
                                if (!string.IsNullOrEmpty(item)) mList.Add(DateTime.Now.ToString("HH:mm:ss:fff") + " : " + item);
                            }
                            break;
                    }
                }
            }
        }

        public void SaveToFile(string fileName)
        {
            try
            {
                // The file is overwritten, with entries joined by the platform newline. The buffer
                // is cleared only after the write succeeds, and any failure is swallowed so the
                // entries stay for a later attempt.
                System.IO.File.WriteAllText(fileName, string.Join(Environment.NewLine, mList.ToArray()));
                mList.Clear();
            }
            catch
            {
            }
        }

    }

}
