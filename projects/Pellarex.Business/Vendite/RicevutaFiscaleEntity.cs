/*
 * Defines the fiscal-receipt entity on RicevutaFiscaleBaseEntity, with its document type fixed to
 * RicevutaFiscale and typed rows in RigheDocumento. Unlike the provisional receipt, it does not
 * override GeneraIntrastat, so it keeps the base behaviour.
 */
using EnumTipologiaDocumento = Pellarex.Enum.TipologiaDocumento;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RicevutaFiscaleEntity : RicevutaFiscaleBaseEntity
    {
        [Column(Name = "TipoDocumento")]
        public override EnumTipologiaDocumento TipoDocumento => EnumTipologiaDocumento.RicevutaFiscale;

        [DataMember]
        public ObservableSlave1N<RigaDocumentoRicevutaFiscale> RigheDocumento { get; set; }

        /// <summary>
        /// Returns the typed collection itself as an IList, so base-class code edits the same rows;
        /// the result is null until RigheDocumento is assigned.
        /// </summary>
        public override System.Collections.IList GetRigheDocumento()
        { return RigheDocumento; }
    }
}
