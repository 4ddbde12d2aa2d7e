/*
 * Compresses a string's UTF-8 bytes with GZip and returns them as Base64, and reverses the
 * process. Unlike StringHelper, it adds no length header, so the two formats cannot be mixed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Compressione GZip di un testo (UTF-8) in Base64, e.g. the user context passed to WCF, and
    /// back.
    /// </summary>
    public static class GzipHelper
    {
        public static string Zip(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream())
            {
                // leaveOpen is true so output is still usable after the GZipStream is disposed;
                // that disposal must come first to flush the GZip footer before ToArray.
                using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(buffer, 0, buffer.Length);
                }

                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string UnZip(string compressedText)
        {
            using (var input = new MemoryStream(Convert.FromBase64String(compressedText)))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
