using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Base of the purchasing document reports.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class AcquistiBaseReportEntity : DocumentoOperativoReportEntity
    {
    }
}
