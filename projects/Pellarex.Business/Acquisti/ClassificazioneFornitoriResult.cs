/*
 * Row type for the supplier classification query. ClassificazioneFornitori fills its Anagrafici
 * list with these rows.
 */
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// It adds no columns of its own and overrides only the result loading step.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query la classificazione degli anagrafici")]
    public class ClassificazioneFornitoriResult : AbstractBindableEntity
    {
        /// <summary>
        /// Runs the query with the parameters exactly as given.
        /// </summary>
        protected override void OnGetResults(IRepository repository, IDataParameter[] queryParameters)
        {
            Execute(repository, queryParameters);
        }
    }
}
