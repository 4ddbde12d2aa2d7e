namespace Pellarex.Common
{
    /// <summary>
    /// A document sent to the SignBook portal: its DMS id (the portal's file ids are mapped back
    /// to it), its bytes, file name and description.
    /// </summary>
    public class SignBookDMSFile
    {
        public int IdFile { get; set; }

        public byte[] Content { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
