using System.Collections;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Base of the document progress reports: each one names its report template and creates its
    /// own parameter entity.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class StatoAvanzamentoReportEntity : AbstractParamEntity
    {
        /// <summary>
        /// Fields are not sortable unless a report allows it.
        /// </summary>
        public virtual bool AllowSortingFields => false;

        [DataMember]
        public IList RowResults { get; set; }

        protected abstract string ReportTemplateFile { get; }

        protected abstract UnboundParamEntity CreateParamEntity();
    }
}
