using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Parameters of the order progress and fulfilment report.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class UnboundStatoAvEvaOrd : UnboundParamEntity
    {
    }
}
