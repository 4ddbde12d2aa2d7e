/*
 * Splits a file into 1 MiB parts for transfer and rebuilds it on disk from the parts it receives.
 * GetTotalParts works out how many parts there are, GetFilePart reads one part by number along
 * with the total count and the file timestamp, and SaveToDisk writes a part by creating the file
 * or appending to it. UploadAsync and DownloadAsync run on a pool thread and move the parts one by
 * one through an IBinaryFileProxy. After each call they block on a wait handle, so each part
 * finishes before the next one starts. A failure goes to the exception callback and ends the loop;
 * otherwise the completion callback runs after the last part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BinaryFileEntity
    {
        [DataMember]
        public byte[] Bytes { get; set; }

        [DataMember]
        public DateTime LastWriteTimeUtc { get; set; }

        [DataMember]
        public int Part { get; set; }

        [DataMember]
        public int TotalParts { get; set; }

        [DataMember]
        public string NextPartUrl { get; set; }

        public void SaveToDisk(string path)
        {
            if (Bytes != null)
            {
                // Part 1 creates or truncates the file and later parts append to it, so parts must
                // be saved in order starting from 1; saving part 1 again restarts the file.
                FileStream stream = new FileStream(path, Part == 1 ? FileMode.Create : FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                stream.Write(Bytes, 0, Bytes.GetLength(0));
                stream.Close();
            }
        }

        public static int GetTotalParts(long bytesLength)
        {
            decimal partSize = new decimal(1048576);
            // 1048576 bytes is 1 MiB. For example, 2,500,000 bytes gives 2.38, which rounds up to
            // 3 parts, and an empty file gives 0 parts.
            return Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(bytesLength / partSize)));
        }

        public static int GetTotalParts(string filename)
        {
            FileInfo fileInfo = new FileInfo(filename);
            return GetTotalParts(fileInfo.Length);
        }

        public static BinaryFileEntity GetFilePart(string filePath, int part = 1)
        {
            BinaryFileEntity file = new BinaryFileEntity();
            file.Part = part;

            FileInfo fileInfo = new FileInfo(filePath);
            file.LastWriteTimeUtc = fileInfo.LastWriteTimeUtc;
            
            decimal partSize = new decimal(1048576);
            file.TotalParts = GetTotalParts(fileInfo.Length);

            List<byte> bytes = new List<byte>();
            byte[] buffer = new byte[1024];
            FileStream stream = File.OpenRead(filePath);
            int readed = 0;
            int block = 0;
            // Part n starts (n - 1) MiB into the file, so part 3 begins at byte 2,097,152.
            stream.Seek(Convert.ToInt64((part - 1) * partSize), SeekOrigin.Begin);
            // At most 1024 reads of 1024 bytes are kept, which makes 1 MiB per part; the last part
            // stops sooner, at end of file.
            while ((readed = stream.Read(buffer, 0, 1024)) > 0 && block < 1024)
            {
                // Take keeps only the bytes actually read, because the final read of the file can
                // be short.
                bytes.AddRange(buffer.Take(readed));
                block++;
            }
            stream.Close();
            file.Bytes = bytes.ToArray();
            return file;
        }

        public static void UploadAsync(string fileName, IBinaryFileProxy proxy, object proxyParams, Action callback, Action<Exception> exceptionCallback)
        {
            ThreadPoolHelper.QueueUserWorkItem(x =>
            {
                try
                {
                    var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                    Exception lastException = null;
                    // Part 1 is read before the loop to learn TotalParts and is reused as the
                    // first upload. An empty file has 0 parts, so nothing is sent and the
                    // completion callback runs at once.
                    var file = GetFilePart(fileName, 1);
                    for (var i = 1; i <= file.TotalParts; i++)
                    {
                        if (i != 1) file = GetFilePart(fileName, i);
                        proxy.UploadAsync(file, proxyParams, () =>
                        {
                            ewh.Set();
                        }, (ex) =>
                        {
                            lastException = ex;
                            ewh.Set();
                        });
                        // Waits until the proxy calls either callback, then resets the
                        // manual-reset handle so the next part waits again.
                        ewh.WaitOne();
                        ewh.Reset();
                        if (lastException != null)
                        {
                            exceptionCallback(lastException);
                            return;
                        }
                    }
                    callback();
                }
                catch (Exception ex)
                {
                    exceptionCallback(ex);
                }
            });
        }

        public static void DownloadAsync(string fileName, IBinaryFileProxy proxy, object proxyParams, Action callback, Action<Exception> exceptionCallback)
        {
            ThreadPoolHelper.QueueUserWorkItem(x =>
            {
                try
                {
                    var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                    Exception lastException = null;
                    var finish = false;
                    var part = 1;
                    while (!finish)
                    {
                        // Passes the current part number, then increments it. The loop ends when
                        // the received part reaches or passes its TotalParts.
                        proxy.DownloadAsync(part++, proxyParams, (file) =>
                        {
                            // The first part received is part 1 and is saved in Create mode, so
                            // any existing file at fileName is overwritten.
                            file.SaveToDisk(fileName);
                            // The received part decides when to stop: with TotalParts 3, parts 1
                            // and 2 keep the loop going and part 3 ends it.
                            finish = file.Part >= file.TotalParts;
                            ewh.Set();
                        }, (ex) =>
                        {
                            lastException = ex;
                            ewh.Set();
                        });
                        ewh.WaitOne();
                        ewh.Reset();
                        if (lastException != null)
                        {
                            exceptionCallback(lastException);
                            return;
                        }
                    }
                    callback();
                }
                catch (Exception ex)
                {
                    exceptionCallback(ex);
                }
            });
        }
    }
}
