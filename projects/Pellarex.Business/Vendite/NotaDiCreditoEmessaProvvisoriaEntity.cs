/*
 * Defines the provisional issued credit-note entity on NotaDiCreditoEmessaBaseEntity. Its document
 * type is fixed to NotaDiCreditoEmessaProvvisoria and GeneraIntrastat always returns false. Its
 * rows sit in a typed RigheDocumento collection, which GetRigheDocumento exposes as an IList.
 */
using EnumTipologiaDocumento = Pellarex.Enum.TipologiaDocumento;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NotaDiCreditoEmessaProvvisoriaEntity : NotaDiCreditoEmessaBaseEntity
    {
        [Column(Name = "TipoDocumento")]
        public override EnumTipologiaDocumento TipoDocumento => EnumTipologiaDocumento.NotaDiCreditoEmessaProvvisoria;

        public override bool GeneraIntrastat => false;

        [DataMember]
        public ObservableSlave1N<RigaDocumentoNotaDiCreditoEmessaProvvisoria> RigheDocumento { get; set; }

        /// <summary>
        /// Hands back the same collection instance, so changes through the IList reach
        /// RigheDocumento; the result is null until RigheDocumento is assigned.
        /// </summary>
        public override System.Collections.IList GetRigheDocumento()
        { return RigheDocumento; }
    }
}
