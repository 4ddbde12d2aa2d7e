using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Parameter entity of a progress report, not bound to a table.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class UnboundParamEntity : AbstractParamEntity
    {
    }
}
