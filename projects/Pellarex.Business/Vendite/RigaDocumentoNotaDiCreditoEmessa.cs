/*
 * Issued credit-note row type that adds no members to RigaDocumentoVendita.
 */
using Pellarex.Common;

namespace Pellarex.Vendite
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaDocumentoNotaDiCreditoEmessa : RigaDocumentoVendita
    {
    }
}
