/*
 * Keeps an image's file name, raw bytes and content type together.
 */
namespace Pellarex.EstroAF.Core
{
    public class ImageData
    {
        public string FileName { get; set; }

        public byte[] Data { get; set; }

        public string ContentType { get; set; }
    }
}
