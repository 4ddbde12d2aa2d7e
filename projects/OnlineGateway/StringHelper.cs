/*
 * Converts strings and bytes to and from base64 text. The text holds a 4-byte uncompressed length
 * followed by a GZip stream. Zip writes this layout, and Unzip or UnzipByte read it back, so both
 * sides must use this helper rather than plain GZip.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace OnlineGateway
{
    public static class StringHelper
    {
        public static string Zip(string text)
        {
            return Zip(Encoding.UTF8.GetBytes(text));
        }

        public static string Unzip(string compressedText)
        {
            byte[] compressedBytes = Convert.FromBase64String(compressedText);

            byte[] buffer = Decompress(compressedBytes);

            return Encoding.UTF8.GetString(buffer);
        }

        private static byte[] Decompress(byte[] compressedBytes)
        {
            if (compressedBytes.Length < 4)
                throw new InvalidDataException("Compressed data is too short.");

            // The length prefix is read in BitConverter's machine byte order, which matches how
            // Zip wrote it.
            int dataLength = BitConverter.ToInt32(compressedBytes, 0);
            if (dataLength < 0)
                throw new InvalidDataException("Invalid uncompressed length.");

            using (var inputStream = new MemoryStream(compressedBytes, 4, compressedBytes.Length - 4))
            using (var gzip = new GZipStream(inputStream, CompressionMode.Decompress))
            using (var outputStream = new MemoryStream())
            {
                var chunk = new byte[81920];
                int remaining = dataLength;
                int read;
                // Reading stops at the declared length or at the end of the stream, whichever
                // comes first. For example, a prefix of 100000 takes two reads: 81920 bytes, then
                // 18080.
                while (remaining > 0 && (read = gzip.Read(chunk, 0, Math.Min(chunk.Length, remaining))) > 0)
                {
                    outputStream.Write(chunk, 0, read);
                    remaining -= read;
                }

                return outputStream.ToArray();
            }
        }


        public static string Zip(byte[] buffer)
        {
            using (var outputStream = new MemoryStream())
            {
                // leaveOpen is true so that the MemoryStream survives disposal of the GZipStream.
                // Disposing the GZipStream first flushes the final compressed block before Length
                // is read.
                using (var gzip = new GZipStream(outputStream, CompressionMode.Compress, true))
                {
                    gzip.Write(buffer, 0, buffer.Length);
                }

                outputStream.Position = 0;

                byte[] data = new byte[outputStream.Length];

                outputStream.Read(data, 0, data.Length);

                var gZipBuffer = new byte[data.Length + 4];

                Buffer.BlockCopy(data, 0, gZipBuffer, 4, data.Length);

                // The first 4 bytes hold the original byte count, not the compressed one.
                Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);

                return Convert.ToBase64String(gZipBuffer);
            }
        }

        public static byte[] UnzipByte(string compressedText)
        {
            byte[] compressedBytes = Convert.FromBase64String(compressedText);

            return Decompress(compressedBytes);
        }
    
    }
}
