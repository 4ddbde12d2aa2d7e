using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Document rows of the purchase lines and open orders report.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per i dati dei documenti")]
    [RepositorySubType(typeof(AEADettaglioArticoliAcquisti_e_OrdiniInCorso))]
    public class DatiDocumentoResult : AbstractBindableEntity
    {
    }
}
