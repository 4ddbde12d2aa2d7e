using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Supplementary criteria of the multi-criteria search.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RicercaIntegrativa : AbstractParamEntity
    {
    }
}
