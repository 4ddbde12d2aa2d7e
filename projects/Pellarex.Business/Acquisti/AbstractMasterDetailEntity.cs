using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

        #region Filtri

        [DataMember]
        public string Articolo1 { get; set; }

        [DataMember]
        public string RiferimentoOrdine { get; set; }

        [DataMember]
        public int IdStatoOrdine { get; set; }

        [DataMember]
        public string ClassificazioneDa1 { get; set; }

        [DataMember]
        public string ClassificazioneA1 { get; set; }

        [DataMember]
        public string ClassificazioneDa2 { get; set; }

        [DataMember]
        public string ClassificazioneA2 { get; set; }

        [DataMember]
        public string ClassificazioneDa3 { get; set; }

        [DataMember]
        public string ClassificazioneA3 { get; set; }

        [DataMember]
        public string ClassificazioneDa4 { get; set; }

        [DataMember]
        public string ClassificazioneA4 { get; set; }

        [DataMember]
        public IList Documenti { get; set; }

        #endregion

        /// <summary>
        /// No filter unless a report adds its own.
        /// </summary>
        protected virtual IDataParameter[] GetQueryParameters()
        {
            return new IDataParameter[0];
        }

        /// <summary>
        /// The report filters every view of this layer takes: the four classification ranges.
        /// </summary>
        protected IDataParameter[] GetReportParam()
        {
            return new IDataParameter[]
            {
                DataParameter.CreateStringQueryParameter("ClassificazioneDa1", ClassificazioneDa1, false),
                DataParameter.CreateStringQueryParameter("ClassificazioneA1", ClassificazioneA1, false),
                DataParameter.CreateStringQueryParameter("ClassificazioneDa2", ClassificazioneDa2, false),
                DataParameter.CreateStringQueryParameter("ClassificazioneA2", ClassificazioneA2, false),
                DataParameter.CreateStringQueryParameter("ClassificazioneDa3", ClassificazioneDa3, false),
                DataParameter.CreateStringQueryParameter("ClassificazioneA3", ClassificazioneA3, false),
                DataParameter.CreateStringQueryParameter("ClassificazioneDa4", ClassificazioneDa4, false),
                DataParameter.CreateStringQueryParameter("ClassificazioneA4", ClassificazioneA4, false),
            };
        }

        /// <summary>
        /// The report filters followed by the document's own validation filters.
        /// </summary>
        protected IDataParameter[] GetCommonDocumentValidateFilterParameters(IEnumerable<IDataParameter> filtri)
        {
            return GetReportParam().Concat(filtri).ToArray();
        }
    }
}
