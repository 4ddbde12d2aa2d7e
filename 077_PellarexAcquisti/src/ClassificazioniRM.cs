using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Article classification filter of the multi-criteria search.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ClassificazioniRM : AbstractParamEntity
    {
    }
}
