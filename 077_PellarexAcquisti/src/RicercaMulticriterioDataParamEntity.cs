using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Date filters of the multi-criteria search.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RicercaMulticriterioDataParamEntity : AbstractParamEntity
    {
        /// <summary>
        /// Date the search's interval is read on.
        /// </summary>
        [DataMember]
        public DateParameterTipoIntervallo TipoIntervallo { get; set; }
    }
}
