namespace Pellarex.Acquisti
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    using Pellarex.Enum;

    /// <summary>
    /// Entity generata da codice per riga documento.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public sealed class RigaDocumentoDDTRicevutoDaCliente : RigaDocumentoAcquisto
    {
        /// <summary>
        /// Costruttore.
        /// </summary>
        public RigaDocumentoDDTRicevutoDaCliente()
        {
        }
    }
}
