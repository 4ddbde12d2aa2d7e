using System;
using System.Diagnostics;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Log on a text file, written line by line as messages come, so the file is complete even if
    /// the program stops. Each line starts with the time; a section title is framed by lines of
    /// '=' and a detail is indented.
    /// </summary>
    public class FileLogHelper : ILogHelper
    {
        private readonly object mLock = new object();
        private readonly string mFileName;

        /// <summary>
        /// Opens the log on fileName. With append false a file already there is emptied, with
        /// append true the new lines are added after the old ones.
        /// </summary>
        public FileLogHelper(string fileName, bool append)
        {
            mFileName = fileName;
            Enable = true;

            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
            Directory.CreateDirectory(folder);
            if (!append)
            {
                File.WriteAllText(mFileName, String.Empty);
            }
        }

        public bool Enable { get; set; }

        public void Write(string message)
        {
            Write(message, LogLevel.Info);
        }

        public void Write(string message, LogLevel level)
        {
            if (!Enable)
            {
                return;
            }

            string time = DateTime.Now.ToString("HH:mm:ss:fff");
            var lines = new System.Collections.Generic.List<string>();
            switch (level)
            {
                case LogLevel.SectionTitle:
                    lines.Add("");
                    lines.Add("======================================================================");
                    lines.Add($"{time} : {message}");
                    lines.Add("======================================================================");
                    break;
                case LogLevel.Warning:
                    lines.Add("======================================> WARNING");
                    lines.Add($"{time} : {message}");
                    break;
                case LogLevel.Error:
                    lines.Add("======================================> ERROR");
                    lines.Add($"{time} : {message}");
                    break;
                case LogLevel.Detail:
                    foreach (var line in (message ?? String.Empty).TrimEnd('\r', '\n').Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                    {
                        lines.Add("\t" + line);
                    }
                    break;
                default:
                    foreach (var line in (message ?? String.Empty).TrimEnd('\r', '\n').Split('\r', '\n'))
                    {
                        if (!String.IsNullOrEmpty(line))
                        {
                            lines.Add($"{time} : {line}");
                        }
                    }
                    break;
            }

            lock (mLock)
            {
                File.AppendAllLines(mFileName, lines);
            }
        }

        /// <summary>
        /// Empties the file.
        /// </summary>
        public void Clear()
        {
            lock (mLock)
            {
                File.WriteAllText(mFileName, String.Empty);
            }
        }

        /// <summary>
        /// Opens the file with the program the system associates with it.
        /// </summary>
        public void Show()
        {
            if (File.Exists(mFileName))
            {
                Process.Start(mFileName);
            }
        }
    }
}
