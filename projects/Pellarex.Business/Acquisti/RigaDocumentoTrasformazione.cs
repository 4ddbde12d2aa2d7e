/*
 * Extends the purchase document line with five more values, each mapped by a Column attribute to a
 * stored column of the same name.
 */
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Only adds properties to what it inherits, with no logic of its own.
    /// </summary>
    public class RigaDocumentoTrasformazione : RigaDocumentoAcquisto
    {
        [Column(Name = "QtaUtilizzata")]
        public decimal QtaUtilizzata { get; set; }
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione { get; set; }
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }
        [Column(Name = "RigaAccorpata")]
        public bool RigaAccorpata { get; set; }
        [Column(Name = "QtaUtilizzataNonFatturata")]
        public decimal QtaUtilizzataNonFatturata { get; set; }
    }
}
