/*
 * Extends RigaDocumentoAcquisto with ten more stored values, each a plain auto-property bound by a
 * Column attribute to a column of the same name, with no logic or validation of its own.
 */
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class RigaDocumentoRiordinoArticoli : RigaDocumentoAcquisto
    {
        [Column(Name = "QtaUtilizzata")]
        public decimal QtaUtilizzata { get; set; }
        /// <summary>
        /// Plain int with no null form, so a row whose link was never set reads as 0.
        /// </summary>
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione { get; set; }
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }
        [Column(Name = "RigaAccorpata")]
        public bool RigaAccorpata { get; set; }
        [Column(Name = "ImportoScontoTotale")]
        public decimal ImportoScontoTotale { get; set; }
        [Column(Name = "NumeroColliTotale")]
        public int NumeroColliTotale { get; set; }
        [Column(Name = "PesoNettoTotale")]
        public decimal PesoNettoTotale { get; set; }
        [Column(Name = "PesoLordoTotale")]
        public decimal PesoLordoTotale { get; set; }
        [Column(Name = "CubaggioTotale")]
        public decimal CubaggioTotale { get; set; }
        /// <summary>
        /// Stored as its own column rather than computed from QtaUtilizzata; nothing here keeps the
        /// two consistent.
        /// </summary>
        [Column(Name = "QtaUtilizzataNonFatturata")]
        public decimal QtaUtilizzataNonFatturata { get; set; }
    }
}
