/*
 * Maps the NomeFile and IdImmagine columns of an image row to FileName and IdImmagine.
 */
namespace Pellarex.EstroAF.Core
{
    public class ImageItem
    {
        [Column(Name="NomeFile")]
        public string FileName { get; set; }

        [Column(Name="IdImmagine")]
        public int IdImmagine { get; set; }
    }
}
