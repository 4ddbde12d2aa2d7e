namespace Pellarex.Servizi
{
    /// <summary>
    /// The content of a DMS attachment read back by its file id, for the substitute storage
    /// service's PDF files.
    /// </summary>
    public class AllegatoDMS
    {
        public int IdFile { get; set; }

        public byte[] ContenutoFile { get; set; }
    }
}
