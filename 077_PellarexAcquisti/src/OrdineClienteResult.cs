using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Row type for the customer order report. It adds nothing to the operating line result.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per comporre Report Ordine Cliente")]
    [RepositorySubType(typeof(OrdineCliente))]
    public class OrdineClienteResult : RigaDocumentoOperativoResult
    {
        public OrdineClienteResult()
        {
        }
    }
}
