/*
 * All of this entity's behavior is inherited. The AbstractBindableEntity query flow calls
 * OnGetResults, which hands the repository and the parameters to Execute.
 */
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Serialized as a data contract in EntityHelper.NAMESPACE.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [Description("Risultato query per recupero XML fatturazione elettronica")]
    public class DocumentoFatturazioneElettronica : AbstractBindableEntity
    {
        #region METODI PROTETTI
        protected override void OnGetResults(IRepository repository, IDataParameter[] queryParameters)
        {
            // Runs the query with the parameters exactly as given.
            Execute(repository, queryParameters);
        }
        #endregion
    }
}
