/*
 * Row type of the supplier articles and purchases report, used for that report's Articoli list.
 * Every column is inherited from OrdineClienteResult.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// These rows share the customer order result shape.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per comporre Report Articoli e Acquisti del Fornitore")]
    [RepositorySubType(typeof(ArticoliEAcquistiFornitore))]
    public class ArticoliEAcquistiFornitoreResult : OrdineClienteResult
    {
        /// <summary>
        /// The constructor is empty, so any setup comes from the base class.
        /// </summary>
        public ArticoliEAcquistiFornitoreResult()
        {
        }
    }
}
