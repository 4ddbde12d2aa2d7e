/*
 * Defines the row type for provisional issued credit notes, adding nothing to
 * RigaDocumentoVendita.
 */
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaDocumentoNotaDiCreditoEmessaProvvisoria : RigaDocumentoVendita
    {
        public RigaDocumentoNotaDiCreditoEmessaProvvisoria()
        { }
    }
}
