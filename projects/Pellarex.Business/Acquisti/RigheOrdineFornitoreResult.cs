/*
 * Row type for the supplier order rows report. It adds nothing to RigaDocumentoOperativoResult and
 * is tied to RigheOrdineFornitore through RepositorySubType.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per comporre Report Righe Ordine Fornitore")]
    [RepositorySubType(typeof(RigheOrdineFornitore))]
    public class RigheOrdineFornitoreResult : RigaDocumentoOperativoResult
    {
        public RigheOrdineFornitoreResult()
        {
        }
    }
}
