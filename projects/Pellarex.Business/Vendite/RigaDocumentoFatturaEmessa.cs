/*
 * Sales-invoice row type that adds nothing to RigaDocumentoVendita.
 */
using Pellarex.Common;

namespace Pellarex.Vendite
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaDocumentoFatturaEmessa : RigaDocumentoVendita
    {
    }
}
