/*
 * Specializes PrimaNotaContabileEntity with a collection of PrimaNotaRigaContabileRett rows, which
 * GetRigheContabili exposes to base-type code as PrimaNotaRigaContabileBase.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class PrimaNotaContabileRettEntity : PrimaNotaContabileEntity
    {
        [DataMember]
        public ObservableSlave1N<PrimaNotaRigaContabileRett> RigheContabili { get; set; }

        public override IEnumerable<PrimaNotaRigaContabileBase> GetRigheContabili()
        {
            // Cast does no copying, so the sequence reflects the collection's current rows
            // whenever it is enumerated.
            return RigheContabili.Cast<PrimaNotaRigaContabileBase>();
        }
    }

    /// <summary>
    /// Has no members of its own and exists only to give the rows a distinct sealed type under a
    /// different data contract namespace.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pellarex.Common")]
    public sealed class PrimaNotaRigaContabileRett : PrimaNotaRigaContabile
    {
    }
}
