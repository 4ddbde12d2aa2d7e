/*
 * Serializable record of a document id, row id, ChiudiRigaCollegata flag and TotaleVB amount, with
 * no behaviour; DataMember names F1 to F4 fix its serialized form.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigheDocumentoImportateFido
    {
        [DataMember(Name = "F1")]
        public int IdDocumento { get; set; }

        [DataMember(Name = "F2")]
        public int IdRiga { get; set; }

        [DataMember(Name = "F3")]
        public bool ChiudiRigaCollegata { get; set; }

        [DataMember (Name="F4")]
        public decimal TotaleVB { get; set; }
    }
}
