using System.IO;
using System.Text;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Turns the text of a saved layout into a stream and back, in UTF-8. The pivot grids keep
    /// their layouts as strings and load or save them through streams.
    /// </summary>
    public static class StreamHelper
    {
        /// <summary>
        /// A readable stream positioned at its start; null gives an empty stream.
        /// </summary>
        public static Stream StringToStream(string value)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>
        /// Reads the whole stream from its start, whatever its current position, so a stream just
        /// written can be passed as it is.
        /// </summary>
        public static string StreamToString(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
