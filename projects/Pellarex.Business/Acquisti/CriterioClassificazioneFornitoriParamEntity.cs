using System.Data;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Classification criterion of the supplier classification report.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class CriterioClassificazioneFornitoriParamEntity : AbstractParamEntity
    {
        /// <summary>
        /// The criterion's query parameter: the criterion holds no value of its own, so it is only
        /// named.
        /// </summary>
        public static IDataParameter CreateCriterioClassificazioneResultQueryParameters()
        {
            return DataParameter.CreateNoValueQueryParameter("CriterioClassificazione");
        }
    }
}
