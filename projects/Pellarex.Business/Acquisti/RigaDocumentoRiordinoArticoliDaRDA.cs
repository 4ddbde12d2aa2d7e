/*
 * Extends the purchase document row with extra stored values, each a read-write property whose
 * Column attribute names a column identical to the property name.
 */
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class RigaDocumentoRiordinoArticoliDaRDA : RigaDocumentoAcquisto
    {
        [Column(Name = "QtaUtilizzata")]
        public decimal QtaUtilizzata { get; set; }
        /// <summary>
        /// Both row references are plain ints, so an unset one reads as zero.
        /// </summary>
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione { get; set; }
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }
        [Column(Name = "RigaAccorpata")]
        public bool RigaAccorpata { get; set; }
        /// <summary>
        /// Of these totals, only the parcel count is an int; the amounts, weights and volume are
        /// decimals.
        /// </summary>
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
    }
}
