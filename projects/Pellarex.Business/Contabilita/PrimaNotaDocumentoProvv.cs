/*
 * Declares a prima nota document whose accounting rows are a serialized collection of
 * PrimaNotaRigaDocumentoProvv. GetRigheContabili exposes them as the base row type, and the row
 * subclass adds nothing to PrimaNotaRigaDocumento.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PrimaNotaDocumentoProvvEntity : PrimaNotaDocumentoEntity
    {
        [DataMember]
        public ObservableSlave1N<PrimaNotaRigaDocumentoProvv> RigheContabili { get; set; }

        /// <summary>
        /// Casts each row to the base type so shared code can read them.
        /// </summary>
        public override IEnumerable<PrimaNotaRigaContabileBase> GetRigheContabili()
        {
            return RigheContabili.Cast<PrimaNotaRigaContabileBase>();
        }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pellarex.Common")]
    public sealed class PrimaNotaRigaDocumentoProvv : PrimaNotaRigaDocumento
    {
    }
}
