using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Questa classe è base per le righe di prima nota di classi come Fatture di Acquisto, Vendita, Prima nota ecc.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pellarex.Common")]
    public abstract class PrimaNotaRigaDocumento : PrimaNotaRigaContabileBase
    {
        /// <summary>
        /// Costruttore predefinito
        /// </summary>
        public PrimaNotaRigaDocumento()
            : base()
        { }
    }
}
