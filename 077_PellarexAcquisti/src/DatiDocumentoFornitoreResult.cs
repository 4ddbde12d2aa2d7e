using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Document rows of the supplier's articles and purchases report.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per i dati dei documenti del fornitore")]
    [RepositorySubType(typeof(ArticoliEAcquistiFornitore))]
    public class DatiDocumentoFornitoreResult : AbstractBindableEntity
    {
    }
}
