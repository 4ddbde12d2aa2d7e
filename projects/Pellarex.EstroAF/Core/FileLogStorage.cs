using System;
using System.IO;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Log storage on a text file, one file a day, in the folder of the LogPath setting or else in
    /// the Log folder beside the application. Each record is written on its own line.
    /// </summary>
    public class FileLogStorage : ILogStorage
    {
        private readonly object mSyncObject = new object();
        private StreamWriter mWriter;
        private DateTime mFileDate;

        public bool IsServerSide { get; set; }

        /// <summary>
        /// The file is created by the first record, so a storage that never writes leaves no file.
        /// </summary>
        public bool Open()
        {
            return true;
        }

        private void OpenFile()
        {
            string folder = ConfigurationManager.AppSettings["LogPath"];
            if (String.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            }

            Directory.CreateDirectory(folder);

            mFileDate = DateTime.Today;
            string fileName = Path.Combine(folder, String.Format("{0}_{1:yyyyMMdd}.log", IsServerSide ? "Server" : "Client", mFileDate));
            var stream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            mWriter = new StreamWriter(stream, Encoding.UTF8);
        }

        public void Write(string message)
        {
            lock (mSyncObject)
            {
                // A new day starts a new file.
                if (mWriter != null && mFileDate != DateTime.Today)
                {
                    Close();
                }

                if (mWriter == null)
                {
                    OpenFile();
                }

                mWriter.WriteLine(message);
                mWriter.Flush();
            }
        }

        public void Flush()
        {
            lock (mSyncObject)
            {
                mWriter?.Flush();
            }
        }

        public void Close()
        {
            lock (mSyncObject)
            {
                if (mWriter != null)
                {
                    mWriter.Close();
                    mWriter = null;
                }
            }
        }
    }
}
