using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Row type for the purchase document progress report. It adds nothing to the operating line
    /// result.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per comporre Report Avanzamento Documenti Acquisto")]
    [RepositorySubType(typeof(AvanzamentoDocumentiAcquisto))]
    public class AvanzamentoDocumentiAcquistoResult : RigaDocumentoOperativoResult
    {
        public AvanzamentoDocumentiAcquistoResult()
        {
        }
    }
}
