using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Additional criteria of the multi-criteria search.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RicercaMulticriterioAdicionaliParamEntity : AbstractParamEntity
    {
    }
}
