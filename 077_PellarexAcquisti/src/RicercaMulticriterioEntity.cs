using System.Data;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Base of the multi-criteria article searches: the kinds of search to run and the query
    /// parameters of the search.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class RicercaMulticriterioEntity : AbstractParamEntity
    {
        [DataMember]
        public virtual TipoRicarcaArticoli TipoRicercaArticoli { get; set; }

        [DataMember]
        public RicercaMulticriterioAdicionaliParamEntity Adicionali { get; set; }

        [DataMember]
        public RicercaMulticriterioDataParamEntity Dates { get; set; }

        /// <summary>
        /// No filter unless a search adds its own.
        /// </summary>
        protected virtual IDataParameter[] GetQueryParameters()
        {
            return new IDataParameter[0];
        }
    }
}
