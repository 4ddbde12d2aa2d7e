using System.Collections;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Base of the document line reports: one row result for each document line read from the view.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class DocumentoOperativoReportEntity : AbstractMasterDetailEntity
    {
        [DataMember]
        public IList RowResults { get; set; }
    }
}
