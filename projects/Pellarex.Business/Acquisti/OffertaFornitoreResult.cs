/*
 * Row type for the supplier offer report. It adds nothing to RigaDocumentoOperativoResult and is
 * tied to OffertaFornitore through RepositorySubType.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per comporre Report Offerta Fornitore")]
    [RepositorySubType(typeof(OffertaFornitore))]
    public class OffertaFornitoreResult : RigaDocumentoOperativoResult
    {
        public OffertaFornitoreResult()
        {
        }
    }
}
