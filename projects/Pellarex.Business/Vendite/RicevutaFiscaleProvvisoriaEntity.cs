/*
 * Defines the provisional fiscal-receipt entity on RicevutaFiscaleBaseEntity. Its document type is
 * fixed to RicevutaFiscaleProvvisoria and GeneraIntrastat always returns false. Its rows are typed
 * RicevutaFiscaleProvvisoria rows, which GetRigheDocumento exposes as an IList.
 */
using EnumTipologiaDocumento = Pellarex.Enum.TipologiaDocumento;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RicevutaFiscaleProvvisoriaEntity : RicevutaFiscaleBaseEntity
    {
        [Column(Name = "TipoDocumento")]
        public override EnumTipologiaDocumento TipoDocumento => EnumTipologiaDocumento.RicevutaFiscaleProvvisoria;

        public override bool GeneraIntrastat => false;

        [DataMember]
        public ObservableSlave1N<RigaDocumentoRicevutaFiscaleProvvisoria> RigheDocumento { get; set; }

        /// <summary>
        /// Returns the RigheDocumento instance, not a copy, and returns null until it is assigned.
        /// </summary>
        public override System.Collections.IList GetRigheDocumento()
        { return RigheDocumento; }

    }
}
