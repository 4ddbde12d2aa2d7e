/*
 * Defines the row type for provisional fiscal receipts, adding nothing to RigaDocumentoVendita.
 */
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaDocumentoRicevutaFiscaleProvvisoria : RigaDocumentoVendita
    {
        public RigaDocumentoRicevutaFiscaleProvvisoria()
        { }
    }
}
