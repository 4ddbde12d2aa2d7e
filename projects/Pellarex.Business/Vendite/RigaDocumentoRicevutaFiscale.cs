/*
 * Defines the row type for fiscal receipts, adding nothing to RigaDocumentoVendita.
 */
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaDocumentoRicevutaFiscale : RigaDocumentoVendita
    {
        public RigaDocumentoRicevutaFiscale()
        { }
    }
}
