/*
 * An empty bindable query-result type, registered as a repository subtype of SchedaFornitore, with
 * no members of its own.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per comporre la Scheda Fornitore")]
    [RepositorySubType(typeof(SchedaFornitore))]
    public class SchedaFornitoreResult : AbstractBindableEntity
    {
    }
}
