using System.Data;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Base of the report entities read from a database view: the view is named by SchemaName and
    /// DbView, the filters are the query parameters and the rows are ordered by DefaultOrderField
    /// unless the caller asks otherwise.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class AbstractMasterDetailEntity : AbstractParamEntity
    {
        public abstract string SchemaName { get; }

        public abstract string DbView { get; }

        /// <summary>
        /// Null when the view has no default order.
        /// </summary>
        public virtual string DefaultOrderField => null;

        /// <summary>
        /// No filter unless a report adds its own.
        /// </summary>
        protected virtual IDataParameter[] GetQueryParameters()
        {
            return new IDataParameter[0];
        }
    }
}
