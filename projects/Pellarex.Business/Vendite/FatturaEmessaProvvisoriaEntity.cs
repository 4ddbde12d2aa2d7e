/*
 * Defines the provisional issued-invoice entity on FatturaEmessaBaseEntity. Its document type is
 * fixed to FatturaEmessaProvvisoria and GeneraIntrastat always returns false. Its rows live in a
 * typed RigheDocumento collection, which GetRigheDocumento hands to base-class code as an untyped
 * IList.
 */
using EnumTipologiaDocumento = Pellarex.Enum.TipologiaDocumento;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FatturaEmessaProvvisoriaEntity : FatturaEmessaBaseEntity
    {
        [Column(Name = "TipoDocumento")]
        public override EnumTipologiaDocumento TipoDocumento => EnumTipologiaDocumento.FatturaEmessaProvvisoria;
        public override bool GeneraIntrastat => false;

        [DataMember]
        public ObservableSlave1N<RigaDocumentoFatturaEmessaProvvisoria> RigheDocumento { get; set; }

        /// <summary>
        /// Returns the RigheDocumento instance itself, not a copy, and returns null while nothing
        /// has assigned RigheDocumento.
        /// </summary>
        public override System.Collections.IList GetRigheDocumento()
        { return RigheDocumento; }

    }
}
