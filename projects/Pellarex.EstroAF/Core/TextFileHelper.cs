using System.IO;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Riconoscimento della codifica di un file di testo, so it can be rewritten in the same one.
    /// </summary>
    public static class TextFileHelper
    {
        /// <summary>
        /// The encoding named by the byte order mark (UTF-32, UTF-8, UTF-16 LE/BE). Without one,
        /// UTF-8 (no BOM) when the bytes are valid UTF-8, otherwise the system ANSI code page.
        /// </summary>
        public static Encoding GetEncoding(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xFE && data[2] == 0 && data[3] == 0)
            {
                return Encoding.UTF32;
            }

            if (data.Length >= 4 && data[0] == 0 && data[1] == 0 && data[2] == 0xFE && data[3] == 0xFF)
            {
                return new UTF32Encoding(true, true);
            }

            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                return Encoding.UTF8;
            }

            if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE)
            {
                return Encoding.Unicode;
            }

            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode;
            }

            try
            {
                new UTF8Encoding(false, true).GetString(data);
                return new UTF8Encoding(false);
            }
            catch (DecoderFallbackException)
            {
                return Encoding.Default;
            }
        }
    }
}
