/*
 * Sealed row type for DDTEmessoEntity that adds nothing to RigaDocumentoVendita beyond its own
 * data-contract type.
 */
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pellarex.Common")]
    public sealed class RigaDocumentoDDTEmesso : RigaDocumentoVendita
    {
    }
}
