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
    [DataContract(Namespace = AbstractBindableEntity.EntityNamespace)]
    [Description("Risultato query per comporre Report Articoli e Acquisti del Fornitore")]
    [RepositorySubType(typeof(ArticoliEAcquistiFornitore))]
    public class ArticoliEAcquistiFornitoreResult : OrdineClienteResult
    {
        public ArticoliEAcquistiFornitoreResult()
        {
        }
    }
}
