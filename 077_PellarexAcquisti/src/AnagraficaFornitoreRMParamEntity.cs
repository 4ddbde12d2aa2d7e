using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Supplier filter of the multi-criteria search.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AnagraficaFornitoreRMParamEntity : AbstractParamEntity
    {
    }
}
