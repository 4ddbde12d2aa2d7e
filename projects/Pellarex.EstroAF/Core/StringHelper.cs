/*
 * Compresses text to Base64 with a four-byte length header ahead of the GZip data, and on the way
 * back uses that header to size the output buffer.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Compressione dei testi scambiati con i servizi (JsonVisionRPC, log). Same wire format as
    /// the OnlineGateway copy: the uncompressed UTF-8 length as four bytes (BitConverter order),
    /// then the GZip stream, all Base64-encoded.
    /// </summary>
    public static class StringHelper
    {
        public static string Zip(this string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream())
            {
                // BitConverter uses machine byte order; for example, 300 bytes on a little-endian
                // machine is written as 2C 01 00 00.
                output.Write(BitConverter.GetBytes(buffer.Length), 0, 4);
                using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(buffer, 0, buffer.Length);
                }

                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string Unzip(this string compressedText)
        {
            byte[] data = Convert.FromBase64String(compressedText);
            // Fewer than four bytes cannot hold the length header.
            if (data.Length < 4)
            {
                throw new InvalidDataException("Dati compressi troppo corti.");
            }

            int length = BitConverter.ToInt32(data, 0);
            if (length < 0)
            {
                throw new InvalidDataException("Lunghezza dei dati non valida.");
            }

            // The header alone sizes the buffer; a length of zero skips the loop and returns an
            // empty string.
            byte[] buffer = new byte[length];
            using (var input = new MemoryStream(data, 4, data.Length - 4))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            {
                int total = 0;
                int read;
                // Read may return fewer bytes than requested, so the loop repeats until length
                // bytes have arrived or the stream ends; a shorter stream decodes only the total
                // that was read.
                while (total < length && (read = gzip.Read(buffer, total, length - total)) > 0)
                {
                    total += read;
                }

                return Encoding.UTF8.GetString(buffer, 0, total);
            }
        }
    }
}
