/*
 * Extends a processing-order document row with extra fields, each bound by its Column attribute to
 * a same-named column. They hold quantities, two row ids, a merge flag and simulated parcels,
 * weights and cube.
 */
using Pellarex.EstroAF;

namespace Pellarex.Terzisti
{
    public class RigaDocumentoPrelievoMaterialeTerzista : RigaDocumentoOrdineDiLavorazione
    {
        [Column(Name = "QtaUtilizzata")]
        public decimal QtaUtilizzata { get; set; }
        [Column(Name = "IdRigaElaborazione")]
        public int IdRigaElaborazione{ get; set; }
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }
        [Column(Name = "RigaAccorpata")]
        public bool RigaAccorpata { get; set; }
        /// <summary>
        /// This is the only property whose name differs from its column: it reads and writes
        /// NrColliSimulazione.
        /// </summary>
        [Column(Name = "NrColliSimulazione")]
        public int NumeroColliSimulazione { get; set; }
        [Column(Name = "PesoNettoSimulazione")]
        public decimal PesoNettoSimulazione { get; set; }
        [Column(Name = "PesoLordoSimulazione")]
        public decimal PesoLordoSimulazione { get; set; }
        [Column(Name = "CubaggioSimulazione")]
        public decimal CubaggioSimulazione { get; set; }
        [Column(Name = "QtaUtilizzataNonFatturata")]
        public decimal QtaUtilizzataNonFatturata { get; set; }
    }
}
