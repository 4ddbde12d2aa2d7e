/*
 * Extends a sales document row with columns bound by name through Column attributes. The extra
 * columns carry the used quantity, elaboration and link row ids, and the values produced by a
 * packing-list simulation.
 */
using Pellarex.EstroAF;
using System;
namespace Pellarex.Vendite
{
    public class RigaDocumentoGenerazionePackingList : RigaDocumentoVendita
    {
        /// <summary>
        /// Column names match the property names, except for IndirizzoMerce at the end.
        /// </summary>
        [Column(Name="QtaUtilizzata")]
        public decimal QtaUtilizzata { get; set; }

        [Column(Name="IdRigaElaborazione")]
        public int IdRigaElaborazione { get; set; }

        [Column(Name="IdRigaLink")]
        public int IdRigaLink { get; set; }

        [Column(Name="PesoNettoSimulazione")]
        public decimal PesoNettoSimulazione { get; set; }

        [Column(Name="PesoLordoSimulazione")]
        public decimal PesoLordoSimulazione { get; set; }

        [Column(Name="VolumeSimulazione")]
        public decimal VolumeSimulazione { get; set; }

        [Column(Name="NumeroDocumentoSimulazione")]
        public string NumeroDocumentoSimulazione { get; set; }
        [Column(Name="DataDocumentoSimulazione")]
        public DateTime DataDocumentoSimulazione { get; set; }

        [Column(Name="IdAnagraficaSimulazione")]
        public int IdAnagraficaSimulazione { get; set; }
        [Column(Name="TipologiaConfezioneSimulazione")]
        public string TipologiaConfezioneSimulazione { get; set; }

        /// <summary>
        /// The property IndirizzoMerce binds to column IdIndirizzoMerce and is a short, while the
        /// other ids here are int.
        /// </summary>
        [Column(Name="IdIndirizzoMerce")]
        public short IndirizzoMerce { get; set; }
    }
}
