/*
 * Report entity for purchase document progress that allows field sorting and starts RowResults as
 * an empty list of AvanzamentoDocumentiAcquistoResult.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Operativi;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public partial class AvanzamentoDocumentiAcquisto : StatoAvanzamentoReportEntity
    {   public override bool AllowSortingFields => true;
        public AvanzamentoDocumentiAcquisto()
        {
            RowResults = new List<AvanzamentoDocumentiAcquistoResult>();
            
        }
    }
}
