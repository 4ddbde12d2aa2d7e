/*
 * Result entity of a list-retrieval query: when asked for its results, it passes straight to
 * Execute on the repository it receives.
 */
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// It uses the same data contract namespace, EntityHelper.NAMESPACE, as the other entities of
    /// this layer.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query recupero elenco")]
    public class ChiusuraSaldoOLTResult : AbstractBindableEntity
    {
        #region Esecuzione query

        protected override void OnGetResults(IRepository repository, IDataParameter[] queryParameters)
        {
            // Runs the query with the parameters exactly as given.
            Execute(repository, queryParameters);
        }

        #endregion
    }
}
