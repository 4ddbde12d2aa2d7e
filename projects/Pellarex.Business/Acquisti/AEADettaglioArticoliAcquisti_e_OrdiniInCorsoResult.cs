/*
 * Row type of the purchase lines and open orders report. The report's constructor creates its
 * Articoli list with this type, and every column comes from OrdineClienteResult.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// These rows share the customer order result shape.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per comporre Report Analisi")]
    [RepositorySubType(typeof(AEADettaglioArticoliAcquisti_e_OrdiniInCorso))]
    public class AEADettaglioArticoliAcquisti_e_OrdiniInCorsoResult : OrdineClienteResult
    {
        /// <summary>
        /// The constructor is empty and only runs the base constructor.
        /// </summary>
        public AEADettaglioArticoliAcquisti_e_OrdiniInCorsoResult()
        {
        }
    }
}
