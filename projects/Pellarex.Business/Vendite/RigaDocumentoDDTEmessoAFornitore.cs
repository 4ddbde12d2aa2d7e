/*
 * Sealed row type held by DDTEmessoAFornitoreEntity.RigheDocumento; it adds no members to
 * RigaDocumentoVendita and only gives these rows a distinct data-contract type.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Servizi;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Vendite;
using Pellarex.Produzione;
using Pellarex.Acquisti;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pellarex.Common")]
    public sealed class RigaDocumentoDDTEmessoAFornitore : RigaDocumentoVendita
    {
    }
}
