// Stand-in for the online services' packing of a hub message, in the format OnlineGateway's StringHelper reads:
// a four-byte uncompressed length (BitConverter order), then the GZip stream, all Base64-encoded.
using System.IO.Compression;
using System.Text;

namespace ServiziOnline
{
    public static class StringHelper
    {
        public static string Zip(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            using (var outputStream = new MemoryStream())
            {
                outputStream.Write(BitConverter.GetBytes(buffer.Length), 0, 4);
                using (var gzip = new GZipStream(outputStream, CompressionMode.Compress, true))
                {
                    gzip.Write(buffer, 0, buffer.Length);
                }
                return Convert.ToBase64String(outputStream.ToArray());
            }
        }
    }
}
