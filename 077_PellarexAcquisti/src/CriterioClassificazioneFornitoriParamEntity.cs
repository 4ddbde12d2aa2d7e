using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Classification criterion of the supplier classification report.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class CriterioClassificazioneFornitoriParamEntity : AbstractParamEntity
    {
    }
}
