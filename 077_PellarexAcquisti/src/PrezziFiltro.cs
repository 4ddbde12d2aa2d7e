using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Purchase price list filter of the multi-criteria search.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class PrezziFiltro : AbstractParamEntity
    {
    }
}
