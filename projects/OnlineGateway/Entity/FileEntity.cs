/*
 * Plain holder of a file's name, content type and raw bytes.
 */
using System.Net.Http;

namespace OnlineGateway.Entity
{
    public class FileEntity
    {
        public string Name { get; set; }
        public string ContentType { get; set; }
        public byte[] Contents { get; set; }
    }
}
