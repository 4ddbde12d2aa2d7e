/*
 * Three sealed row types, one for each purchase document, that add no members to
 * RigaDocumentoAcquisto. Each has its own data contract, so each document's row collection holds
 * elements of a distinct serializable type.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public sealed class RigaDocumentoFatturaRicevutaProvvisoria : RigaDocumentoAcquisto
    {
    }

    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public sealed class RigaDocumentoFatturaRicevuta : RigaDocumentoAcquisto
    {
    }

    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public sealed class RigaDocumentoNotaDiCreditoRicevuta : RigaDocumentoAcquisto
    {
    }
}
